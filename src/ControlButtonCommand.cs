/*
 * Hosts an ordinary WinForms control as a command-bar item. On each Draw it paints a button
 * background and outline through the library's CommandDraw helpers, then moves the hosted control
 * over the drawn rectangle, offset by the parent ToolControl's location and padding. The drawn
 * width comes from the hosted control, and CalculateDrawSize adds 11 pixels to the size the base
 * class reports. Clones share the same hosted control and parent.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Controls.Command;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Summary description for ControlButtonCommand.
	/// </summary>
	public class ControlButtonCommand : CommandBaseCommon, ICommandIsButton
	{

		// Instance fields
		private System.Windows.Forms.Control m_Control;
		/// <summary>
		/// Last rectangle handed to Draw, used to place the hosted control.
		/// </summary>
		private System.Drawing.Rectangle m_ScreenPosition;
		private ToolControl m_Parent;

		public ControlButtonCommand(ToolControl parent, System.Windows.Forms.Control control) 
		{
			InternalConstruct(parent, control);
		}

		/// <summary>
		/// The command starts disabled, and the hosted control is shown right away.
		/// </summary>
		private void InternalConstruct(ToolControl parent, System.Windows.Forms.Control control) 
		{
			// Remember references
			this.m_Control = control;
			this.m_Parent = parent;

			// Default values
			Enabled = false;
			
			// Make the hosted control visible
			this.m_Control.Show();
		}

		/// <summary>
		/// Pressing only repaints the hosted control; no other action is taken.
		/// </summary>
		public override void Pressed() 
		{
			// Force a redraw of the hosted control
			this.m_Control.Refresh();
		}
		
		public override void Draw(Graphics g, ICommandDetails details, Rectangle drawRect, ItemState state, bool topLevel)
		{
			// Rectangle is a struct, so this width change affects only the local copy used for
			// painting and positioning.
			drawRect.Width = m_Control.Size.Width;
			
			// Remember the drawing position
			m_ScreenPosition = drawRect;
			
			// After painting, the hosted control is placed at parent location plus rectangle plus
			// padding: parent at (100,50), padding (2,3) and rectangle at (10,4) put it at
			// (112,57).
			DrawControlButtonCommand(g, details.Style, details.Direction, drawRect, state, Enabled, details.TextEdge, details.Font, details.TextColor, 
				details.BaseColor, Text, CommandImage, details.TrackBaseColor1, details.TrackBaseColor2, details.TrackLightColor1, 
				details.TrackLightColor2, details.TrackLightLightColor1, details.TrackLightLightColor2, details.TrackDarkColor);
				
			// Position control correctly
			m_Control.Location = new Point(this.m_Parent.Location.X + m_ScreenPosition.X + this.m_Parent.Padding.Left, this.m_Parent.Location.Y + m_ScreenPosition.Y + this.m_Parent.Padding.Top);
			
			// If we are being drawn at the top most level
			if (topLevel)
			{
			// Ensure we are above any other views that have been docked
			m_Control.BringToFront();
			}
			
			this.m_Control.Refresh();	
		}

		public override Size CalculateDrawSize(Graphics g, ICommandDetails details, bool topLevel)
		{
			Size result = base.CalculateDrawSize(g, details, topLevel);

			// A base width of 40 becomes 51; the height is unchanged.
			return new Size(result.Width + 11, result.Height);
		}

		/// <summary>
		/// Paints the standard button background, then the style-dependent outline on top.
		/// </summary>
		public void DrawControlButtonCommand(Graphics g, VisualStyle style, LayoutDirection direction, Rectangle drawRect, ItemState state, bool enabled, 
			TextEdge edge, Font font, Color textColor, Color baseColor, string text, CommandImage image,
			Color trackBase1, Color trackBase2, Color trackLight1, 
			Color trackLight2, Color trackLightLight1, Color trackLightLight2, Color trackBorder) 
		{	
			// Draw the background
			CommandDraw.DrawButtonCommandBack(g, style, direction, drawRect, state, baseColor, 
				trackBase1, trackBase2, trackLight1, 
				trackLight2, trackLightLight1, trackLightLight2, trackBorder, ButtonStyle.Standard, false);
			
			// Draw the actual button
			DrawControlButtonCommandOutline(g, style, direction, drawRect, state, baseColor, trackBase1, trackBase2, 
				trackLight1, trackLight2, trackLightLight1, trackLightLight2, trackBorder);
			
		}

		/// <summary>
		/// The inner content gets a rectangle 10 pixels narrower, leaving a right strip for three
		/// short lines near the vertical middle. With the right edge at 100 and height 20, they run
		/// from x 91 to 95 at top+9, from 92 to 94 at top+10, and vertically at x 93 from top+9 to
		/// top+11.
		/// </summary>
		public void DrawControlButtonCommandInside(Graphics g, VisualStyle style, LayoutDirection direction, Rectangle drawRect, ItemState state, bool enabled, TextEdge edge, Font font, Color textColor, Color baseColor, string text, CommandImage image) 
		{	
			Rectangle rect = new Rectangle(drawRect.Left, drawRect.Top, drawRect.Width-10, drawRect.Height - 1);
			
			// Draw the background
			CommandDraw.DrawButtonCommandInside(g, style, direction, rect, state, enabled, edge, font, textColor, baseColor, text, image, null, false);
			
			// Draw the actual button
			Pen textPen = new Pen(textColor);
			g.DrawLine(textPen, drawRect.Right - 9, drawRect.Top + drawRect.Height/2 - 1, drawRect.Right - 5, drawRect.Top + drawRect.Height/2 - 1);
			g.DrawLine(textPen, drawRect.Right - 8, drawRect.Top + drawRect.Height/2, drawRect.Right - 6, drawRect.Top + drawRect.Height/2);
			g.DrawLine(textPen, drawRect.Right - 7, drawRect.Top + drawRect.Height/2 - 1, drawRect.Right - 7, drawRect.Top + drawRect.Height/2 + 1);
			textPen.Dispose();
		}
		
		public void DrawControlButtonCommandOutline(Graphics g, VisualStyle style, LayoutDirection direction, Rectangle drawRect, ItemState state, 
			Color baseColor, Color trackBase1, Color trackBase2, Color trackLight1,	
			Color trackLight2, Color trackLightLight1, Color trackLightLight2, Color trackBorder) 
		{	
			// One pixel smaller so DrawRectangle's outline stays inside the drawn area.
			Rectangle rect = new Rectangle(drawRect.Left, drawRect.Top, drawRect.Width - 1, drawRect.Height - 1);
			
			// Draw the background
			switch(style)
			{
				// Styles other than Plain and IDE get no outline.
				default:
					break;
				// Plain: raised when hot-tracked or checked, sunken when pressed, nothing when
				// normal.
				case VisualStyle.Plain:
					switch(state)
					{
						case ItemState.Normal:
							break;
						case ItemState.HotTrack:
						case ItemState.Checked:
							CommandDraw.DrawPlainRaised(g, rect, baseColor);
							break;
						case ItemState.Pressed:
							CommandDraw.DrawPlainSunken(g, rect, baseColor);
							break;
					}
					break;
				case VisualStyle.IDE:
					switch(state)
					{
						case ItemState.Normal:
							break;
						case ItemState.HotTrack:
						case ItemState.Pressed:
						case ItemState.Checked:
							Pen borderPen = new Pen(trackBorder);
							
							// Draw the border
							g.DrawRectangle(borderPen, rect);

							// Draw the drop button part
							g.DrawLine(borderPen, drawRect.Right - 12, drawRect.Top, drawRect.Right - 12, drawRect.Bottom);
							
							borderPen.Dispose();
							break;
					}
					break;
			}
		}
		
		#region IClonable Methods
		public override object Clone()
		{
			// The copy wraps the same hosted control and parent; its constructor disables it and
			// shows the control again before UpdateInstance copies the source's state.
			ControlButtonCommand copy = new ControlButtonCommand(m_Parent, this.m_Control);
			copy.UpdateInstance(this);
			return copy;
		}

		public override void UpdateInstance(CommandBase source)
		{
			// Adds nothing beyond the base class copy.
			base.UpdateInstance (source);
		}
		#endregion
	}
}
