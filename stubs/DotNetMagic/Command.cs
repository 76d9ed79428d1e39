// Stand-in for the Crownwood DotNetMagic UI library (no registry serves it): the members the
// widgets call, written from those callers. The commands a ToolControl shows, and their drawing.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls.Command
{
    public enum ItemState
    {
        Normal,
        HotTrack,
        Pressed,
        Checked
    }

    public enum LayoutDirection
    {
        Horizontal,
        Vertical
    }

    public enum TextEdge
    {
        Left,
        Right,
        Top,
        Bottom
    }

    public enum ButtonStyle
    {
        Standard
    }

    /// <summary>
    /// The look a command bar hands to the commands it draws.
    /// </summary>
    public interface ICommandDetails
    {
        VisualStyle Style { get; }
        LayoutDirection Direction { get; }
        TextEdge TextEdge { get; }
        Font Font { get; }
        Color TextColor { get; }
        Color BaseColor { get; }
        Color TrackBaseColor1 { get; }
        Color TrackBaseColor2 { get; }
        Color TrackLightColor1 { get; }
        Color TrackLightColor2 { get; }
        Color TrackLightLightColor1 { get; }
        Color TrackLightLightColor2 { get; }
        Color TrackDarkColor { get; }
    }

    /// <summary>
    /// Marks a command that acts as a button.
    /// </summary>
    public interface ICommandIsButton
    {
    }

    public class CommandImage
    {
        public Image Image { get; set; }
    }

    public abstract class CommandBase : ICloneable
    {
        private const int margin = 4;

        protected CommandBase()
        {
            Text = "";
            Enabled = true;
        }

        public string Text { get; set; }

        public bool Enabled { get; set; }

        public virtual void Pressed()
        {
        }

        public abstract void Draw(Graphics g, ICommandDetails details, Rectangle drawRect, ItemState state, bool topLevel);

        /// <summary>
        /// The size of the text plus a small margin.
        /// </summary>
        public virtual Size CalculateDrawSize(Graphics g, ICommandDetails details, bool topLevel)
        {
            Size text = TextRenderer.MeasureText(g, Text, details.Font);
            if (Text.Length == 0)
            {
                text.Width = 0;
            }
            return new Size(text.Width + 2 * margin, text.Height + 2 * margin);
        }

        public abstract object Clone();

        /// <summary>
        /// Copies the source's Text and Enabled.
        /// </summary>
        public virtual void UpdateInstance(CommandBase source)
        {
            Text = source.Text;
            Enabled = source.Enabled;
        }
    }

    public abstract class CommandBaseCommon : CommandBase
    {
        private CommandImage _commandImage = new CommandImage();

        public CommandImage CommandImage
        {
            get { return _commandImage; }
            set { _commandImage = value; }
        }

        /// <summary>
        /// The size of the text and the image beside it, plus a small margin.
        /// </summary>
        public override Size CalculateDrawSize(Graphics g, ICommandDetails details, bool topLevel)
        {
            Size size = base.CalculateDrawSize(g, details, topLevel);
            if (_commandImage != null && _commandImage.Image != null)
            {
                size.Width += _commandImage.Image.Width;
                size.Height = Math.Max(size.Height, _commandImage.Image.Height + 4);
            }
            return size;
        }

        /// <summary>
        /// Copies the source's Text, Enabled and image.
        /// </summary>
        public override void UpdateInstance(CommandBase source)
        {
            base.UpdateInstance(source);
            CommandBaseCommon common = source as CommandBaseCommon;
            if (common != null && common.CommandImage != null)
            {
                _commandImage = new CommandImage();
                _commandImage.Image = common.CommandImage.Image;
            }
        }
    }

    public static class CommandDraw
    {
        /// <summary>
        /// Fills the rectangle in the colour of the state: the base colour when Normal, a track
        /// colour otherwise.
        /// </summary>
        public static void DrawButtonCommandBack(Graphics g, VisualStyle style, LayoutDirection direction, Rectangle drawRect, ItemState state, Color baseColor,
            Color trackBase1, Color trackBase2, Color trackLight1, Color trackLight2, Color trackLightLight1, Color trackLightLight2, Color trackBorder,
            ButtonStyle buttonStyle, bool dropDown)
        {
            Color color = baseColor;
            switch (state)
            {
                case ItemState.HotTrack:
                    color = trackLight1;
                    break;
                case ItemState.Pressed:
                    color = trackBase1;
                    break;
                case ItemState.Checked:
                    color = trackLightLight1;
                    break;
            }
            using (Brush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, drawRect);
            }
        }

        /// <summary>
        /// Draws the image at the left and the text beside it.
        /// </summary>
        public static void DrawButtonCommandInside(Graphics g, VisualStyle style, LayoutDirection direction, Rectangle drawRect, ItemState state, bool enabled,
            TextEdge edge, Font font, Color textColor, Color baseColor, string text, CommandImage image, Image disabledImage, bool dropDown)
        {
            int left = drawRect.Left + 2;
            Image picture = (image != null) ? image.Image : null;
            if (picture != null)
            {
                int top = drawRect.Top + (drawRect.Height - picture.Height) / 2;
                if (enabled)
                {
                    g.DrawImage(picture, left, top);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, picture, left, top, baseColor);
                }
                left += picture.Width + 2;
            }
            Rectangle textRect = new Rectangle(left, drawRect.Top, Math.Max(0, drawRect.Right - left), drawRect.Height);
            TextRenderer.DrawText(g, text, font, textRect, enabled ? textColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        public static void DrawPlainRaised(Graphics g, Rectangle rect, Color baseColor)
        {
            ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
        }

        public static void DrawPlainSunken(Graphics g, Rectangle rect, Color baseColor)
        {
            ControlPaint.DrawBorder3D(g, rect, Border3DStyle.SunkenOuter);
        }
    }
}
