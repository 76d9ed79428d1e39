/*
 * Draws one dataset as a dial gauge: a 270-degree arc with eleven ticks, the dataset's min and max
 * at the arc's two ends, its last value as text, and a needle from the centre to the last value's
 * place on the arc. Assigning the Dataset property subscribes to that dataset's ValuesChanged
 * event, so each change repaints the control at once. Replacing the dataset and disposing the
 * control both unsubscribe from the old one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Agilent.BRARENIA.SPT.Widgets
{
	public class SpeedGraph : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container		components = null;
		/// <summary>
		/// While null, OnPaint draws nothing after the base call, not even the background.
		/// </summary>
		private GraphDataset						dataset = null;
		
		public SpeedGraph()
		{
			this.SetStyle(ControlStyles.UserMouse, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			InitializeComponent();
		}

		/// <summary>
		/// Unsubscribing here stops the dataset's event from holding a delegate to this control
		/// after disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (this.dataset != null)
					this.dataset.ValuesChanged -= new EventHandler(dataset_ValuesChanged);
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Class Properties

		/// <summary>
		/// Gets or sets the dataset to be graphed.
		/// </summary>
		public GraphDataset Dataset
		{
			get
			{
				return this.dataset;
			}
			set
			{
				// Assigning the current dataset again does nothing, so the handler is never
				// attached twice.
				if (value != this.dataset)
				{
					if (this.dataset != null)
						this.dataset.ValuesChanged -= new EventHandler(dataset_ValuesChanged);

					this.dataset = value;
					if (this.dataset != null)
						this.dataset.ValuesChanged +=new EventHandler(dataset_ValuesChanged);
					this.Invalidate();
					// Update paints right away instead of waiting for the next paint message.
					this.Update();
				}
			}
		}
		#endregion

		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			if (this.dataset == null)
				return;

			Graphics	g = e.Graphics;

			Brush		bgBrush = new SolidBrush(this.BackColor);
			Brush		fgBrush = new SolidBrush(this.ForeColor);
			Pen			fgPen = new Pen(this.ForeColor);
			Pen			dsPen = new Pen(this.dataset.GraphColor);
			Brush		dsBrush = new SolidBrush(dsPen.Color);

			g.FillRectangle(bgBrush, 0, 0, this.Width, this.Height);

			// The dial fits a square on the smaller side; for 200x150, minSide is 150, the arc box
			// is 10,10 to 140,140, the radius is 65 and the centre (offset) is 75,75.
			int			minSide = Math.Min(this.Width, this.Height);
			int			padding = 10;
			Rectangle	r = new Rectangle(padding, padding, minSide - 2 * padding, minSide - 2 * padding);
			// GDI+ angles run clockwise from the positive x axis, so the arc starts at the lower
			// left (135) and ends at 405, the lower right, leaving the gap at the bottom.
			int			degFrom = 135;
			int			degSweep = 270;

			g.DrawArc(fgPen, r, degFrom, degSweep);

			PointF		p = new PointF(0.0f, 0.0f);
			PointF		p2 = new PointF(0.0f, 0.0f);
			double		currentDeg = degFrom;
			double		arcRadius = ((minSide - (2 * padding)) / 2);
			double		offset = minSide / 2;
			double		currentRot = 0.0;

			int			tickCount = 10;
			double		tickWidth = arcRadius / tickCount;
			// degSweep / tickCount is integer division, giving 27 degrees; ticks fall at 135, 162,
			// ... 405, eleven in all with both ends included, each a tenth of the radius long.
			while (currentDeg <= (degFrom + degSweep))
			{
				currentRot = currentDeg * (Math.PI / 180);

				p.X = (float)(offset + (Math.Cos(currentRot) * arcRadius));
				p.Y = (float)(offset + (Math.Sin(currentRot) * arcRadius));

				p2.X = (float)(offset + (Math.Cos(currentRot) * (arcRadius - tickWidth)));
				p2.Y = (float)(offset + (Math.Sin(currentRot) * (arcRadius - tickWidth)));

				g.DrawLine(fgPen, p, p2);

				currentDeg += degSweep / tickCount;
			}

			string		minText = Convert.ToString(this.dataset.MinValue);
			string		maxText = Convert.ToString(this.dataset.MaxValue);

			StringFormat	sFormat = new StringFormat();
							sFormat.FormatFlags = StringFormatFlags.NoWrap;
							// Far alignment makes the min label end at the arc's start point, so
							// it sits outside the arc to the left.
							sFormat.Alignment = StringAlignment.Far;
		
			g.MeasureString(minText, this.Font, (this.Width - 2 * padding) / 2, sFormat);

			currentDeg = degFrom;
			currentRot = currentDeg * (Math.PI / 180);

			p.X = (float)(offset + (Math.Cos(currentRot) * arcRadius));
			p.Y = (float)(offset + (Math.Sin(currentRot) * arcRadius));

			g.DrawString(minText, this.Font, fgBrush, p, sFormat);

			// Near alignment makes the max label begin at the arc's end point, outside to the
			// right.
			sFormat.Alignment = StringAlignment.Near;
			g.MeasureString(maxText, this.Font, (this.Width - 2 * padding) / 2, sFormat);

			currentDeg = degFrom + degSweep;
			currentRot = currentDeg * (Math.PI / 180);

			p.X = (float)(offset + (Math.Cos(currentRot) * arcRadius));
			p.Y = (float)(offset + (Math.Sin(currentRot) * arcRadius));

			g.DrawString(maxText, this.Font, fgBrush, p, sFormat);

			double		value = this.dataset.LastValue;
			string		centerText = Convert.ToString(value);
			
			sFormat.Dispose();
			sFormat = new StringFormat();
			sFormat.FormatFlags = StringFormatFlags.NoWrap;
			sFormat.Alignment = StringAlignment.Center;
		
			g.MeasureString(centerText, this.Font, this.Width - 2 * padding, sFormat);

			// Only X moves to the centre; Y is still the arc's end point from the max label, so
			// the value text is centred on the same row as both labels.
			p.X = (float)(offset);

			g.DrawString(centerText, this.Font, fgBrush, p, sFormat);

			// Fraction of the range covered by the last value, e.g. min 0, max 200, value 50 gives
			// 0.25 and an angle of 135 + 67.5 degrees. Values outside the range put the needle
			// past either end of the arc; an empty range puts it at the start.
			double	d = (value - this.dataset.MinValue) / (this.dataset.MaxValue - this.dataset.MinValue);
			if (this.dataset.MaxValue == this.dataset.MinValue)
				d = 0;
			currentDeg = degFrom + d * degSweep;
			currentRot = currentDeg * (Math.PI / 180);

			p.X = (float)(offset + (Math.Cos(currentRot) * arcRadius));
			p.Y = (float)(offset + (Math.Sin(currentRot) * arcRadius));

			p2.X = (float)(offset);
			p2.Y = (float)(offset);

			// The needle runs from the arc point to the centre, drawn in the dataset's colour.
			g.DrawLine(dsPen, p, p2);

			bgBrush.Dispose();
			fgBrush.Dispose();
			fgPen.Dispose();
			dsPen.Dispose();
			dsBrush.Dispose();
			sFormat.Dispose();
		}
		#endregion

		/// <summary>
		/// Update forces the repaint synchronously on each value change.
		/// </summary>
		private void dataset_ValuesChanged(object sender, EventArgs e)
		{
			this.Invalidate();
			this.Update();
		}
	}
}
