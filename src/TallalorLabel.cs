/*
 * Label drawn by its own OnPaint with a cached SolidBrush that tracks ForeColor. Each text change,
 * while RequiredSizeEnable is true, resizes the control and then repaints it. The new width is an
 * average character width times the text length plus 4 px, and the height is the font's line
 * height. The average width and height are cached in charWidth and charHeight and reset when the
 * font changes. TextAlign sets the horizontal alignment through a StringFormat and the vertical
 * position by moving the drawing rectangle.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets {
    public class TallalorLabel : Control {

        private System.ComponentModel.Container components = null;

        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;

        private SolidBrush _brush;

        protected int charHeight = 0;
        protected int charWidth = 0;
        private bool bRequiredSizeEnable = true;

        public override System.Drawing.Color ForeColor {
            get { return base.ForeColor; }
            // The brush is replaced rather than recoloured, so later painting starts from the new
            // fore colour.
            set {
                base.ForeColor = value;
                _brush.Dispose();
                _brush = new SolidBrush(this.ForeColor);
            }
        }

        public ContentAlignment TextAlign {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        public override System.Drawing.Font Font {
            get { return base.Font; }
            set {
                // Zeroed metrics make the next SetRequiredSize measure the new font; the control
                // is not resized here, only at the next text change or explicit call.
                if (value != this.Font) {
                    base.Font = value;
                    charHeight = 0;
                    charWidth = 0;
                }
            }
        }

        public TallalorLabel()
            : base() {

            InitializeComponent();

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            _brush = new SolidBrush(this.ForeColor);

            bRequiredSizeEnable = true;
        }

        public void SetRequiredSize() {
            if (charWidth <= 0) {
                Graphics g = CreateGraphics();
                string testChars = "01234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
                // The average width is the typographic width of the 63-character sample divided by
                // 63 and rounded up: 441 px gives 7.
                charWidth = (int)Math.Ceiling(g.MeasureString(testChars, this.Font, int.MaxValue, StringFormat.GenericTypographic).Width / testChars.Length);
                g.Dispose();
            }
            if (charHeight <= 0) {
                charHeight = this.Font.Height;
            }
            // The width is the text length times the average plus 4: "Hello" at 7 px gives 39 x
            // charHeight.
            this.Size = new Size((this.Text.Length * charWidth) + 4, charHeight);
        }

        public bool RequiredSizeEnable {
            get { return bRequiredSizeEnable; }
            set { bRequiredSizeEnable = value; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                // The cached brush is owned by this control and released here.
                _brush.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            StringFormat stringFormat = new StringFormat();
            stringFormat.FormatFlags = StringFormatFlags.NoClip;
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;

            switch (_textAlign) {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    stringFormat.Alignment = StringAlignment.Near;
                    break;

                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    stringFormat.Alignment = StringAlignment.Center;
                    break;

                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
            }

            var g = e.Graphics;
            // The rectangle starts as the full control, one pixel narrower, which is the layout
            // used for top alignment.
            var rect = new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height);
            var rectMeasure = g.MeasureString(Text, Font, new PointF(0, 0), stringFormat);

            //
            // Middle aligned text is centred vertically; bottom aligned
            // text is placed at the bottom of the control.
            //
            switch (_textAlign) {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    // The measured height is cast to int before halving: a control 32 px tall with
                    // text 13.4 px high gives Y = 16 - 6 = 10 and a height of 22.
                    rect.Y = this.Size.Height / 2 - (int)rectMeasure.Height / 2;
                    rect.Height = this.Size.Height - rect.Y;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    // Bottom alignment puts the text's measured height flush with the bottom: 32 -
                    // 13 = 19.
                    rect.Y = this.Size.Height - (int)(rectMeasure.Height);
                    rect.Height = this.Size.Height - rect.Y;
                    break;
            }

            if (Enabled) {
                g.DrawString(Text, Font, _brush, rect, stringFormat);
            } else {
                // Disabled text borrows the cached brush with GrayText and restores its colour
                // afterwards, so ForeColor painting is unaffected.
                var color = _brush.Color;
                _brush.Color = SystemColors.GrayText;
                g.DrawString(Text, Font, _brush, rect, stringFormat);
                _brush.Color = color;
            }
            stringFormat.Dispose();
        }

        public override string ToString() {
            return base.ToString() + ", Text:" + this.Text;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            // 
            // Label
            // 
            this.Size = new System.Drawing.Size(150, 32);

            this.TextChanged += new EventHandler(TallalorLabel_TextChanged);
        }
        #endregion

        /// <summary>
        /// Runs on every Text change, wired in InitializeComponent.
        /// </summary>
        void TallalorLabel_TextChanged(object sender, System.EventArgs e) {
            if (bRequiredSizeEnable) {
                SetRequiredSize();
            }
            this.Invalidate();
        }
    }
}
