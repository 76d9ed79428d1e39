/*
 * Group box that paints itself: a border rectangle starting halfway down the caption, then the
 * caption on a patch of back colour laid over the border line. Border and text turn dark gray when
 * the control is disabled or AppearDisabled is set, and disabled captions use the system's
 * engraved disabled-text drawing. BorderColor follows ForeColor until it is assigned once. Only
 * BorderWidth invalidates on change; the other settings show at the next repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets {
    public class TallalorGroupBox : GroupBox {
        private Color _borderColor = Color.Black;
        private bool _borderColorSet = false;
        private bool _borderLineEnabled = true;
        private bool _borderTextEnabled = true;
        private int _borderWidth = 1;
        private bool _appearDisabled = false;

        public TallalorGroupBox() {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            Brush borderBrush;

            if (AppearDisabled)
                borderBrush = new SolidBrush(Color.DarkGray);
            else
                borderBrush = new SolidBrush(this.Enabled ? this.BorderColor : Color.DarkGray);

            Pen borderPen = new Pen(borderBrush, _borderWidth);

            Brush textBrush;
            if (AppearDisabled)
                textBrush = new SolidBrush(Color.DarkGray);
            else
                textBrush = new SolidBrush(this.ForeColor);

            Brush backBrush = new SolidBrush(this.BackColor);
            Rectangle rect;
            SizeF size;

            size = e.Graphics.MeasureString(this.Text, this.Font);

            rect = new Rectangle();
            rect.X = 1;
            // The border top sits at the caption's vertical centre: text 13 px high gives Y =
            // (int)(1 + 6.5) = 7.
            rect.Y = (int)(1.0f + size.Height / 2.0f);
            // The right and bottom edges are pulled in by the border width and the 1 px left
            // offset.
            rect.Width = this.Size.Width - rect.X - _borderWidth;
            rect.Height = this.Size.Height - rect.Y - _borderWidth;

            Rectangle textRectangle = new Rectangle();
            // The caption box is placed at x 10, matching where DrawString writes the text below.
            textRectangle.X = 10;
            textRectangle.Y = 1;
            textRectangle.Width = (int)System.Math.Ceiling(size.Width);
            textRectangle.Height = (int)System.Math.Ceiling(size.Height);

            if (_borderLineEnabled) {
                e.Graphics.DrawRectangle(borderPen, rect);
            }

            // The border is drawn first so that filling the caption box with the back colour cuts
            // the line where the text goes.
            if (_borderTextEnabled) {
                e.Graphics.FillRectangle(backBrush, textRectangle);
                if (this.Enabled && !_appearDisabled) {
                    e.Graphics.DrawString(this.Text, this.Font, textBrush, 10.0f, 1.0f);
                } else {
                    ControlPaint.DrawStringDisabled(e.Graphics, this.Text, this.Font, SystemColors.InactiveCaptionText, textRectangle, StringFormat.GenericDefault);
                }
            }

            // All four GDI objects are created on each paint and released here.
            textBrush.Dispose();
            borderPen.Dispose();
            borderBrush.Dispose();
            backBrush.Dispose();

        }
        public Color BorderColor {
            get {
                // Until a colour is assigned, the border tracks ForeColor, including later
                // ForeColor changes.
                if (this._borderColorSet)
                    return this._borderColor;
                else
                    return this.ForeColor;
            }
            set {
                _borderColor = value;
                _borderColorSet = true;
            }
        }
        public bool BorderLineEnabled {
            get { return _borderLineEnabled; }
            set { _borderLineEnabled = value; }
        }
        public bool BorderTextEnabled {
            get { return _borderTextEnabled; }
            set { _borderTextEnabled = value; }
        }
        public int BorderWidth {
            get { return _borderWidth; }
            set {
                _borderWidth = value;
                Invalidate();
            }
        }
        public bool AppearDisabled {
            get { return _appearDisabled; }
            set { _appearDisabled = value; }
        }
    }
}
