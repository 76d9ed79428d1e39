using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Menus;
using Crownwood.DotNetMagic.Common;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Summary description for HistoryGraph.
	/// </summary>
	public class HistoryGraph : System.Windows.Forms.UserControl
	{
		private PopupMenu							menu = new PopupMenu();
		private MenuCommand							mc_Logarithmic = new MenuCommand("Logarithmic Scale");
		private MenuCommand							mc_AutoAdjustMax = new MenuCommand("Auto Adjust Max");
		private MenuCommand							mc_Average = new MenuCommand("Show Average");
		private MenuCommand							mc_Properties = new MenuCommand("Properties...");
		private MenuCommand							mc_Zoom = new MenuCommand("Zoom");
		private MenuCommand							mc_Zoom_Small = new MenuCommand("Small");
		private MenuCommand							mc_Zoom_Medium = new MenuCommand("Medium");
		private MenuCommand							mc_Zoom_Large = new MenuCommand("Large");

		private HistoryGraphStyle					style = HistoryGraphStyle.LINE;
		private HistoryGraphDirection				dir = HistoryGraphDirection.RIGHTLEFT;
		private bool								showLegend = false;

		private ArrayList							datasets = new ArrayList();
		private int									pixelPerValue = 1;
		private HScrollBar							sb_Horiz = new HScrollBar();
		private Button								bu_ScrollMax = new Button();
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;
		
		public HistoryGraph()
		{
			this.SetStyle(ControlStyles.UserMouse, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			InitializeComponent();

			this.sb_Horiz.Visible = false;
			this.sb_Horiz.ValueChanged += new EventHandler(sb_Horiz_ValueChanged);
			this.Controls.Add(this.sb_Horiz);
			this.bu_ScrollMax.Text = "";
			this.bu_ScrollMax.Visible = false;
			this.bu_ScrollMax.ImageList = imageList1;
			this.bu_ScrollMax.ImageIndex = 0;
			this.bu_ScrollMax.ImageAlign = ContentAlignment.BottomCenter;
			this.bu_ScrollMax.Size = new Size(this.sb_Horiz.Height, this.sb_Horiz.Height);
			this.bu_ScrollMax.Click +=new EventHandler(bu_ScrollMax_Click);
			this.Controls.Add(this.bu_ScrollMax);

			this.menu.Style = VisualStyle.IDE;
			this.menu.AllowLayered = false;
			this.menu.MenuCommands.AddRange(new MenuCommand[] {
																this.mc_Average,
																this.mc_Logarithmic,
																this.mc_AutoAdjustMax,
																new MenuCommand("-"),
																this.mc_Zoom,
																this.mc_Properties
															  });
			this.mc_Zoom.MenuCommands.AddRange(new MenuCommand[] {
																this.mc_Zoom_Small,
																this.mc_Zoom_Medium,
																this.mc_Zoom_Large
																 });
			this.mc_Average.Click +=new EventHandler(mc_Average_Click);
			this.mc_Logarithmic.Click +=new EventHandler(mc_Logarithmic_Click);
			this.mc_AutoAdjustMax.Click +=new EventHandler(mc_AutoAdjustMax_Click);
			this.mc_Properties.Click +=new EventHandler(mc_Properties_Click);
			this.mc_Zoom_Small.Click +=new EventHandler(mc_Zoom_Small_Click);
			this.mc_Zoom_Medium.Click +=new EventHandler(mc_Zoom_Medium_Click);
			this.mc_Zoom_Large.Click +=new EventHandler(mc_Zoom_Large_Click);

			// Selects the small zoom at startup so the check marks match the initial PixelPerValue
			// of 1.
			this.mc_Zoom_Small_Click(this.mc_Zoom_Small, new EventArgs());

			this.MouseUp +=new MouseEventHandler(HistoryGraph_MouseUp);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (this.menu!=null)
				{
					// Clears the commands and destroys the popup's handle before base disposal;
					// the menu is then set to null, so a second Dispose skips this block.
					this.menu.MenuCommands.Clear();
					this.menu.DestroyHandle();
					this.menu=null;
				}

				// The datasets may outlive the graph, so it stops listening to them.
				foreach (GraphDataset ds in this.datasets)
					ds.ValuesChanged -=new EventHandler(dataset_ValuesChanged);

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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HistoryGraph));
			this.imageList1 = new ImageList(this.components);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(10, 10);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			// 
			// HistoryGraph
			// 
			this.Name = "HistoryGraph";
			this.Size = new System.Drawing.Size(528, 224);

		}
		#endregion

		#region Class Properties

		/// <summary>
		/// Gets or sets the style to be used to display a dataset.
		/// </summary>
		public HistoryGraphStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{ 
				this.style = value; 
			}
		}

		/// <summary>
		/// Gets or sets the direction to be used to display a dataset.
		/// </summary>
		public HistoryGraphDirection Direction
		{
			get
			{
				return this.dir;
			}
			set
			{ 
				this.dir = value; 
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether to show the graph legend.
		/// </summary>
		public bool ShowLegend
		{
			get
			{
				return this.showLegend;
			}
			set
			{
				this.showLegend = value;
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether to show the vertical values scale as logarithmic (true) or linear (false).
		/// </summary>
		public bool LogarithmicScale
		{
			get
			{
				return this.mc_Logarithmic.Checked;
			}
			set
			{
				this.mc_Logarithmic.Checked = value;
			}
		}


		/// <summary>
		/// Gets an array representing the datasets currently assigned to the history graph.
		/// </summary>
		public GraphDataset[] Datasets
		{
			get
			{
				return (GraphDataset[])this.datasets.ToArray(typeof (GraphDataset));
			}
		}

		/// <summary>
		/// Gets or sets the number of pixels to plot per dataset value.
		/// </summary>
		public int PixelPerValue
		{
			get
			{
				return this.pixelPerValue;
			}
			set
			{
				// Zero or negative values are ignored, so the divisor in getDSInfo is never zero.
				if (value > 0)
					this.pixelPerValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating whether to auto-scale the MaxValue property of each dataset based on it's maximum value.
		/// </summary>
		public bool AutoScaleMax
		{
			get
			{
				return this.mc_AutoAdjustMax.Checked;
			}
			set
			{
				this.mc_AutoAdjustMax.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to show an average value summary line.
		/// </summary>
		public bool ShowAverage
		{
			get
			{
				return this.mc_Average.Checked;
			}
			set
			{
				this.mc_Average.Checked = value;
			}
		}

		#endregion

		#region Events

		private event EventHandler ScrollBarValueChangedDelegate = null;
		public event EventHandler ScrollBarValueChanged
		{
			add
			{
				this.ScrollBarValueChangedDelegate += value;
			}
			remove
			{
				this.ScrollBarValueChangedDelegate -= value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds the provided dataset to the list to be graphed.
		/// </summary>
		/// <param name="ds">GraphDataset to be added.</param>
		public void AddDataset(GraphDataset ds)
		{
			if (ds != null)
			{
				this.datasets.Add(ds);
				// Subscribing here lets new values repaint the graph; RemoveDataset must
				// unsubscribe, or a removed dataset keeps repainting this control.
				ds.ValuesChanged +=new EventHandler(dataset_ValuesChanged);
				this.Invalidate();
				this.Update();
			}
		}

		/// <summary>
		/// Removes the specified GraphDataset from the list.
		/// </summary>
		/// <param name="index">Dataset index to remove.</param>
		public void RemoveDataset(int index)
		{
			// A negative index is not checked here and is passed to the ArrayList indexer.
			if (index < this.datasets.Count)
				this.RemoveDataset((GraphDataset)this.datasets[index]);
		}

		public int ScrollBarValue
		{
			get
			{
				return this.sb_Horiz.Value;
			}
			set
			{
				// Value is limited to Maximum - LargeChange + 1, the highest value a user can
				// reach by scrolling; out-of-range or unchanged values are ignored rather than
				// throwing.
				if (value != this.sb_Horiz.Value && value >= this.sb_Horiz.Minimum && value <= this.sb_Horiz.Maximum - this.sb_Horiz.LargeChange + 1)
					this.sb_Horiz.Value = value;
			}
		}

		/// <summary>
		/// Removes the specified GraphDataset from the list.
		/// </summary>
		/// <param name="ds">GraphDataset to remove.</param>
		public void RemoveDataset(GraphDataset ds)
		{
			if (ds != null && this.datasets.Contains(ds))
			{
				ds.ValuesChanged -=new EventHandler(dataset_ValuesChanged);
				this.datasets.Remove(ds);
				this.Invalidate();
			}
		}

		#endregion

		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics	g = e.Graphics;

			Brush		bgBrush = new SolidBrush(this.BackColor);
			Brush		fgBrush = new SolidBrush(this.ForeColor);
			Pen			fgPen = new Pen(this.ForeColor);
			Pen			gridPen = new Pen(Color.LightGray);
						gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

			g.FillRectangle(bgBrush, 0, 0, this.Width, this.Height);

			// The left side leaves room for the rotated min and max labels of drawValueBG.
			Padding		padding = new Padding(this.Font.Height, this.Font.Height + 6, this.Font.Height, 10);
			if (this.showLegend)
				this.drawLegend(g, ref padding, fgBrush, fgPen);

			Hashtable	dsInfo = this.getDSInfo(padding);

			// The vertical range spans the Enabled datasets; with AutoScaleMax the top is the
			// highest value that is plotted.
			double		unscaledMin = Double.MaxValue;
			double		unscaledMax = Double.MinValue;
			foreach (GraphDataset ds in this.datasets)
			{
				if (!ds.Enabled)
					continue;

				unscaledMin = Math.Min(unscaledMin, ds.MinValue);
				if (this.AutoScaleMax)
				{
					DatasetInfo		dsi = (DatasetInfo)dsInfo[ds];
					for (int i = dsi.startValue; i < dsi.startValue + dsi.numberOfValues; i++)
						unscaledMax = Math.Max(unscaledMax, (double)ds.Values[i]);
				}
				else
					unscaledMax = Math.Max(unscaledMax, ds.MaxValue);
			}

			if (unscaledMin <= unscaledMax)
			{
				// A flat range gets one unit, so the values lie on the bottom edge.
				if (unscaledMax == unscaledMin)
					unscaledMax = unscaledMin + 1;

				double		minValue = this.scaleValue(unscaledMin);
				double		maxValue = this.scaleValue(unscaledMax);
				// In log mode a minimum at or below zero has no logarithm; the bottom edge then
				// stands for 1.
				if (Double.IsInfinity(minValue) || minValue >= maxValue)
					minValue = 0.0;

				this.drawValueBG(g, padding, fgBrush, fgPen, gridPen, unscaledMin, unscaledMax, minValue, maxValue, Convert.ToString(unscaledMin), Convert.ToString(unscaledMax));

				int			left = padding.Left;
				int			right = this.Width - padding.Right;
				int			bottom = this.Height - padding.Bottom;
				int			top = padding.Top;

				foreach (GraphDataset ds in this.datasets)
				{
					if (!ds.Enabled)
						continue;

					Pen				dsPen = new Pen(ds.GraphColor);
					Brush			dsBrush = new SolidBrush(ds.GraphColor);
					DatasetInfo		dsi = (DatasetInfo)dsInfo[ds];
					PointF[]		pts = new PointF[dsi.numberOfValues];

					// The newest value sits at the right edge for RIGHTLEFT and at the left edge
					// for LEFTRIGHT; older values follow PixelPerValue pixels apart.
					for (int i = 0; i < dsi.numberOfValues; i++)
					{
						int			age = dsi.numberOfValues - 1 - i;
						float		x = (this.dir == HistoryGraphDirection.RIGHTLEFT) ? right - age * this.pixelPerValue : left + age * this.pixelPerValue;
						double		value = (double)ds.Values[dsi.startValue + i];

						pts[i] = new PointF(x, this.valueToY(value, minValue, maxValue, top, bottom));
					}

					if (pts.Length > 1)
					{
						if (this.style == HistoryGraphStyle.FILL)
						{
							PointF[]	area = new PointF[pts.Length + 2];
							pts.CopyTo(area, 0);
							area[pts.Length] = new PointF(pts[pts.Length - 1].X, bottom);
							area[pts.Length + 1] = new PointF(pts[0].X, bottom);
							g.FillPolygon(dsBrush, area);
						}
						else
							g.DrawLines(dsPen, pts);
					}

					if (this.ShowAverage && ds.Values.Count > 0)
					{
						float		avgY = this.valueToY(ds.RunningAverage, minValue, maxValue, top, bottom);
						dsPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						g.DrawLine(dsPen, left, avgY, right, avgY);
					}

					dsPen.Dispose();
					dsBrush.Dispose();
				}
			}

			bgBrush.Dispose();
			fgBrush.Dispose();
			fgPen.Dispose();
			gridPen.Dispose();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns the value on the vertical scale: itself, or its Log10 in log mode (negative
		/// infinity for values at or below zero).
		/// </summary>
		private double scaleValue(double value)
		{
			if (!this.LogarithmicScale)
				return value;
			return (value > 0.0) ? Math.Log10(value) : Double.NegativeInfinity;
		}

		/// <summary>
		/// Returns the Y of a value inside the frame, scaled as drawValueBG scales its ticks and
		/// kept between the top and bottom edges.
		/// </summary>
		private float valueToY(double value, double minValue, double maxValue, int top, int bottom)
		{
			double		scaledY = (this.scaleValue(value) - minValue) / (maxValue - minValue) * (bottom - top);
			scaledY = Math.Max(0.0, Math.Min(bottom - top, scaledY));
			return (float)(bottom - scaledY);
		}

		private void drawLegend(Graphics g, ref Padding padding, Brush fgBrush, Pen fgPen)
		{
			string		longestName = "";
			foreach (GraphDataset ds in this.datasets)
			{
				if (ds.Name.Length > longestName.Length)
					longestName = ds.Name;
			}
			// Integer division: the legend takes a quarter of the control width, with the
			// fractional part dropped.
			float		lgWidth = this.Width / 4;

			// Overwrites the caller's right padding through ref so the plot area shrinks to make
			// room for the legend box plus a 40-pixel margin.
			padding.Right = (int)Math.Ceiling(lgWidth + 40);

			Rectangle	lgRect = new Rectangle(
								this.Width - padding.Right + 10,
								padding.Top,
								(int)Math.Ceiling(lgWidth + 20),
								this.Height - padding.Bottom - padding.Top);
			
			g.DrawRectangle(fgPen, lgRect);

			float		ldsX = this.Width - padding.Right + 15;
			float		ldsY = padding.Top + 5;
			foreach (GraphDataset ds in this.datasets)
			{
				StringFormat	sFormat = new StringFormat();
								sFormat.Trimming = StringTrimming.EllipsisCharacter;

				Pen				dsPen = new Pen(ds.GraphColor);
				Brush			dsBrush = new SolidBrush(ds.GraphColor);

				PointF			ptDS = new PointF(ldsX, ldsY + this.Font.Height/2);
				RectangleF		rDS = new RectangleF(
									ptDS.X,
									ptDS.Y,
									this.Font.Height,
									Math.Min(this.Font.Height, this.Height - ptDS.Y - padding.Bottom - 5));

				if (rDS.Height > 0)
					g.FillRectangle(dsBrush, rDS);

				PointF			ptDSName = new PointF(ldsX + 2 + this.Font.Height, ldsY);
				RectangleF		rDSName = new RectangleF(
										ptDSName.X,
										ptDSName.Y,
										lgRect.Width - this.Font.Height - 5,
										Math.Min(this.Font.Height, this.Height - ptDSName.Y - padding.Bottom - 5));

				if (rDSName.Height > 0)
					g.DrawString(ds.Name, this.Font, fgBrush, rDSName, sFormat);
			
				// Each dataset takes two text rows, one for the name and one for the last value
				// with its unit.
				ldsY += this.Font.Height + 2;
				           
				PointF			ptDSLast = new PointF(ldsX + 2 + this.Font.Height, ldsY);
				RectangleF		rDSLast = new RectangleF(
										ptDSLast.X,
										ptDSLast.Y,
										lgRect.Width - this.Font.Height - 5,
										Math.Min(this.Font.Height, this.Height - ptDSLast.Y - padding.Bottom - 5));

				if (rDSLast.Height > 0)
					g.DrawString(String.Format("{0:G} {1}", ds.LastValue, ds.Unit), this.Font, fgBrush, rDSLast, sFormat);

				ldsY += this.Font.Height + 2;

				dsPen.Dispose();
				dsBrush.Dispose();
				sFormat.Dispose();
			}
		}

		/// <summary>
		/// Draws the legend rectangle, grid, and the boundaries of the drawing area.
		/// </summary>
		/// <param name="g">A Graphics object used as the drawing canvas.</param>
		/// <param name="padding">A Padding stucture containing blank space on all four sides of the graph drawing area.</param>
		/// <param name="fgBrush">A Brush used for foreground fills.</param>
		/// <param name="fgPen">A Pen used for foreground lines.</param>
		/// <param name="gridPen">A Pen used for grid lines.</param>
		/// <param name="unscaledMin">The unscaled minimum value of the data represented in the background.</param>
		/// <param name="unscaledMax">The unscaled maximum value of the data represented in the background.</param>
		/// <param name="minValue">The minimum value of the data represented in the background, before logarithmic scaling.</param>
		/// <param name="maxValue">The maximum value of the data represented in the background, before logarithmic scaling.</param>
		/// <param name="minText">The text representing the minimum vertical scale value.</param>
		/// <param name="maxText">The text representing the maximum vertical scale value.</param>
		private void drawValueBG(Graphics g, Padding padding, Brush fgBrush, Pen fgPen, Pen gridPen, double unscaledMin, double unscaledMax, double minValue, double maxValue, string minText, string maxText)
		{
			StringFormat	sFormat = new StringFormat();
							sFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.DirectionVertical;
							sFormat.Alignment = StringAlignment.Center;

			// Rotating by 180 degrees with vertical text makes the labels read bottom-to-top; the
			// negated coordinates map the wanted left-edge positions into the rotated space.
			g.RotateTransform(180.0f);
			{
				// The measured size is discarded; only the DrawString calls affect output.
				g.MeasureString(minText, this.Font, (this.Width - padding.Left - padding.Right) / 2, sFormat);
				
				g.DrawString(minText, this.Font, fgBrush, new PointF((padding.Left - 2) * -1, (this.Height - padding.Bottom) * -1), sFormat);
				
				g.MeasureString(maxText, this.Font, (this.Width - padding.Left - padding.Right) / 2, sFormat);
				
				g.DrawString(maxText, this.Font, fgBrush, new PointF((padding.Left - 2) * -1, padding.Top * -1), sFormat);
			}
			g.ResetTransform();
			sFormat.Dispose();

			double			currentUV = unscaledMin;

			// Integer division happens before the double conversion, so widths under 100 pixels
			// give a zero-length tick mark.
			double			tickWidth = (this.Width / 100);
			Point			p1 = new Point(0, 0);
			Point			p2 = new Point(0, 0);
			Point			p3 = new Point(0, 0);

			double			tickH = 1.0;
			double			tickDelta = unscaledMax - unscaledMin;
			// Tick spacing is a power of ten one decade below the span, e.g. span 250 gives Log10
			// = 2.4, rounded minus one is 1, so ticks fall every 10 units. A span of zero or less
			// makes the logarithm undefined or infinite.
			double			tickE = Math.Round(Math.Log10(tickDelta) - 1);
			tickH = Math.Pow(10, tickE);
			// The first tick is the multiple of tickH just above unscaledMin, so no line is drawn
			// on the bottom edge of the frame, e.g. min 3 with tickH 10 starts at 10.
			currentUV = ((Math.Floor(unscaledMin / tickH) + 1) * tickH);
			while (currentUV <= unscaledMax)
			{
				float		scaledY = 0.0f;
				
				// In log mode minValue and maxValue are already Log10 values while currentUV stays
				// unscaled, so only the tick value is converted here; ticks at or below zero are
				// pinned to the bottom edge.
				if (this.LogarithmicScale)
				{
					if (currentUV > 0.0)
						scaledY = (float)((Math.Log10(currentUV) - minValue) / (maxValue - minValue) * (this.Height - padding.Bottom - padding.Top));
					else
						scaledY = 0.0f;
				}
				else
				    scaledY = (float)((currentUV - minValue) / (maxValue - minValue) * (this.Height - padding.Bottom - padding.Top));
				
				p1.X = (int)Math.Round(padding.Left - tickWidth);
				p1.Y = (int)Math.Round(this.Height - padding.Bottom - scaledY);

				p2.X = padding.Left;
				p2.Y = (int)Math.Round(this.Height - padding.Bottom - scaledY);

				p3.X = this.Width - padding.Right;
				p3.Y = (int)Math.Round(this.Height - padding.Bottom - scaledY);

				g.DrawLine(fgPen, p1, p2);
				g.DrawLine(gridPen, p2, p3);

				currentUV += tickH;
			}

			PointF[]	framePts = new PointF[]	{
													new PointF(padding.Left, padding.Top),
													new PointF(padding.Left, this.Height - padding.Bottom),
													new PointF(this.Width - padding.Right, this.Height - padding.Bottom),
												};
			
			g.DrawLines(fgPen, framePts);
		}

		/// <summary>
		/// Creates a hashtable containing calculated information for each dataset, such as starting value indices and number of values to plot.
		/// </summary>
		/// <param name="padding">A Padding stucture containing blank space on all four sides of the graph drawing area.</param>
		/// <returns>A Hashtable containing an instance of the private class HistoryGraph.DatasetInfo for each dataset.</returns>
		private Hashtable getDSInfo(Padding padding)
		{
			Hashtable	h = new Hashtable();
			foreach (GraphDataset ds in this.datasets)
			{
				DatasetInfo		dsi = new DatasetInfo();
								// Values that fit across the plot width, rounded up so a partial
								// column still shows, e.g. width 401 with 1 pixel per value gives
								// 400; at 10 pixels per value, 40.
								dsi.numberOfValues = (int)Math.Ceiling((float)(this.Width - padding.Left - padding.Right - 1) / this.pixelPerValue);
				if (dsi.numberOfValues > ds.Values.Count)
					dsi.numberOfValues = ds.Values.Count;

				// Always takes the newest values from the end of the list; once numberOfValues has
				// been clamped to Count, startValue is never negative, and the check below is a
				// second guard.
				dsi.startValue = ds.Values.Count - dsi.numberOfValues;
				if (dsi.startValue < 0)
					dsi.startValue = 0;

				h.Add(ds, dsi);
			}
			return h;
		}
		
		#endregion

		#region Private Event Delegates

		private void dataset_ValuesChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		private void sb_Horiz_ValueChanged(object sender, EventArgs e)
		{
			this.Invalidate();
			if (this.ScrollBarValueChangedDelegate != null)
				this.ScrollBarValueChangedDelegate(this, new EventArgs());
		}

		private void mc_Average_Click(object sender, EventArgs e)
		{
			this.mc_Average.Checked = !this.mc_Average.Checked;
			this.Invalidate();
		}

		private void HistoryGraph_MouseUp(object sender, MouseEventArgs e)
		{
			// Closes any open menu on every mouse release before a right click opens a new one.
			this.menu.Dismiss();

			if (e.Button == MouseButtons.Right)
			{
				this.menu.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));

			}
		}

		private void mc_Logarithmic_Click(object sender, EventArgs e)
		{
			this.mc_Logarithmic.Checked = !this.mc_Logarithmic.Checked;
			this.Invalidate();
		}

		private void mc_Properties_Click(object sender, EventArgs e)
		{
			GraphDatasetPropertiesForm	gdpf = new GraphDatasetPropertiesForm(this.datasets);
			if (gdpf.ShowDialog(this) == DialogResult.OK)
				this.Invalidate();
			gdpf.Dispose();
		}

		private void mc_Zoom_Small_Click(object sender, EventArgs e)
		{
			this.mc_Zoom_Small.Checked = true;
			this.mc_Zoom_Medium.Checked = false;
			this.mc_Zoom_Large.Checked = false;

			this.PixelPerValue = 1;
			this.Invalidate();
		}

		private void mc_Zoom_Medium_Click(object sender, EventArgs e)
		{
			this.mc_Zoom_Small.Checked = false;
			this.mc_Zoom_Medium.Checked = true;
			this.mc_Zoom_Large.Checked = false;

			this.PixelPerValue = 5;
			this.Invalidate();
		}

		private void mc_Zoom_Large_Click(object sender, EventArgs e)
		{
			this.mc_Zoom_Small.Checked = false;
			this.mc_Zoom_Medium.Checked = false;
			this.mc_Zoom_Large.Checked = true;

			this.PixelPerValue = 10;
			this.Invalidate();
		}

		private void bu_ScrollMax_Click(object sender, EventArgs e)
		{
			// Jumps to the highest scroll position the user can reach, which also raises
			// ScrollBarValueChanged through sb_Horiz_ValueChanged.
			this.sb_Horiz.Value = (this.sb_Horiz.Maximum - this.sb_Horiz.LargeChange + 1);
		}

		private void mc_AutoAdjustMax_Click(object sender, EventArgs e)
		{
			this.mc_AutoAdjustMax.Checked = !this.mc_AutoAdjustMax.Checked;
			this.Invalidate();
		}

		#endregion

		/// <summary>
		/// Per-dataset plotting window: the index of the first value to plot and how many values to
		/// plot.
		/// </summary>
		private class DatasetInfo
		{
			public int		startValue;
			public int		numberOfValues;

			public DatasetInfo()
			{ }
		}
	}

	#region Public Structures

	/// <summary>
	/// Represents border space around the outside of
	/// a column graph.
	/// </summary>
	public struct Padding
	{
		public int Top;
		public int Left;
		public int Bottom;
		public int Right;
		public Padding( int top, int left, int bottom, int right )
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}
	}
	#endregion
}
