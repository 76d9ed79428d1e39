using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
    /// <summary>
    /// This control consists of a <see cref="Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox"/> which occupies most of the space,
    /// and a drop down button which open a menu containing the available display codings.
    /// </summary>
    public class NumericValueEditPanel : System.Windows.Forms.UserControl
    {
        #region Member Controls  ====================================================================================================

        /// <summary>
        /// Drop down button containing the available display codings (DEC, HEX, ...)
        /// </summary>
        protected DropDownPictureButton ddbCoding;

        /// <summary>
        /// Main control of this component, displaying the value formatted according to the current display coding.
        /// </summary>
        protected NumericValueTextBox nvtbValue;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Button opening the calculator.
        /// </summary>
        protected System.Windows.Forms.Button buCalc;

        private System.Windows.Forms.ToolTip toolTip1;

        #endregion

        #region Class Attributes ====================================================================================================       

        /// <summary>
        /// Available Coding modes.
        /// </summary>
        public struct DropDownItem
        {
            /// <summary>
            /// String displayed by drop down button
            /// </summary>
            public string Text;

            /// <summary>
            /// Coding
            /// </summary>
            public NUMERIC_VALUE_TEXTBOX_CODING Coding;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="text">String displayed by drop down button</param>
            /// <param name="coding">Corresponding Coding</param>
            public DropDownItem(string text, NUMERIC_VALUE_TEXTBOX_CODING coding)
            {
                Text = text;
                Coding = coding;
            }                      

            /// <summary>
            /// Returns <see cref="Text"/>
            /// </summary>
            /// <returns>Returns <see cref="Text"/></returns>
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Available Coding modes.
        /// </summary>
        public static DropDownItem[] DropDownItems = {
            new DropDownItem("Hex", NUMERIC_VALUE_TEXTBOX_CODING.HEX),
            new DropDownItem("Bin", NUMERIC_VALUE_TEXTBOX_CODING.BIN),
            new DropDownItem("Dec", NUMERIC_VALUE_TEXTBOX_CODING.DEC)
        };

        #endregion

        #region  ====================================================================================================   Properties          

        /// <summary>
        /// Shows or hides the calculator button
        /// </summary>
        [Category("Appearance"),
         DefaultValue(true)] 
        public bool ShowCalculatorButton
        {
            get
            {
                // Control.Visible reports effective visibility, so this reads false while the
                // panel or a parent is hidden, even after being set to true.
                return buCalc.Visible;
            }
            set
            {
                buCalc.Visible = value;
                // Double-click opening is switched on exactly when the button is hidden, so the
                // calculator stays reachable either way.
                this.nvtbValue.CalculatorOpenOnDoubleClick = !value;
            }
        }

        /// <summary>
        /// Border style, passed to nvtbValue.BorderStyle
        /// </summary>
        [Category("Appearance"), Description("Border style")]
        public BorderStyle BorderStyle
        {
            get
            {
                return nvtbValue.BorderStyle;
            }
            set
            {
                nvtbValue.BorderStyle = value;               
            }
        }

        /// <summary>
        /// Shows or hides the display coding button
        /// </summary>
        [Category("Appearance"),
         DefaultValue(true)] 
        public bool ShowDisplayCodingButton
        {
            get
            {
                // Like ShowCalculatorButton, this reads false while the panel or a parent is
                // hidden.
                return ddbCoding.Visible;
            }
            set
            {
                ddbCoding.Visible = value;
            }
        }
        
        /// <summary>
        /// saved value as string in format (nA binary)
        /// </summary>
        public string Value
        {
            get
            {
                return nvtbValue.Value;
            }
            set
            {
                nvtbValue.Value = value;
            }
        }

        /// <summary>
        /// Number of displayed Bits
        /// </summary>
        public int SignificantBits
        {
            get
            {
                return nvtbValue.SignificantBits;
            }
            set
            {
                nvtbValue.SignificantBits = value;
            }
        }

        /// <summary>
        /// Display Coding
        /// </summary>
        public NUMERIC_VALUE_TEXTBOX_CODING DisplayCoding
        {
            get
            {
                return nvtbValue.DisplayCoding;
            }
            set
            {
                // The text box is switched first. Setting SelectedIndex below raises the
                // drop-down's handler, which assigns this same coding to nvtbValue again.
                nvtbValue.DisplayCoding = value;
                // refresh selected item in drop down button
                for (int i = 0; i < NumericValueEditPanel.DropDownItems.Length; i++)
                {
                    NumericValueEditPanel.DropDownItem item = NumericValueEditPanel.DropDownItems[i];
                    // The index i matches the drop-down position because the menu was filled from
                    // DropDownItems in array order. If no item matches, the selection is left as
                    // it was.
                    if (item.Coding == value)
                    {
                        this.ddbCoding.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passed to nvtbValue.SupportsMaskChars. Resulting Mask for SupportsMaskChars==false: 0000,0001,0010,...,1111
        /// </summary>
        public bool SupportsMaskChars
        {
            get
            {
                return nvtbValue.SupportsMaskChars;
            }
            set
            {
                nvtbValue.SupportsMaskChars = value;
            }
        }

        /// <summary>
        /// saved value as UINT32 (lowest significant Bits)
        /// </summary>
        [Browsable(false),
        Description("saved value as UINT32 (lowest significant Bits)")
        ]
        public UInt32 UInt32Value
        {
            get
            {
                return nvtbValue.UInt32Value;
            }
            set
            {
                nvtbValue.UInt32Value = value;
            }
        }

        /// <summary>
        /// saved value as ULONG64 (lowest significant Bits)
        /// </summary>
        [Browsable(false),
        Description("saved value as ULONG64 (lowest significant Bits)")
        ]
        public UInt64 ULong64Value
        {
            get
            {
                return nvtbValue.ULong64Value;
            }
            set
            {
                nvtbValue.ULong64Value = value;
            }
        }

        /// <summary>
        /// Converts a given uint value to a binary value (input number of significant bits).
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>Binary representation of <paramref name="value"/>, using the minimum required number of bits within rounded up 4 Bit blocks.</returns>
        public static string UINT32ToBin(UInt32 value)
        {
            return Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox.UINT32ToBin(value);
        }

        /// <summary>
        /// Converts a given ulong value to a binary value (input number of significant bits).
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <returns>Binary representation of <paramref name="value"/>, using the minimum required number of bits within rounded up 4 Bit blocks.</returns>
        public static string ULONG64ToBin(UInt64 value)
        {
            return Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox.ULONG64ToBin(value);
        }

        /// <summary>
        /// Raised when <see cref="Value"/> changed
        /// </summary>
        public event EventHandler ValueChanged
        {
            add
            {
                // The handler is attached to nvtbValue itself, so it receives whatever sender
                // nvtbValue passes, not this panel.
                this.nvtbValue.ValueChanged += value;
            }
            remove
            {
                this.nvtbValue.ValueChanged -= value;
            }
        }      

        /// <summary>
        /// Raised when value of inner <see cref="Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox"/> changed
        /// </summary>
        public event EventHandler TextChanged
        {
            add
            {
                // This hides Control.TextChanged: subscribers get the inner text box's text
                // changes, and the panel's own Text changes are not reported through it.
                this.nvtbValue.TextChanged += value;
            }
            remove
            {
                this.nvtbValue.TextChanged -= value;
            }
        }

        /// <summary>
        /// Raised when value of <see cref="DisplayCoding"/> changed
        /// </summary>
        public event EventHandler DisplayCodingChanged
        {
            add
            {
                this.nvtbValue.DisplayCodingChanged += value;
            }
            remove
            {
                this.nvtbValue.DisplayCodingChanged -= value;
            }
        }
        #endregion

        #region  ====================================================================================================   Methods

        /// <summary>
        /// Validates value of inner <see cref="Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox"/>
        /// </summary>
        /// <returns>True, if value valid, otherwise false</returns>
        public bool ValidateValue()
        {
            return nvtbValue.ValidateValue();
        }

        /// <summary>
        /// Changes or returns the binary value of the inner <see cref="Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox"/>, not recommended to be used directly.
        /// </summary>
        public string BinaryValue
        {
            get
            {
                return nvtbValue.BinaryValue;
            }
            set
            {
                nvtbValue.BinaryValue = value;
            }
        }

        /// <summary>
        /// set <see cref="Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox.CalculatorOpenOnDoubleClick"/>
        /// </summary>
        public bool CalculatorOpenOnDoubleClick
        {
            set
            {
                nvtbValue.CalculatorOpenOnDoubleClick = value;
            }
        }

        /// <summary>
        /// Passed to inner <see cref="NumericValueTextBox"/>.
        /// </summary>
        public Byte[] EditableMaskArray
        {
            get
            {
                return nvtbValue.EditableMaskArray;
            }
            set
            {
                nvtbValue.EditableMaskArray = value;
            }
        }
        #endregion            

        /// <summary>
        /// The background color of this NumericValueEditPanel. Set for the inner text box as well.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // nvtbValue is null before InitializeComponent runs and after Dispose, so the base
                // value is returned then.
                if (nvtbValue != null) { return nvtbValue.BackColor; }
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                // Unlike the getter, this needs nvtbValue to exist.
                nvtbValue.BackColor = value;
            }
        }

        /// <summary>
        /// Allows to control the input availability. Does not disable the display.
        /// </summary>
        public bool InputEnabled
        {
            get { return nvtbValue.Enabled; }
            // ddbCoding is left enabled, so the display format can still be switched while input
            // is off.
            set { nvtbValue.Enabled = value; buCalc.Enabled = value; }
        }

        #region Standard Control overrides -------------------------------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public NumericValueEditPanel()
        {
            this.InitializeComponent();
            // These controls go into the container so that components.Dispose in Dispose disposes
            // them too.
            this.components.Add(this.nvtbValue);
            this.components.Add(this.ddbCoding);
            this.components.Add(this.buCalc);
            this.components.Add(this.toolTip1);
            // for drawing on Vista ...
            ddbCoding.BackColor = System.Windows.Forms.Control.DefaultBackColor;
            buCalc.BackColor = System.Windows.Forms.Control.DefaultBackColor;
            // adds items to the drop down button.
            this.ddbCoding.MenuItems.AddRange(NumericValueEditPanel.DropDownItems);
            // This is subscribed only after InitializeComponent has set SelectedIndex to -1 and
            // the items are added, so the handler never runs with that initial index.
            this.ddbCoding.SelectedIndexChanged += new EventHandler(this.ddbCoding_SelectedIndexChanged);
            // The drop-down starts on the coding the text box shows.
            this.DisplayCoding = this.nvtbValue.DisplayCoding;
            // show calculator button
            this.ShowCalculatorButton = true;
            // handles events
            this.nvtbValue.DisplayCodingChanged += new EventHandler(this.nvtbValue_DisplayCodingChanged);
            this.buCalc.Click += new EventHandler(this.buCalc_Click);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // remove eventhandlers
                this.ddbCoding.SelectedIndexChanged -= new EventHandler(this.ddbCoding_SelectedIndexChanged);
                // A new delegate for the same instance and method compares equal, so this removes
                // the one added in the constructor.
                this.nvtbValue.DisplayCodingChanged -= new EventHandler(this.nvtbValue_DisplayCodingChanged);
                this.buCalc.Click -= new EventHandler(this.buCalc_Click);
                if (this.toolTip1 != null)
                {
                    this.toolTip1.Active = false;
                    this.toolTip1.RemoveAll();
                    this.toolTip1.Dispose();
                }
                if (components != null) { components.Dispose(); }
                // The image was loaded from the resource manager in InitializeComponent, so this
                // control disposes it itself.
                if (buCalc.Image != null) { buCalc.Image.Dispose(); }
                // Once these fields are null, BackColor falls back to the base value. Every other
                // member that goes through these fields would throw a NullReferenceException.
                nvtbValue = null;
                ddbCoding = null;
                buCalc = null;
                toolTip1 = null;
            }
            // The base is disposed last, after the child controls and their handlers have been
            // released.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code      =================================
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NumericValueEditPanel));
            this.nvtbValue = new Agilent.BRARENIA.SPT.Widgets.NumericValueTextBox();
            this.ddbCoding = new Agilent.BRARENIA.SPT.Widgets.DropDownPictureButton();
            this.buCalc = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // nvtbValue
            // 
            this.nvtbValue.BinaryValue = "0000";
            this.nvtbValue.DisplayCoding = Agilent.BRARENIA.SPT.Widgets.NUMERIC_VALUE_TEXTBOX_CODING.BIN;
            this.nvtbValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nvtbValue.Location = new System.Drawing.Point(0, 0);
            this.nvtbValue.Name = "nvtbValue";
            this.nvtbValue.SignificantBits = 4;
            this.nvtbValue.Size = new System.Drawing.Size(107, 20);
            this.nvtbValue.SupportsMaskChars = false;
            this.nvtbValue.TabIndex = 0;
            this.nvtbValue.Text = "0000";
            this.nvtbValue.Value = "0000";
            // 
            // ddbCoding
            // 
            this.ddbCoding.ArrowDirection = Agilent.BRARENIA.SPT.Widgets.PictureButton_ArrowDirection.Down;
            this.ddbCoding.Dock = System.Windows.Forms.DockStyle.Right;
            this.ddbCoding.Font2 = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ddbCoding.Image = null;
            this.ddbCoding.ImageIndex = 0;
            this.ddbCoding.Location = new System.Drawing.Point(107, 0);
            this.ddbCoding.Name = "ddbCoding";
            this.ddbCoding.SelectedIndex = -1;
            this.ddbCoding.ShowArrow = true;
            this.ddbCoding.Size = new System.Drawing.Size(40, 20);
            this.ddbCoding.TabIndex = 1;
            this.ddbCoding.Text = "Hex";
            // 
            // buCalc
            // 
            this.buCalc.Dock = System.Windows.Forms.DockStyle.Right;
            this.buCalc.Image = ((System.Drawing.Image)(resources.GetObject("buCalc.Image")));
            this.buCalc.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buCalc.Location = new System.Drawing.Point(147, 0);
            this.buCalc.Name = "buCalc";
            this.buCalc.Size = new System.Drawing.Size(22, 20);
            this.buCalc.TabIndex = 2;
            this.toolTip1.SetToolTip(this.buCalc, "Open Calculator...");
            // 
            // NumericValueEditPanel
            // 
            this.Controls.Add(this.nvtbValue);
            this.Controls.Add(this.ddbCoding);
            this.Controls.Add(this.buCalc);
            this.Name = "NumericValueEditPanel";
            this.Size = new System.Drawing.Size(169, 20);
            this.ResumeLayout(false);

        }
        #endregion
        
        #region eventhanders ===========================================================================================

        private void ddbCoding_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndex must be 0..DropDownItems.Length-1 here. A value of -1 would throw
            // before the try block is reached.
            NumericValueEditPanel.DropDownItem item = NumericValueEditPanel.DropDownItems[this.ddbCoding.SelectedIndex];
            try
            {
                // A FormatException from the switch is shown in a warning box rather than leaving
                // the event handler.
                nvtbValue.DisplayCoding = item.Coding;
            }
            catch (FormatException ex)
            {
                string caption = "Error switching number format!";
                string message = "The number format could not be switched! (" + ex.Message + ")";
                MessageBox.Show(Form.ActiveForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buCalc_Click(object sender, System.EventArgs e)
        {
            nvtbValue.ShowCalculator();
        }

        private void nvtbValue_DisplayCodingChanged(object sender, EventArgs e)
        {
            // This runs the DisplayCoding setter, which writes the coding back to nvtbValue and
            // moves the drop-down selection. Ending this DisplayCodingChanged/SelectedIndexChanged
            // round trip relies on neither event firing again for an unchanged value.
            this.DisplayCoding = nvtbValue.DisplayCoding;
        }
        #endregion            
    }
}
