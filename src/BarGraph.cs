/*
 * Draws a single bar showing the latest value of a GraphDataset between its minimum and maximum,
 * horizontally or vertically, with the three values printed as text. GraphDataset holds a bounded
 * history of values, scaled down by 100 on input, and keeps a running total of them. The control
 * subscribes to the dataset's ValuesChanged event and repaints at once whenever values are set,
 * added or reset. The dataset locks its value list while changing it and raises the event after
 * releasing the lock.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	public class BarGraph : System.Windows.Forms.UserControl
	{
		#region Component Designer generated code
		private System.ComponentModel.Container components = null;
		#endregion

		public BarGraph() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Double buffering with all painting done in OnPaint avoids flicker, and ResizeRedraw
			// repaints the whole bar after a resize.
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse, true);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaching the handler stops the dataset's event from keeping a reference to this
				// disposed control.
				if (dataset!=null)
					dataset.ValuesChanged-=new EventHandler(dataset_ValuesChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private GraphDataset dataset = null;
		public GraphDataset Dataset
		{
			get
			{
				return dataset;
			}
			set
			{
				// Assigning the same dataset again does nothing, so the handler is never attached
				// twice.
				if (value!=dataset)
				{
					if (dataset!=null)
						dataset.ValuesChanged-=new EventHandler(dataset_ValuesChanged);
					dataset = value;
					if (dataset!=null)
						dataset.ValuesChanged+=new EventHandler(dataset_ValuesChanged);
					// Update after Invalidate paints right away instead of waiting for the next
					// idle paint.
					Invalidate();
					Update();
				}
			}
		}

		private Orientation orientation = Orientation.Horizontal;
		public Orientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{

			base.OnPaint (e);

			if (dataset==null)
				return;

			Graphics gr = e.Graphics;
			Brush backBrush = new SolidBrush(BackColor);
			Brush foreBrush = new SolidBrush(ForeColor);
			Pen foreGeneralPen = new Pen(ForeColor);
			Brush graphBrush = new SolidBrush(dataset.GraphColor);
			int offset;

			gr.FillRectangle(backBrush,0,0,Width,Height);

			double lastValue = dataset.LastValue;
			string minValue = Convert.ToString(dataset.MinValue);
			string maxValue = Convert.ToString(dataset.MaxValue);
			string lastValueString = Convert.ToString(lastValue);

			if (orientation == Orientation.Horizontal)
			{
				offset = Font.Height;
				
				// The frame has an open right side. Its corners sit one font height in from each
				// edge.
				gr.DrawLines(foreGeneralPen,new PointF[] {new PointF(Width-offset,offset), new PointF(offset,offset),
																new PointF(offset, Height-offset),new PointF(Width - offset,Height-offset)});
				StringFormat txt = new StringFormat();
				txt.FormatFlags = StringFormatFlags.NoWrap;
				txt.Alignment=StringAlignment.Near;

				gr.MeasureString(minValue, Font, (Width - 2* offset)/2,txt);
				gr.DrawString(minValue, Font, foreBrush, new Point(offset,Height-offset), txt);

				txt.Alignment=StringAlignment.Far;
				gr.MeasureString(maxValue, Font, (Width - 2* offset)/2,txt);
				gr.DrawString(maxValue, Font, foreBrush, new Point(Width-offset,Height-offset), txt);

				// The latest value is mapped linearly onto the inner width. For example, with Min
				// 0, Max 10, last value 5, Width 120 and a font height of 10, the result is
				// 5/10*(120-20) = 50 pixels.
				float nv = (float)((lastValue-dataset.MinValue)/(dataset.MaxValue-dataset.MinValue)*(Width-2*offset));
				// An empty range shows no bar.
				if (dataset.MaxValue == dataset.MinValue)
					nv = 0;

				gr.FillRectangle(graphBrush,offset+1,offset+1,nv,Height-2*offset-1);
			
				txt.Alignment=StringAlignment.Far;
				gr.MeasureString(lastValueString, Font, (Width - 2* offset)/2,txt);
				// The latest value's text is right-aligned at the bar's end, one line above the
				// bottom frame line.
				gr.DrawString(lastValueString, Font, foreBrush, new PointF(offset+nv,Height-offset-Font.Height), txt);
				txt.Dispose();
			}
			else
			{
				SizeF size;
				// A fixed 10-pixel margin is used here, and the right frame edge is pulled in by
				// the measured width of the maximum's text so that the labels fit beside the bar.
				offset = 10;
				size = gr.MeasureString(Convert.ToString(dataset.MaxValue),Font,Width-2*offset);
				float maxStringWidth = size.Width;
				
				gr.DrawLines(foreGeneralPen,new PointF[] {new PointF(offset,offset), new PointF(offset,Height-offset),
														new PointF(Width - maxStringWidth,Height-offset), new PointF(Width - maxStringWidth,offset)});

				StringFormat txt = new StringFormat();
				txt.FormatFlags = StringFormatFlags.NoWrap;
				txt.Alignment=StringAlignment.Near;

				size = gr.MeasureString(minValue, Font, (Width - 2* offset)/2,txt);
				gr.DrawString(minValue, Font, foreBrush, new PointF(Width - maxStringWidth,Height-offset-Font.Height), txt);
			
				txt.Alignment=StringAlignment.Near;
				size = gr.MeasureString(maxValue, Font, (Width - 2* offset)/2,txt);
				gr.DrawString(maxValue, Font, foreBrush, new PointF(Width - maxStringWidth,offset), txt);

				float nv = (float)((lastValue-dataset.MinValue)/(dataset.MaxValue-dataset.MinValue)*(Height-2*offset));
				// An empty range shows no bar.
				if (dataset.MaxValue == dataset.MinValue)
					nv = 0;

				// The bar grows upward from the bottom frame line, so its top is at
				// Height-offset-nv.
				gr.FillRectangle(graphBrush,offset+1,(Height-offset-nv),Width - maxStringWidth - offset -2,nv);
			
				txt.Alignment=StringAlignment.Far;
				size = gr.MeasureString(lastValueString, Font, (Width - 2* offset)/2,txt);
				gr.DrawString(lastValueString, Font, foreBrush, new PointF(Width - maxStringWidth, (Height - offset - nv)+1 ), txt);
				txt.Dispose();
			}
			backBrush.Dispose();
			foreBrush.Dispose();
			foreGeneralPen.Dispose();
			graphBrush.Dispose();
		}

		private void dataset_ValuesChanged(object sender, EventArgs e)
		{
			Invalidate();
			Update();
		}
	}

	public class GraphDataset
	{
		public GraphDataset(string name)
		{
			this.name = name;
		}

		private double minValue = 0;
		public double MinValue
		{
			get
			{
				return minValue;
			}
			set
			{
				// Stored values are the given value divided by 100, so setting 500 stores 5.
				minValue = value/100;
			}
		}

		/// <summary>
		/// This default is not divided by 100. Only values assigned through the setter are scaled.
		/// </summary>
		private double maxValue = Int32.MaxValue;
		public double MaxValue
		{
			get
			{
				return maxValue;
			}
			set
			{
				maxValue = value/100;
			}
		}


		private Color color = Color.Black;
		public Color GraphColor
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		ArrayList values = new ArrayList();
		public ArrayList Values
		{
			get
			{
				return values;
			}

			// Each element must be a boxed double, or the cast throws. The elements are scaled by
			// 100 into a new list, and the total is rebuilt from scratch to match them. No
			// clamping or MaxNumberOfValues trimming is applied here.
			set
			{
				ArrayList temp;
				lock(values)
				{
					temp = new ArrayList();
					double even;
					double total = 0;

					for (int i = 0; i < value.Count; i ++)
					{
						even = (double)value[i]/100;
						temp.Add(even);
						total += even;
					}
					// The list is refilled, not replaced, so AddValue keeps locking the same object.
					values.Clear();
					values.AddRange(temp);
					runningTotal = total;
				}
				if (ValuesChanged!=null)
					ValuesChanged(this,new EventArgs());
			}
		}

		public double LastValue
		{
			get
			{
				double result = 0;
				// An empty history reads as 0.
				if (values.Count>0)
					result = (double)values[values.Count-1];
				return result;
			}
		}

		private string name = "Data";

		public string Name
		{
			get
			{
				return name;
			}
		}

		private string unit = "";
		public string Unit
		{
			get
			{
				return unit;
			}
			set
			{
				unit = value;
			}
		}

		private bool enabled = true;
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		private int maxNumberOfValues = 600*3;
		public int MaxNumberOfValues
		{
			get
			{
				return maxNumberOfValues;
			}
			set
			{
				maxNumberOfValues = value;
			}
		}

		private int interval = 1;
		public int Interval{
			get
			{
				return interval;
			}
			set
			{
				interval = value;
			}
		}

		private double runningTotal = 0;
		
		public double RunningAverage
		{
			get
			{
				// The result is the mean of the stored, already scaled values, kept in step by
				// AddValue, Reset and the Values setter.
				return runningTotal/values.Count;
			}
		}



		public event EventHandler ValuesChanged = null;

		public void AddValue(double val)
		{
			// For example, 250 becomes 2.5 and is then clamped into [MinValue, MaxValue] before it
			// is stored.
			val = val/100;

			if (val>maxValue)
				val = maxValue;
			if (val<minValue)
				val = minValue;

			lock(values)
			{
				values.Add(val);
				this.runningTotal = this.runningTotal + val;
				// The oldest values are dropped from the front until the count fits, and each one
				// is taken off the running total so that the total still matches the list.
				while (values.Count>maxNumberOfValues)
				{
					this.runningTotal = this.runningTotal - (double)values[0];
					values.RemoveAt(0);
				}
			}

			// The event is raised outside the lock, so handlers that repaint or read the list do
			// not run while the lock is held.
			if (ValuesChanged!=null)
				ValuesChanged(this,new EventArgs());
		}

		public void Reset()
		{

			lock(values)
			{
				this.runningTotal = 0;
				values.Clear();
			}
			if (ValuesChanged!=null)
				ValuesChanged(this,new EventArgs());
		}

		public override string ToString()
		{
			return Name;
		}

	}
}
