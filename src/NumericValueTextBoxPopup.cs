/*
 * Implements a small pop-up calculator form that edits the value of the NumericValueTextBox passed
 * to the constructor. Show copies the parent's binary value and mask into ResultValue and
 * _maskArray. Digit buttons and key presses all go through addCharToCurrentValue. The AND, OR and
 * XOR buttons switch a state machine, so that later digits build CalcValue until
 * completeCalculation folds it into ResultValue. Values are held as binary strings passed through
 * SetToBitLength with the parent's SignificantBits, and per-bit mask bytes mark X (1) and Y (2)
 * placeholders. Close writes the result and mask back to the parent only when OK set saveback,
 * then re-enables the parent and disposes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.BRARENIA.SPT.Tools;

namespace Agilent.BRARENIA.SPT.Widgets {
    /// <summary>This Form provides a small calculator to edit the value of a NumericValueTextBox.</summary>
    public class NumericValueTextBoxPopup : Form {
        #region component code

        # region SubTypes
        /// <summary>
        /// Calculator modes. READY means the next digit starts a fresh value. INPUT appends to
        /// ResultValue. AND, OR and XOR send digits to CalcValue, and completeCalculation later
        /// applies that operator to ResultValue.
        /// </summary>
        private enum STATES {
            READY,  // is ready for new value
            INPUT,  // is taking value input
            AND,    // calucate a new value using AND
            OR,     // calucate a new value using OR
            XOR     // calucate a new value using XOR
        }
        #endregion

        /// <summary>
        /// Container that owns the tooltip component; Dispose releases it together with the form.
        /// </summary>
        private IContainer components;
        private Panel panel1;
        private Button b_1;

        /// <summary>
        /// Text box being edited. Its coding, bit count, mask support, values and masks are read by
        /// nearly every member, so it must be set before any property of this form is used.
        /// </summary>
        private NumericValueTextBox parent = null;

        /// <summary>This property sets and reads the displayed coding</summary>
        private NUMERIC_VALUE_TEXTBOX_CODING DisplayCoding {
            // The coding is not stored in the popup; it lives on the parent, so the text box and
            // the calculator cannot disagree.
            get {
                return parent.DisplayCoding;
            }
            set {
                // The parent is updated first, then the drop-down and the key enablement are
                // brought in line with it.
                parent.DisplayCoding = value;
                // Selects the drop-down entry whose Coding equals the new coding. If no entry
                // matches, the previous selection is left unchanged.
                for (int i=0;i<NumericValueEditPanel.DropDownItems.Length;i++) {
                    NumericValueEditPanel.DropDownItem item = NumericValueEditPanel.DropDownItems[i];
                    if (item.Coding == parent.DisplayCoding) {
                        ddb_Coding.SelectedIndex = i;
                        break;
                    }
                }
                // Binary permits only 0 and 1, so 2 to 9 and A to F are disabled. X is shown only
                // if the parent supports mask characters, and Y is hidden.
                if (parent.DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.BIN) {                    
                    this.b_1.Enabled = true;
                    this.b_a.Enabled = this.b_b.Enabled = this.b_c.Enabled = this.b_d.Enabled = this.b_e.Enabled = this.b_f.Enabled =
                        this.b_2.Enabled = this.b_3.Enabled = this.b_4.Enabled = this.b_5.Enabled = this.b_6.Enabled = this.b_7.Enabled =
                        this.b_8.Enabled = this.b_9.Enabled = false;
                    this.b_x.Visible = parent.SupportsMaskChars;
                    this.b_y.Visible = false;
                } else if (parent.DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                    this.b_a.Enabled = this.b_b.Enabled = this.b_c.Enabled = this.b_d.Enabled = this.b_e.Enabled = this.b_f.Enabled =
                        this.b_2.Enabled = this.b_3.Enabled = this.b_4.Enabled = this.b_5.Enabled = this.b_6.Enabled = this.b_7.Enabled =
                        this.b_8.Enabled = this.b_9.Enabled = true;
                    this.b_x.Visible = parent.SupportsMaskChars;
                    this.b_y.Visible = false;
                } else if (parent.DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                    this.b_a.Enabled = this.b_b.Enabled = this.b_c.Enabled = this.b_d.Enabled = this.b_e.Enabled = this.b_f.Enabled =
                        this.b_x.Visible = this.b_y.Visible = false;
                    this.b_1.Enabled = this.b_2.Enabled = this.b_3.Enabled = this.b_4.Enabled = this.b_5.Enabled = this.b_6.Enabled =
                        this.b_7.Enabled = this.b_8.Enabled = this.b_9.Enabled = true;
                }
            }
        }

        /// <summary>This property sets and reads the actual value displayed by this textbox</summary>
        public string ResultValue {
            get {
                return _resultvalue;
            }
            set {
                // Every assignment is passed through SetToBitLength with the parent's bit count
                // and then redraws the display, so each code path that stores a result goes
                // through the same clipping.
                _resultvalue = HelperFunctions.SetToBitLength(value, parent.SignificantBits);
                displayValue();
            }
        }
        /// <summary>
        /// Stays null until a value is loaded; displayValue draws nothing while it is null.
        /// </summary>
        private string _resultvalue = null;

        /// <summary>This property sets and reads the actual value used for calucations with the result value</summary>
        public string CalcValue {
            get {
                return _calcValue;
            }
            set {
                // Uses the same normalization and redraw as ResultValue, so the operand is always
                // held at the parent's bit count.
                _calcValue = HelperFunctions.SetToBitLength(value, parent.SignificantBits);
                displayValue();
            }
        }
        private string _calcValue = null;

        /// <summary>
        /// Per-bit mask bytes for the operand and the result: 0 is a plain bit, 1 an X and 2 a Y,
        /// as written by addCharToCurrentValue. The last entry belongs to the rightmost bit of the
        /// value.
        /// </summary>
        byte[] _calcMaskArray = null;
        byte[] _maskArray     = null;

        /// <summary>
        /// Backing field for state; always change it through the property so the mask buttons
        /// follow.
        /// </summary>
        private STATES _state = STATES.READY;
        private STATES state {
            get {
                return _state;
            }
            // The mask keys are disabled while an operator is pending, so X and Y can only be
            // typed into ResultValue and never into the operand.
            set {
                _state = value;
                switch (_state) {
                    case STATES.AND:
                    case STATES.OR:
                    case STATES.XOR:
                        b_x.Enabled = false;
                        b_y.Enabled = false;
                        break;
                    default:
                        b_x.Enabled = true;
                        b_y.Enabled = true;
                        break;
                }
            }
        }
        /// <summary>
        /// This Method initalizes the Form and the needed Objects.
        /// </summary>
        public NumericValueTextBoxPopup(NumericValueTextBox parent) {
            // initialize components
            this.InitializeComponent();

            // intialize class variables
            this.parent      = parent;

            // Any of these three events closes the form, so the popup disappears as soon as the
            // user works elsewhere. Because Close also disposes, each instance can be shown only
            // once.
            this.Deactivate += new EventHandler(this_deactivate);  // if editbox does not get nor the mouse button is clicked
            this.Leave      += new EventHandler(this_leave);       // if editbox does not get nor the mouse button is clicked
            this.LostFocus  += new EventHandler(this_lost_focus);  // if editbox does not get nor the mouse button is clicked

            // The drop-down reuses the shared DropDownItems array, and the DisplayCoding setter
            // depends on its indexes matching that array.
            this.ddb_Coding.MenuItems.AddRange(NumericValueEditPanel.DropDownItems);
            this.ddb_Coding.SelectedIndexChanged += new EventHandler(this.ddb_Coding_SelectedIndexChanged);

            // Initial mask taken from the parent. Show reloads it through storeResultValue, which
            // may replace it during decoding.
            this._maskArray = parent.MaskArray;
        }

        /// <summary>Releases all resources used.</summary>
        protected override void Dispose( bool disposing ) {
            // Only managed components are released when disposing is true; the base class handles
            // the rest.
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Designer-created controls. b_0 to b_9 and b_a to b_f are digit keys, and b_x and b_y
        /// insert mask placeholders. b_and, b_or, b_xor, b_neg and b_compl are operators, b_back,
        /// b_ce and b_CA clear input, and b_set and b_esc close with or without saving.
        /// </summary>
        private System.Windows.Forms.Button b_set;
        private System.Windows.Forms.Button b_8;
        private System.Windows.Forms.Button b_9;
        private System.Windows.Forms.Button b_4;
        private System.Windows.Forms.Button b_5;
        private System.Windows.Forms.Button b_6;
        private System.Windows.Forms.Button b_0;
        private System.Windows.Forms.Button b_a;
        private System.Windows.Forms.Button b_b;
        private System.Windows.Forms.Button b_c;
        private System.Windows.Forms.Button b_d;
        private System.Windows.Forms.Button b_e;
        private System.Windows.Forms.Button b_f;
        private System.Windows.Forms.Button b_CA;
        private System.Windows.Forms.Button b_ce;
        private System.Windows.Forms.Button b_back;
        private System.Windows.Forms.Button b_compl;
        private System.Windows.Forms.Button b_esc;
        private System.Windows.Forms.Button b_neg;
        private System.Windows.Forms.Button b_or;
        private System.Windows.Forms.Button b_and;
        private System.Windows.Forms.Label label_sign_bits;
        private System.Windows.Forms.Button b_2;
        private System.Windows.Forms.Button b_3;
        private System.Windows.Forms.Button b_7;
        /// <summary>
        /// Read-only three-line display; displayValue replaces its lines on every change of value,
        /// operand or state.
        /// </summary>
        private System.Windows.Forms.TextBox tb_stack;
        private System.Windows.Forms.Button b_xor;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Coding selector whose change handler switches the display between binary, decimal and
        /// hex.
        /// </summary>
        private DropDownPictureButton ddb_Coding;
        private System.Windows.Forms.Label label_Coding;
        private System.Windows.Forms.Button b_x;
        private System.Windows.Forms.Button b_y;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf
		/// nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NumericValueTextBoxPopup));
            this.panel1 = new System.Windows.Forms.Panel();
            this.b_y = new System.Windows.Forms.Button();
            this.b_x = new System.Windows.Forms.Button();
            this.label_Coding = new System.Windows.Forms.Label();
            this.ddb_Coding = new DropDownPictureButton();
            this.b_xor = new System.Windows.Forms.Button();
            this.tb_stack = new System.Windows.Forms.TextBox();
            this.label_sign_bits = new System.Windows.Forms.Label();
            this.b_back = new System.Windows.Forms.Button();
            this.b_ce = new System.Windows.Forms.Button();
            this.b_CA = new System.Windows.Forms.Button();
            this.b_compl = new System.Windows.Forms.Button();
            this.b_neg = new System.Windows.Forms.Button();
            this.b_or = new System.Windows.Forms.Button();
            this.b_and = new System.Windows.Forms.Button();
            this.b_2 = new System.Windows.Forms.Button();
            this.b_3 = new System.Windows.Forms.Button();
            this.b_7 = new System.Windows.Forms.Button();
            this.b_8 = new System.Windows.Forms.Button();
            this.b_9 = new System.Windows.Forms.Button();
            this.b_4 = new System.Windows.Forms.Button();
            this.b_5 = new System.Windows.Forms.Button();
            this.b_6 = new System.Windows.Forms.Button();
            this.b_0 = new System.Windows.Forms.Button();
            this.b_a = new System.Windows.Forms.Button();
            this.b_b = new System.Windows.Forms.Button();
            this.b_c = new System.Windows.Forms.Button();
            this.b_d = new System.Windows.Forms.Button();
            this.b_e = new System.Windows.Forms.Button();
            this.b_f = new System.Windows.Forms.Button();
            this.b_1 = new System.Windows.Forms.Button();
            this.b_esc = new System.Windows.Forms.Button();
            this.b_set = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.b_y);
            this.panel1.Controls.Add(this.b_x);
            this.panel1.Controls.Add(this.label_Coding);
            this.panel1.Controls.Add(this.ddb_Coding);
            this.panel1.Controls.Add(this.b_xor);
            this.panel1.Controls.Add(this.tb_stack);
            this.panel1.Controls.Add(this.label_sign_bits);
            this.panel1.Controls.Add(this.b_back);
            this.panel1.Controls.Add(this.b_ce);
            this.panel1.Controls.Add(this.b_CA);
            this.panel1.Controls.Add(this.b_compl);
            this.panel1.Controls.Add(this.b_neg);
            this.panel1.Controls.Add(this.b_or);
            this.panel1.Controls.Add(this.b_and);
            this.panel1.Controls.Add(this.b_2);
            this.panel1.Controls.Add(this.b_3);
            this.panel1.Controls.Add(this.b_7);
            this.panel1.Controls.Add(this.b_8);
            this.panel1.Controls.Add(this.b_9);
            this.panel1.Controls.Add(this.b_4);
            this.panel1.Controls.Add(this.b_5);
            this.panel1.Controls.Add(this.b_6);
            this.panel1.Controls.Add(this.b_0);
            this.panel1.Controls.Add(this.b_a);
            this.panel1.Controls.Add(this.b_b);
            this.panel1.Controls.Add(this.b_c);
            this.panel1.Controls.Add(this.b_d);
            this.panel1.Controls.Add(this.b_e);
            this.panel1.Controls.Add(this.b_f);
            this.panel1.Controls.Add(this.b_1);
            this.panel1.Controls.Add(this.b_esc);
            this.panel1.Controls.Add(this.b_set);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(314, 226);
            this.panel1.TabIndex = 0;
            // 
            // b_y
            // 
            this.b_y.ForeColor = System.Drawing.Color.Blue;
            this.b_y.Location = new System.Drawing.Point(120, 192);
            this.b_y.Name = "b_y";
            this.b_y.Size = new System.Drawing.Size(24, 23);
            this.b_y.TabIndex = 37;
            this.b_y.Text = "Y";
            this.b_y.Click += new System.EventHandler(this.b_y_Click);
            // 
            // b_x
            // 
            this.b_x.ForeColor = System.Drawing.Color.Blue;
            this.b_x.Location = new System.Drawing.Point(96, 192);
            this.b_x.Name = "b_x";
            this.b_x.Size = new System.Drawing.Size(24, 23);
            this.b_x.TabIndex = 36;
            this.b_x.Text = "X";
            this.b_x.Click += new System.EventHandler(this.b_x_Click);
            // 
            // label_Coding
            // 
            this.label_Coding.Location = new System.Drawing.Point(8, 88);
            this.label_Coding.Name = "label_Coding";
            this.label_Coding.Size = new System.Drawing.Size(88, 23);
            this.label_Coding.TabIndex = 35;
            this.label_Coding.Text = "Number Format:";
            this.label_Coding.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ddb_Coding
            // 
            this.ddb_Coding.ArrowDirection = PictureButton_ArrowDirection.Down;
            this.ddb_Coding.Font2 = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ddb_Coding.Image = null;
            this.ddb_Coding.ImageIndex = 0;
            this.ddb_Coding.Location = new System.Drawing.Point(96, 88);
            this.ddb_Coding.Name = "ddb_Coding";
            this.ddb_Coding.SelectedIndex = -1;
            this.ddb_Coding.ShowArrow = true;
            this.ddb_Coding.Size = new System.Drawing.Size(48, 23);
            this.ddb_Coding.TabIndex = 34;
            this.ddb_Coding.Text = "Hex";
            // 
            // b_xor
            // 
            this.b_xor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_xor.Location = new System.Drawing.Point(168, 152);
            this.b_xor.Name = "b_xor";
            this.b_xor.Size = new System.Drawing.Size(40, 23);
            this.b_xor.TabIndex = 31;
            this.b_xor.Text = "XOR";
            this.b_xor.Click += new System.EventHandler(this.b_xor_Click);
            // 
            // tb_stack
            // 
            this.tb_stack.Location = new System.Drawing.Point(8, 8);
            this.tb_stack.Multiline = true;
            this.tb_stack.Name = "tb_stack";
            this.tb_stack.ReadOnly = true;
            this.tb_stack.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.tb_stack.Size = new System.Drawing.Size(296, 56);
            this.tb_stack.TabIndex = 30;
            this.tb_stack.Text = "";
            this.tb_stack.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tb_stack.WordWrap = false;
            // 
            // label_sign_bits
            // 
            this.label_sign_bits.AutoSize = true;
            this.label_sign_bits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label_sign_bits.Location = new System.Drawing.Point(8, 70);
            this.label_sign_bits.Name = "label_sign_bits";
            this.label_sign_bits.Size = new System.Drawing.Size(79, 16);
            this.label_sign_bits.TabIndex = 29;
            this.label_sign_bits.Text = "Significant Bits:";
            // 
            // b_back
            // 
            this.b_back.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_back.Location = new System.Drawing.Point(168, 89);
            this.b_back.Name = "b_back";
            this.b_back.Size = new System.Drawing.Size(40, 23);
            this.b_back.TabIndex = 18;
            this.b_back.Text = "Back";
            this.toolTip1.SetToolTip(this.b_back, "Clear Last Digit");
            this.b_back.Click += new System.EventHandler(this.b_back_Click);
            // 
            // b_ce
            // 
            this.b_ce.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_ce.Location = new System.Drawing.Point(216, 89);
            this.b_ce.Name = "b_ce";
            this.b_ce.Size = new System.Drawing.Size(40, 23);
            this.b_ce.TabIndex = 16;
            this.b_ce.Text = "CE";
            this.toolTip1.SetToolTip(this.b_ce, "Reset Last Input");
            this.b_ce.Click += new System.EventHandler(this.b_ce_Click);
            // 
            // b_CA
            // 
            this.b_CA.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_CA.Location = new System.Drawing.Point(264, 89);
            this.b_CA.Name = "b_CA";
            this.b_CA.Size = new System.Drawing.Size(40, 23);
            this.b_CA.TabIndex = 17;
            this.b_CA.Text = "C";
            this.toolTip1.SetToolTip(this.b_CA, "Reset Value");
            this.b_CA.Click += new System.EventHandler(this.b_CA_Click);
            // 
            // b_compl
            // 
            this.b_compl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_compl.Location = new System.Drawing.Point(264, 152);
            this.b_compl.Name = "b_compl";
            this.b_compl.Size = new System.Drawing.Size(40, 23);
            this.b_compl.TabIndex = 22;
            this.b_compl.Text = "=";
            this.toolTip1.SetToolTip(this.b_compl, "Complete Calculation");
            this.b_compl.Click += new System.EventHandler(this.b_compl_Click);
            // 
            // b_neg
            // 
            this.b_neg.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_neg.Location = new System.Drawing.Point(216, 152);
            this.b_neg.Name = "b_neg";
            this.b_neg.Size = new System.Drawing.Size(40, 23);
            this.b_neg.TabIndex = 21;
            this.b_neg.Text = "NEG";
            this.b_neg.Click += new System.EventHandler(this.b_neg_Click);
            // 
            // b_or
            // 
            this.b_or.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_or.Location = new System.Drawing.Point(216, 128);
            this.b_or.Name = "b_or";
            this.b_or.Size = new System.Drawing.Size(40, 23);
            this.b_or.TabIndex = 20;
            this.b_or.Text = "OR";
            this.b_or.Click += new System.EventHandler(this.b_or_Click);
            // 
            // b_and
            // 
            this.b_and.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_and.Location = new System.Drawing.Point(168, 128);
            this.b_and.Name = "b_and";
            this.b_and.Size = new System.Drawing.Size(40, 23);
            this.b_and.TabIndex = 19;
            this.b_and.Text = "AND";
            this.b_and.Click += new System.EventHandler(this.b_and_Click);
            // 
            // b_2
            // 
            this.b_2.ForeColor = System.Drawing.Color.Blue;
            this.b_2.Location = new System.Drawing.Point(32, 168);
            this.b_2.Name = "b_2";
            this.b_2.Size = new System.Drawing.Size(24, 23);
            this.b_2.TabIndex = 2;
            this.b_2.Text = "2";
            this.b_2.Click += new System.EventHandler(this.b_2_Click);
            // 
            // b_3
            // 
            this.b_3.ForeColor = System.Drawing.Color.Blue;
            this.b_3.Location = new System.Drawing.Point(56, 168);
            this.b_3.Name = "b_3";
            this.b_3.Size = new System.Drawing.Size(24, 23);
            this.b_3.TabIndex = 3;
            this.b_3.Text = "3";
            this.b_3.Click += new System.EventHandler(this.b_3_Click);
            // 
            // b_7
            // 
            this.b_7.ForeColor = System.Drawing.Color.Blue;
            this.b_7.Location = new System.Drawing.Point(8, 120);
            this.b_7.Name = "b_7";
            this.b_7.Size = new System.Drawing.Size(24, 23);
            this.b_7.TabIndex = 7;
            this.b_7.Text = "7";
            this.b_7.Click += new System.EventHandler(this.b_7_Click);
            // 
            // b_8
            // 
            this.b_8.ForeColor = System.Drawing.Color.Blue;
            this.b_8.Location = new System.Drawing.Point(32, 120);
            this.b_8.Name = "b_8";
            this.b_8.Size = new System.Drawing.Size(24, 23);
            this.b_8.TabIndex = 8;
            this.b_8.Text = "8";
            this.b_8.Click += new System.EventHandler(this.b_8_Click);
            // 
            // b_9
            // 
            this.b_9.ForeColor = System.Drawing.Color.Blue;
            this.b_9.Location = new System.Drawing.Point(56, 120);
            this.b_9.Name = "b_9";
            this.b_9.Size = new System.Drawing.Size(24, 23);
            this.b_9.TabIndex = 9;
            this.b_9.Text = "9";
            this.b_9.Click += new System.EventHandler(this.b_9_Click);
            // 
            // b_4
            // 
            this.b_4.ForeColor = System.Drawing.Color.Blue;
            this.b_4.Location = new System.Drawing.Point(8, 144);
            this.b_4.Name = "b_4";
            this.b_4.Size = new System.Drawing.Size(24, 23);
            this.b_4.TabIndex = 4;
            this.b_4.Text = "4";
            this.b_4.Click += new System.EventHandler(this.b_4_Click);
            // 
            // b_5
            // 
            this.b_5.ForeColor = System.Drawing.Color.Blue;
            this.b_5.Location = new System.Drawing.Point(32, 144);
            this.b_5.Name = "b_5";
            this.b_5.Size = new System.Drawing.Size(24, 23);
            this.b_5.TabIndex = 5;
            this.b_5.Text = "5";
            this.b_5.Click += new System.EventHandler(this.b_5_Click);
            // 
            // b_6
            // 
            this.b_6.ForeColor = System.Drawing.Color.Blue;
            this.b_6.Location = new System.Drawing.Point(56, 144);
            this.b_6.Name = "b_6";
            this.b_6.Size = new System.Drawing.Size(24, 23);
            this.b_6.TabIndex = 6;
            this.b_6.Text = "6";
            this.b_6.Click += new System.EventHandler(this.b_6_Click);
            // 
            // b_0
            // 
            this.b_0.ForeColor = System.Drawing.Color.Blue;
            this.b_0.Location = new System.Drawing.Point(8, 192);
            this.b_0.Name = "b_0";
            this.b_0.Size = new System.Drawing.Size(24, 23);
            this.b_0.TabIndex = 0;
            this.b_0.Text = "0";
            this.b_0.Click += new System.EventHandler(this.b_0_Click);
            // 
            // b_a
            // 
            this.b_a.ForeColor = System.Drawing.Color.Blue;
            this.b_a.Location = new System.Drawing.Point(96, 120);
            this.b_a.Name = "b_a";
            this.b_a.Size = new System.Drawing.Size(24, 23);
            this.b_a.TabIndex = 10;
            this.b_a.Text = "A";
            this.b_a.Click += new System.EventHandler(this.b_a_Click);
            // 
            // b_b
            // 
            this.b_b.ForeColor = System.Drawing.Color.Blue;
            this.b_b.Location = new System.Drawing.Point(120, 120);
            this.b_b.Name = "b_b";
            this.b_b.Size = new System.Drawing.Size(24, 23);
            this.b_b.TabIndex = 11;
            this.b_b.Text = "B";
            this.b_b.Click += new System.EventHandler(this.b_b_Click);
            // 
            // b_c
            // 
            this.b_c.ForeColor = System.Drawing.Color.Blue;
            this.b_c.Location = new System.Drawing.Point(96, 144);
            this.b_c.Name = "b_c";
            this.b_c.Size = new System.Drawing.Size(24, 23);
            this.b_c.TabIndex = 12;
            this.b_c.Text = "C";
            this.b_c.Click += new System.EventHandler(this.b_c_Click);
            // 
            // b_d
            // 
            this.b_d.ForeColor = System.Drawing.Color.Blue;
            this.b_d.Location = new System.Drawing.Point(120, 144);
            this.b_d.Name = "b_d";
            this.b_d.Size = new System.Drawing.Size(24, 23);
            this.b_d.TabIndex = 13;
            this.b_d.Text = "D";
            this.b_d.Click += new System.EventHandler(this.b_d_Click);
            // 
            // b_e
            // 
            this.b_e.ForeColor = System.Drawing.Color.Blue;
            this.b_e.Location = new System.Drawing.Point(96, 168);
            this.b_e.Name = "b_e";
            this.b_e.Size = new System.Drawing.Size(24, 23);
            this.b_e.TabIndex = 14;
            this.b_e.Text = "E";
            this.b_e.Click += new System.EventHandler(this.b_e_Click);
            // 
            // b_f
            // 
            this.b_f.ForeColor = System.Drawing.Color.Blue;
            this.b_f.Location = new System.Drawing.Point(120, 168);
            this.b_f.Name = "b_f";
            this.b_f.Size = new System.Drawing.Size(24, 23);
            this.b_f.TabIndex = 15;
            this.b_f.Text = "F";
            this.b_f.Click += new System.EventHandler(this.b_f_Click);
            // 
            // b_1
            // 
            this.b_1.ForeColor = System.Drawing.Color.Blue;
            this.b_1.Location = new System.Drawing.Point(8, 168);
            this.b_1.Name = "b_1";
            this.b_1.Size = new System.Drawing.Size(24, 23);
            this.b_1.TabIndex = 1;
            this.b_1.Text = "1";
            this.b_1.Click += new System.EventHandler(this.b_1_Click);
            // 
            // b_esc
            // 
            this.b_esc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_esc.ImageIndex = 1;
            this.b_esc.Location = new System.Drawing.Point(216, 192);
            this.b_esc.Name = "b_esc";
            this.b_esc.Size = new System.Drawing.Size(88, 24);
            this.b_esc.TabIndex = 23;
            this.b_esc.Text = "Cancel";
            this.toolTip1.SetToolTip(this.b_esc, "Loose Changes and Close Window");
            this.b_esc.Click += new System.EventHandler(this.b_esc_Click);
            // 
            // b_set
            // 
            this.b_set.ImageIndex = 0;
            this.b_set.Location = new System.Drawing.Point(168, 192);
            this.b_set.Name = "b_set";
            this.b_set.Size = new System.Drawing.Size(40, 24);
            this.b_set.TabIndex = 24;
            this.b_set.Text = "OK";
            this.toolTip1.SetToolTip(this.b_set, "Apply Changes and Close Window");
            this.b_set.Click += new System.EventHandler(this.b_set_Click);
            // 
            // NumericValueTextBoxPopup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(314, 226);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NumericValueTextBoxPopup";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Input Assistant";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.this_key_pressed);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>This method shows the Form.</summary>
        /// <remarks>Additionally it gets/sets the display coding and the current value</remarks>
        public void Show() {
            // Cleared first so that a close triggered before OK does not write anything back.
            this.saveback = false;

            // The bit count is shown here; the same label is flashed bold when decimal input
            // overflows.
            this.label_sign_bits.Text = "Significant Bits: "+parent.SignificantBits;
            // Going through the setter selects the matching drop-down entry and enables the right
            // digit keys for the current coding.
            this.DisplayCoding = parent.DisplayCoding;
            // Decodes the parent's value. On success the state becomes INPUT, so the next digit
            // extends the loaded value instead of starting from zero.
            this.storeResultValue();

            // The form becomes visible only after the coding, the keys and the value are prepared.
            base.Show();

            // Focus starts on the OK button.
            this.b_set.Focus();
        }

        /// <summary>This method makes the Form close if it lost focus</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void this_lost_focus(object sender, EventArgs e) {
            // Losing focus ends the edit; the value is written back only if saveback is already
            // set.
            this.Close();
        }

        /// <summary>This method makes the Form close if it lost focus</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void this_deactivate(object sender, EventArgs e) {
            // Deactivation happens when another window becomes active; the popup is closed instead
            // of being left behind.
            this.Close();
        }

        /// <summary>This method makes the Form close if focus is lost</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void this_leave(object sender, EventArgs e) {
            // Leaving the form closes it in the same way as deactivation and loss of focus.
            this.Close();
        }
        /// <summary>
        /// Set only by b_set_Click. Close reads it to decide whether to copy the result into the
        /// parent.
        /// </summary>
        private bool saveback = false;

        /// <summary>This method setzt das Ergebnis in der Eingabebox</summary>
        private void storeBackValue() {
            // The mask is given to the parent before the binary text, and ValidateValue is called
            // only after both are set.
            this.parent.MaskArray = _maskArray;
            this.parent.BinText = ResultValue;
            this.parent.ValidateValue();
        }

        /// <summary>This method closes the form</summary>
        public new void Close() {
            // The base form is closed first and the result written back afterwards. The parent is
            // re-enabled and the form disposed on every close, with or without saving.
            base.Close();
            if (saveback) {
                this.storeBackValue();
            }
            // Clearing the flag keeps a repeated Close from writing back a second time.
            saveback = false;
            // Hands input back to the text box that owns the popup.
            parent.Enabled = true;
            Dispose();
        }

        /// <summary>This method updates the calc value, result value and masking informations</summary>
        /// <param name="c"></param>
        private void addCharToCurrentValue(char c) {
            // ermittle der gerade abzuändernde wert
            string currentValue = null;
            // Chooses the value and mask to edit. READY starts from "0" with an empty mask and
            // moves to INPUT, INPUT edits ResultValue, and the operator states edit CalcValue. The
            // arrays are referenced, not copied, so the in-place shifts below change _maskArray or
            // _calcMaskArray directly.
            byte[] currentMaskArray = null;
            switch (state) {
                case STATES.READY:
                    currentValue = "0";
                    currentMaskArray = new byte[parent.SignificantBits];
                    state = STATES.INPUT;
                    break;
                case STATES.INPUT:
                    currentValue = ResultValue;
                    currentMaskArray = this._maskArray;
                    break;
                case STATES.AND:
                case STATES.OR:
                case STATES.XOR:
                    currentValue = CalcValue;
                    currentMaskArray = this._calcMaskArray;
                    break;
            }
            // aktualisiere tmpResult
            string tmp = currentValue;
            // Each coding turns the binary value into its own digit string, edits the last digit
            // and converts back, so input always enters and leaves at the least significant end.
            switch (DisplayCoding) {
                case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
                    switch (c) {
                        // Backspace drops the last bit and shifts the mask one place to the right,
                        // clearing the leftmost entry; for example [0,1,1] becomes [0,0,1].
                        case (char)8:
                            if (currentValue.Length > 1) {
                                currentValue = currentValue.Substring(0, currentValue.Length-1);
                                if (parent.SupportsMaskChars) {
                                    Array.Copy(currentMaskArray, 0, currentMaskArray, 1, currentMaskArray.Length-1);
                                    currentMaskArray[0] = 0;
                                }
                            }else{
                                currentValue = "0";
                                if (parent.SupportsMaskChars) {
                                    currentMaskArray = new byte[parent.SignificantBits];
                                }
                            }
                            break;
                        // X appends a zero bit and shifts the mask left, marking the new rightmost
                        // entry 1; with 4 bits, [0,0,0,0] becomes [0,0,0,1].
                        case 'X':
                            currentValue += "0";
                            if (parent.SupportsMaskChars) {
                                Array.Copy(currentMaskArray, 1, currentMaskArray, 0, currentMaskArray.Length-1);
                                currentMaskArray[currentMaskArray.Length-1] = 1;
                            }
                            break;
                        // Y works like X but marks the new bit with 2.
                        case 'Y':
                            currentValue += "0";
                            if (parent.SupportsMaskChars) {
                                Array.Copy(currentMaskArray, 1, currentMaskArray, 0, currentMaskArray.Length-1);
                                currentMaskArray[currentMaskArray.Length-1] = 2;
                            }
                            break;
                        // Any other character is appended as a literal bit, and its mask entry is
                        // plain.
                        default:
                            currentValue += c;
                            if (parent.SupportsMaskChars) {
                                Array.Copy(currentMaskArray, 1, currentMaskArray, 0, currentMaskArray.Length-1);
                                currentMaskArray[currentMaskArray.Length-1] = 0;
                            }
                            break;
                    }

                    break;
                // Decimal digits do not map onto fixed bit groups, so the edit is done on the
                // decimal string and the value is converted back to binary afterwards.
                case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
                    currentValue = HelperFunctions.BinStringToDecString(currentValue);
                    // Decimal backspace shortens the number by one decimal digit. The mask is
                    // cleared only when the value falls back to "0".
                    if (c == (char)8) {
                        if (currentValue.Length > 1) {
                            currentValue = currentValue.Substring(0, currentValue.Length-1);
                        } else {
                            currentValue = "0";
                            if (parent.SupportsMaskChars) {
                                currentMaskArray = new byte[parent.SignificantBits];
                            }
                        }
                    } else {
                        // A masked value has no decimal form to extend. If any mask entry is set,
                        // the typed digit replaces the whole value; in every case the mask is then
                        // cleared.
                        if (parent.SupportsMaskChars) {
                            bool tmpMaskMorethanZero = false;
                            if (currentMaskArray != null) {
                                foreach (byte d in currentMaskArray) {
                                    // Masking with 3 detects either marker value, 1 or 2.
                                    tmpMaskMorethanZero |= (d&3) != 0 ;
                                }
                            }
                            if (tmpMaskMorethanZero) {
                                currentValue = new string(c,1);
                            } else {
                                currentValue = currentValue + c;
                            }
                            currentMaskArray = new byte[parent.SignificantBits];
                        }else{
                            currentValue = currentValue + c;
                        }
                    }
                    currentValue = HelperFunctions.DecStringToBinaryString(currentValue);
                    break;
                // One hex digit covers four bits, so mask shifts move four entries at a time, and
                // masks of four entries or fewer are simply filled with the new marker.
                case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
                    currentValue = HelperFunctions.BinStringToHexString(currentValue);
                    switch (c) {
                        // Hex backspace shifts the mask right by four and zeroes the first four
                        // entries; with 8 bits, [0,0,0,0,1,1,1,1] becomes all zeros.
                        case (char)8:
                            if (currentValue.Length > 1) {
                                currentValue = currentValue.Substring(0, currentValue.Length-1);
                                if (parent.SupportsMaskChars) {
                                    if (currentMaskArray.Length > 4) {
                                        Array.Copy(currentMaskArray, 0, currentMaskArray, 4, currentMaskArray.Length-4);
                                        currentMaskArray[0] = 0;
                                        currentMaskArray[1] = 0;
                                        currentMaskArray[2] = 0;
                                        currentMaskArray[3] = 0;
                                    }else{
                                        for (int i = 0; i < currentMaskArray.Length; i++) {
                                            currentMaskArray[i] = 0;
                                        }
                                    }
                                }
                            }else{
                                currentValue = "0";
                                if (parent.SupportsMaskChars) {
                                    currentMaskArray = new byte[parent.SignificantBits];
                                }
                            }
                            break;
                        // X appends a hex 0 and marks its four bits with 1; an 8-bit empty mask
                        // becomes [0,0,0,0,1,1,1,1].
                        case 'X':
                            currentValue += "0";
                            if (parent.SupportsMaskChars) {
                                if (currentMaskArray.Length > 4) {
                                    Array.Copy(currentMaskArray, 4, currentMaskArray, 0, currentMaskArray.Length-4);
                                    currentMaskArray[currentMaskArray.Length-1] = 1;
                                    currentMaskArray[currentMaskArray.Length-2] = 1;
                                    currentMaskArray[currentMaskArray.Length-3] = 1;
                                    currentMaskArray[currentMaskArray.Length-4] = 1;
                                } else {
                                    for (int i = 0; i < currentMaskArray.Length; i++) {
                                        currentMaskArray[i] = 1;
                                    }
                                }
                            }
                            break;
                        // Y appends a hex 0 and marks its four bits with 2.
                        case 'Y':
                            currentValue += "0";
                            if (parent.SupportsMaskChars) {
                                if (currentMaskArray.Length > 4) {
                                    Array.Copy(currentMaskArray, 4, currentMaskArray, 0, currentMaskArray.Length-4);
                                    currentMaskArray[currentMaskArray.Length-1] = 2;
                                    currentMaskArray[currentMaskArray.Length-2] = 2;
                                    currentMaskArray[currentMaskArray.Length-3] = 2;
                                    currentMaskArray[currentMaskArray.Length-4] = 2;
                                } else {
                                    for (int i = 0; i < currentMaskArray.Length; i++) {
                                        currentMaskArray[i] = 2;
                                    }
                                }
                            }
                            break;
                        // A literal hex digit shifts the mask left by four and clears the entries
                        // for the new nibble.
                        default:
                            currentValue += c;
                            if (parent.SupportsMaskChars) {
                                if (currentMaskArray.Length > 4) {
                                    Array.Copy(currentMaskArray, 4, currentMaskArray, 0, currentMaskArray.Length-4);
                                    currentMaskArray[currentMaskArray.Length-1] = 0;
                                    currentMaskArray[currentMaskArray.Length-2] = 0;
                                    currentMaskArray[currentMaskArray.Length-3] = 0;
                                    currentMaskArray[currentMaskArray.Length-4] = 0;
                                } else {
                                    for (int i = 0; i < currentMaskArray.Length; i++) {
                                        currentMaskArray[i] = 0;
                                    }
                                }
                            }
                            break;
                    }
                    // The edited hex string is turned back into bits before it is stored.
                    currentValue = HelperFunctions.HexStringToBinaryString(currentValue);
                    break;
            }
            // Only decimal input is checked for overflow here, because one decimal digit can add
            // several bits. Each pass drops the leading decimal digit, clears the mask and gives
            // feedback. With 8 bits, typing 6 after 25 gives 256, which needs 9 bits, so it
            // becomes 56.
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                try {
                    while (currentValue.Length > parent.SignificantBits) {
                        try {
                            currentValue = HelperFunctions.DecStringToBinaryString(
                                HelperFunctions.BinStringToDecString(currentValue).Substring(1));    
                        } catch (Exception) {
                            // If the shortened value cannot be converted, the value from before
                            // this keystroke is restored, which stops the loop when that value
                            // fits.
                            currentValue = tmp;
                        }
                        if (parent.SupportsMaskChars) {
                            currentMaskArray = new byte[parent.SignificantBits];
                        }
                        // Feedback: the bit-count label turns bold and is repainted at once, a
                        // sound plays, and the thread pauses for half a second.
                        Font o = this.label_sign_bits.Font;
                        this.label_sign_bits.Font  = new Font(o.FontFamily, o.Size, FontStyle.Bold);
                        this.label_sign_bits.Invalidate(false);
                        this.label_sign_bits.Update();
                        Sound.PlayExclamation();
                        System.Threading.Thread.Sleep(500);
                        // The original font is restored and the temporary bold font disposed, so
                        // each pass does not leave a font object behind.
                        Font bold = this.label_sign_bits.Font;
                        this.label_sign_bits.Font = o;
                        bold.Dispose();
                    }
                }catch(Exception){;}
            }
            
            // Stores the edit in the field chosen at the top. READY cannot reach this point
            // because that case switched to INPUT. The mask is assigned before the value because
            // the value setter redraws the display, which reads the mask.
            switch (state) {
                case STATES.INPUT:
                    if (parent.SupportsMaskChars) {
                        this._maskArray = currentMaskArray;
                    }
                    ResultValue = currentValue;                
                    break;
                case STATES.AND:
                case STATES.OR:
                case STATES.XOR:
                    if (parent.SupportsMaskChars) {
                        this._calcMaskArray = currentMaskArray;
                    }
                    CalcValue = currentValue;
                    break;
            }
        }

        /// <summary>this is the messagehandler for key presses</summary>
        /// <param name="sender">X</param>
        /// <param name="e">X</param>
        private void this_key_pressed(object sender, KeyPressEventArgs e) {
            // Keys are routed to the same handlers as the buttons, with null sender and arguments.
            // Those handlers check the coding themselves, since a key press bypasses a button's
            // Enabled flag. Letters match both cases; Y has no key.
            switch (e.KeyChar) {
                case '0':
                    this.b_0_Click(null,null);
                    break;
                case '1':
                    this.b_1_Click(null,null);
                    break;
                case '2':
                    this.b_2_Click(null,null);
                    break;
                case '3':
                    this.b_3_Click(null,null);
                    break;
                case '4':
                    this.b_4_Click(null,null);
                    break;
                case '5':
                    this.b_5_Click(null,null);
                    break;
                case '6':
                    this.b_6_Click(null,null);
                    break;
                case '7':
                    this.b_7_Click(null,null);
                    break;
                case '8':
                    this.b_8_Click(null,null);
                    break;
                case '9':
                    this.b_9_Click(null,null);
                    break;
                case 'A':
                    this.b_a_Click(null,null);
                    break;
                case 'a':
                    this.b_a_Click(null,null);
                    break;
                case 'B':
                    this.b_b_Click(null,null);
                    break;
                case 'b':
                    this.b_b_Click(null,null);
                    break;
                case 'C':
                    this.b_c_Click(null,null);
                    break;
                case 'c':
                    this.b_c_Click(null,null);
                    break;
                case 'D':
                    this.b_d_Click(null,null);
                    break;
                case 'd':
                    this.b_d_Click(null,null);
                    break;
                case 'E':
                    this.b_e_Click(null,null);
                    break;
                case 'e':
                    this.b_e_Click(null,null);
                    break;
                case 'F':
                    this.b_f_Click(null,null);
                    break;
                case 'f':
                    this.b_f_Click(null,null);
                    break;
                case 'X':
                case 'x':
                    this.b_x_Click(null, null);
                    break;
                // Enter in READY accepts and closes. In any other state it only completes the
                // pending step, so a second Enter is needed to close.
                case (char)13:
                    if (state== STATES.READY) {
                        this.b_set_Click(null,null);
                    }else{
                        this.b_compl_Click(null,null);
                    }
                    break;
                // Escape discards the edit and closes.
                case (char)27:
                    this.b_esc_Click(null,null);
                    break;
                // Backspace is routed to b_back_Click.
                case (char)8:
                    this.b_back_Click(null,null);
                    break;
                default:
                    // Other keys are logged to the console with their character code and otherwise
                    // ignored.
                    Console.Out.WriteLine("pressed: "+ (byte)e.KeyChar);
                    break;
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_set_Click(object sender, EventArgs e) {
            // A pending operator is applied before saveback is set, so OK stores the finished
            // result.
            completeCalculation();
            saveback = true;
            this.Close();
        }

        /// <summary>This method displays the current values</summary>
        private void displayValue() {
            // Nothing is drawn before the first value has been loaded.
            if (ResultValue == null)
                return;

            string[] s = new string[3];
            // Without a pending operator only the result is shown, on the third line. With one,
            // the result is on the first line, the operator name on the second and the operand on
            // the third.
            if (state== STATES.READY || state == STATES.INPUT) {
                s[0] = "";
                s[1] = "";
                s[2] = NumericValueTextBox.GetDisplayString(ResultValue, _maskArray, parent.SupportsMaskChars, parent.DisplayCoding, parent.SignificantBits);
            } else {
                s[0] = NumericValueTextBox.GetDisplayString(ResultValue, _maskArray, parent.SupportsMaskChars, parent.DisplayCoding, parent.SignificantBits);
                s[2] = NumericValueTextBox.GetDisplayString(CalcValue, this._calcMaskArray, parent.SupportsMaskChars, parent.DisplayCoding, parent.SignificantBits);
                switch (state) {
                    case STATES.AND: s[1] = "AND"; break;
                    case STATES.OR:  s[1] = "OR"; break;
                    case STATES.XOR: s[1] = "XOR"; break;
                }
            }
            // Replacing all lines redraws the whole stack in the current coding.
            this.tb_stack.Lines = s;
        }

        /// <summary>This method tries to decode the current Value within the display coding</summary>
        private void storeResultValue() {
            //get copy of binary value
            string result = string.Copy(parent.BinaryValue);
            // Starts from the parent's binary value and mask. DecodeNumericValue then reads the
            // parent's text value in the current coding and may replace both through the ref
            // parameters.
            _maskArray = parent.MaskArray;

            if (NumericValueTextBox.DecodeNumericValue(parent.Value, parent.SupportsMaskChars, parent.DisplayCoding, parent.SignificantBits, parent.EditableMaskArray, ref result, ref _maskArray)) {
                // If decoding fails, ResultValue and the state are left as they were.
                ResultValue = result;
                this.state = STATES.INPUT;
                // Starts the operand at zero with an empty mask, ready for a later operator.
                resetCalcValue();
            }
        }
        /// <summary>This method makes the calculator change back to READY modus</summary>
        private void completeCalculation() {
            // State is set to READY before ResultValue is assigned, so the redraw triggered by the
            // setter shows only the result line. Only the binary strings are combined; neither
            // mask array is changed here.
            switch (state) {
                case STATES.READY:
                    break;
                case STATES.INPUT:
                    state = STATES.READY;
                    break;
                case STATES.AND:
                    state = STATES.READY;
                    ResultValue = HelperFunctions.BinStringAnd(ResultValue, CalcValue);
                    break;
                case STATES.OR:
                    state = STATES.READY;
                    ResultValue = HelperFunctions.BinStringOr(ResultValue, CalcValue);
                    break;
                case STATES.XOR:
                    state = STATES.READY;
                    ResultValue = HelperFunctions.BinStringXOr(ResultValue, CalcValue);
                    break;
            }
        }

        /// <summary>This method resets the CalcValue to zero with no mask.</summary>
        private void resetCalcValue() {
            // The mask is replaced before the value because the CalcValue setter redraws using it.
            _calcMaskArray = new byte[parent.SignificantBits];
            CalcValue = "0";
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_and_Click(object sender, EventArgs e) {
            // Any pending operator is applied first, so a chain such as A AND B OR C is evaluated
            // left to right; then the operand starts from zero.
            completeCalculation();
            state = STATES.AND;
            resetCalcValue();
        }

        /// <summary>this method calculates the nagetive value of the current value with the bits and masking</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_neg_Click(object sender, EventArgs e) {
            // Applies any pending operator first, so NEG acts on the finished result.
            completeCalculation();

            string tempValue = ResultValue;

            // make sizes match after negation because of rounding
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                // The binary value is converted to the displayed coding and back before negation,
                // so the bits that are negated are those that coding represents.
                tempValue = HelperFunctions.HexStringToBinaryString(HelperFunctions.BinStringToHexString(tempValue));
            } else if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                tempValue = HelperFunctions.SetToBitLength(HelperFunctions.DecStringToBinaryString(HelperFunctions.BinStringToDecString(tempValue)), parent.SignificantBits);
            }

            // set negated result
            ResultValue = HelperFunctions.BinStringNeg(tempValue);
        }

        /// <summary>this method resets the value to zero</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_CA_Click(object sender, EventArgs e) {
            // ResultValue goes to zero and the masks and the operand are cleared. READY makes the
            // next digit start a new value.
            this.state = STATES.READY;
            this.CalcValue = "0";
            this._maskArray = new byte[parent.SignificantBits];
            // resetCalcValue replaces the operand mask and sets CalcValue to zero once more.
            // ResultValue is assigned last so its redraw already sees the cleared masks.
            this.resetCalcValue();
            this.ResultValue = "0";
        }

        /// <summary>This method resets the current value</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_ce_Click(object sender, EventArgs e) {
            // Clears only the operand and its mask; the result and the state stay, so after an
            // operator the second value can be typed again.
            resetCalcValue();
        }

        /// <summary>this method closes the current calculation and loads the result above to the result field</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_compl_Click(object sender, EventArgs e) {
            // = acts as OK when nothing is pending; otherwise it applies the pending step and
            // leaves the form open.
            if (state== STATES.READY) {
                b_set_Click(null, null);
            }else{
                completeCalculation();
            }            
        }

        /// <summary>this method removes the last value</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_back_Click(object sender, EventArgs e) {
            // Backspace is the character code that addCharToCurrentValue handles as a digit
            // deletion.
            addCharToCurrentValue((char)8);            
        }

        /// <summary>this method closes this Form.</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_esc_Click(object sender, EventArgs e) {
            // The flag is cleared explicitly so Close discards the edit.
            saveback = false;
            this.Close();
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_2_Click(object sender, EventArgs e) {
            // Digits 2 to 9 are accepted only in hex and decimal; this check also covers key
            // presses that bypass the disabled buttons.
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('2');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_1_Click(object sender, EventArgs e) {
            // 1 is a valid digit in every coding, so no check is needed.
            addCharToCurrentValue('1');
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_3_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('3');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_4_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('4');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_5_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('5');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_6_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('6');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_7_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('7');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_8_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('8');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_9_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX || DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC) {
                addCharToCurrentValue('9');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_0_Click(object sender, EventArgs e) {
            // 0 is valid in every coding, like 1.
            addCharToCurrentValue('0');
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_a_Click(object sender, EventArgs e) {
            // A to F are accepted only in hex, for keyboard and button input alike.
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('A');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_b_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('B');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_c_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('C');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_d_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('D');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_e_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('E');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_f_Click(object sender, EventArgs e) {
            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.HEX) {
                addCharToCurrentValue('F');
            }
        }

        /// <summary>X message handler for masking chars</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_x_Click(object sender, EventArgs e) {
            // Requires the button to be enabled and visible. As a result the X key does nothing in
            // decimal, while an operator is pending, or when the parent lacks mask support.
            if (parent.SupportsMaskChars && this.b_x.Enabled && this.b_x.Visible) {
                addCharToCurrentValue('X');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_y_Click(object sender, EventArgs e) {
            // In each of the three codings the DisplayCoding setter hides b_y, so this check stops
            // Y input once a coding has been set.
            if (parent.SupportsMaskChars && this.b_y.Enabled && this.b_y.Visible) {
                addCharToCurrentValue('Y');
            }
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_or_Click(object sender, EventArgs e) {
            // Like b_and, this applies the pending step first. Here only the operand value is set
            // to zero; _calcMaskArray keeps its previous contents.
            completeCalculation();
            state = STATES.OR;
            CalcValue = "0";
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void b_xor_Click(object sender, EventArgs e) {
            // Applies the pending step, then starts an XOR operand at zero, in the same way as
            // b_or.
            completeCalculation();
            state = STATES.XOR;
            CalcValue = "0";
        }

        /// <summary>X</summary>
        /// <param name="sender">X</param> 
        /// <param name="e">X</param> 
        private void ddb_Coding_SelectedIndexChanged(object sender, EventArgs e) {
            // The selected item is checked to be a DropDownItem before its Coding is applied, and
            // the display is redrawn in either case. The stored bits are not converted; only their
            // display and the active keys change.
            if (ddb_Coding.MenuItems[ddb_Coding.SelectedIndex] != null
                && ddb_Coding.MenuItems[ddb_Coding.SelectedIndex] is NumericValueEditPanel.DropDownItem) {
                NumericValueEditPanel.DropDownItem item = (NumericValueEditPanel.DropDownItem)ddb_Coding.MenuItems[ddb_Coding.SelectedIndex];
                DisplayCoding = item.Coding;
            }
            displayValue();
        }
        #endregion
    }
}
