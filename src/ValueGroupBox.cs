using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.BRARENIA.SPT.Tools;

namespace Agilent.BRARENIA.SPT.Widgets {
    /// <summary>
    /// Summary description for ValueGroupBox.
    /// </summary>
    public class ValueGroupBox : TallalorGroupBox {
        // define message strings for the two default masks
        public static string DEF_MASK_TEXT = "force access like in specification";
        /// <summary>
        /// These texts are the captions of the two context menu entries built in the constructor.
        /// </summary>
        public static string RW_MASK_TEXT = "force r/w access to field";


        // the two default masks
        private string _binmask = "0";
        /// <summary>
        /// Filled to SignificantBits zeros and ones by initMasks; updateMask compares the current
        /// mask to them to pick the colour and menu check marks.
        /// </summary>
        private string UnsetMask = "0";
        private string SetMask = "1";


        // set background colors to see which mask seting is active
        private Color backcolorrwmask = Color.LightBlue;
        private Color backcolormixedmask = Color.Yellow;


        // container needed for components
        private System.ComponentModel.Container components = null;

        // the control editing the value
        private NumericValueEditPanel ncb_value;
        

        // menu items of the two default masks
        private MenuItem mi_rws = null;
        private MenuItem mi_defaults = null;



        /// <summary>
        /// constructor of the ValueGroupBox
        /// </summary>
        public ValueGroupBox() {
            InitializeComponent();
            // Value changes of the inner panel are forwarded with this control as sender.
            ncb_value.ValueChanged += new EventHandler(this.ncb_valueChanged);

            // build contextmenu for strate forcing of masks
            ContextMenu cm = new ContextMenu();
            this.mi_defaults = new MenuItem(ValueGroupBox.DEF_MASK_TEXT);
            this.mi_defaults.Click += new EventHandler(this.mi_default_click);
            this.mi_rws = new MenuItem(ValueGroupBox.RW_MASK_TEXT);
            this.mi_rws.Click += new EventHandler(this.mi_rw_click);


            cm.MenuItems.Add(this.mi_rws);
            cm.MenuItems.Add(this.mi_defaults);
            // The same menu is shown on the inner editor and on the box around it.
            ncb_value.ContextMenu = cm;
            this.ContextMenu = cm;

            // init masking
            this.initMasks();
        } // METHOD: constructor

        

        /// <summary>
        /// dispose override
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                } // if
            } // if
            base.Dispose( disposing );
        } // METHOD: Dispose



        /// <summary>
        /// class member used for the design view
        /// or used to initialize all components
        /// </summary>
        private void InitializeComponent() {
            this.ncb_value = new Agilent.BRARENIA.SPT.Widgets.NumericValueEditPanel();
            this.SuspendLayout();
            // 
            // ncb_value
            // 
            this.ncb_value.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
            this.ncb_value.Dock = System.Windows.Forms.DockStyle.Top;
            this.ncb_value.Name = "ncb_value";
            this.ncb_value.Size = new System.Drawing.Size(168, 21);
            this.ncb_value.TabIndex = 0;
            this.ncb_value.Value = "00000000000000000000000000000000";
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.ncb_value});
            this.Name = "ValueGroupBox";
            this.Size = new System.Drawing.Size(184, 40);
            this.ResumeLayout(false);

        } // METHOD: InitializeComponent

#region public properties

       /// <summary>
       /// occures when stored numeric value has changed
       /// </summary>
        [CategoryAttribute("Property Changed"),
        DescriptionAttribute("occures when stored numeric value has changed")]
        public event EventHandler ValueChanged;


       /// <summary>
       /// occures when stored mask has changed
       /// </summary>
        [CategoryAttribute("Property Changed"),
        DescriptionAttribute("occures when stored mask value has changed")]
        public event EventHandler MaskChanged;
        
       
       /// <summary>
       /// gets or sets the value contained in the control
       /// </summary>
        [CategoryAttribute("Appearance"),
        DescriptionAttribute("Value contained in the control")]
        public string Value {
            set { this.ncb_value.Value = value; }
            get { return this.ncb_value.Value; }
        } // PROPERTY: Value


        /// <summary>
        /// gets or sets the value contained in the control
        /// </summary>
        ///
        /// <remarks>
        /// using the long/ulong is necessary because of 
        /// special dataconvertion in powerbuilder-scripting
        /// do not remove it!.. :-]
        /// </remarks>
        public uint UInt32Value {
            get {return this.ncb_value.UInt32Value; }
            set {
                this.ncb_value.UInt32Value = value;
            }
        }
        public ulong ULong64Value {
            get { return this.ncb_value.ULong64Value; }
            set {
                this.ncb_value.ULong64Value = value;
            }
        }


        [CategoryAttribute("Appearance")]
        public int SignificantBits {
            set {
                this.ncb_value.SignificantBits = value;
                initMasks();
            }
            get { return this.ncb_value.SignificantBits; }
        } // PROPERTY: SignificantBits


        
        [CategoryAttribute("Appearance")]
        public NUMERIC_VALUE_TEXTBOX_CODING DisplayCoding {
            set { this.ncb_value.DisplayCoding = value; }
            get { return this.ncb_value.DisplayCoding; }
        } // PROPERTY: DisplayCoding

       
       /// <summary>
       /// gets or sets the binary mask
       /// </summary>
        [CategoryAttribute("Appearance"),
        DescriptionAttribute("Mask contained in the control")]
        public string Mask {
            get { return this.BinMask; }
            set { this.BinMask = value; }
        } // PROPERTY: Mask
        
        
        // see 'Value' Property explanation
        public uint UInt32Mask
        {
            // The mask is kept as a binary string, so the numeric forms are parsed from it base 2
            // on each read.
            get {return Convert.ToUInt32(this.BinMask, 2); }
            set {
                this.BinMask = NumericValueEditPanel.UINT32ToBin(value);
            }
        }
        public ulong ULong64Mask
        {
            get {return Convert.ToUInt64(this.BinMask, 2); }
            set {
                this.BinMask = NumericValueEditPanel.ULONG64ToBin(value);
            }
        }



        /// <summary>
        /// private class member to support
        /// processing of the mask
        /// </summary>
        private string BinMask {
            set {
                // proof correct bin-string
                string tmp = null;
                try {
                    // Any failure of the check, including an exception from it, is reported as a
                    // FormatException with the offending value.
                    if (HelperFunctions.ValueIsBin(value)) {
                        tmp = value;
                    } else {
                        throw new Exception();
                    }
                } catch (Exception) {
                    throw new FormatException("BinMask value is not a binary string: \"" + value + "\"");
                }

                // proof correct width
                tmp = HelperFunctions.SetToBitLength(tmp, this.SignificantBits);

                // MaskChanged and the display update only happen when the fitted string differs
                // from the stored one.
                if (this._binmask.CompareTo(tmp) != 0) {
                    //binary string has changed..
                    this._binmask = tmp;
                    this.updateMask();
                    if (this.MaskChanged != null) {
                        this.MaskChanged(this, new System.EventArgs());
                    }
                } // if
            } // SET: BinMask
            get { return this._binmask; }
        } // PROPERTY: BinMask

        [CategoryAttribute("Appearance")]
        public Color BackColorRWMask {
            set {
                // The new colour is only applied at the next mask change.
                this.backcolorrwmask = value;
            } // SET: BackColorRWMask
            get { return this.backcolorrwmask; }
        } // PROPERTY: BackColorRWMask



        [CategoryAttribute("Appearance")]
        public Color BackColorMixedMask {
            set {
                this.backcolormixedmask = value;
            } // SET: BackColorMixedMask
            get { return this.backcolormixedmask; }
        } // PROPERTY: BackColorMixedMask



        [DefaultValueAttribute(0),
         CategoryAttribute("Behavior")]
        public new int TabIndex {
            get {
                return this.ncb_value.TabIndex;
            }
            set {
                // The group box and the inner editor get the same tab index; the getter reads the
                // editor's.
                base.TabIndex = value;
                this.ncb_value.TabIndex = value;
            }
        }
#endregion



        /// <summary>
        /// private method to initialize masks
        /// </summary>
        private void initMasks() {
            this.UnsetMask = "";
            this.SetMask = "";
            // For 4 significant bits the masks become "0000" and "1111".
            for (int n = 0; n < this.SignificantBits; n++) {
                this.UnsetMask += "0";
                this.SetMask += "1";
            } // for n
            // Resets the mask to the unset form, so changing SignificantBits drops any mask set
            // before.
            this.BinMask = "0";
        } // METHOD: initMasks



        /// <summary>
        /// private method of class to display 
        /// the settings of the stored masking on
        /// the displaying object
        /// </summary>
        private void updateMask() {
            // All bits set shows the r/w colour, all clear shows the window colour, anything else
            // the mixed colour with neither menu entry checked.
            if (this.BinMask.CompareTo(this.SetMask) == 0) {
                // all items are forced to r/w
                this.ncb_value.BackColor = this.BackColorRWMask;
                this.mi_rws.Checked=true;
                this.mi_defaults.Checked=false;
                return;
            }
            if (this.BinMask.CompareTo(this.UnsetMask) == 0) {
                this.ncb_value.BackColor = SystemColors.Window;
                this.mi_rws.Checked=false;
                this.mi_defaults.Checked=true;
                return;
            }
            // default masks are disabled == mixed-mode
            this.ncb_value.BackColor = this.BackColorMixedMask;    
            this.mi_rws.Checked=false;
            this.mi_defaults.Checked=false;
        } // METHOD: updateMask


#region events from context menu

        private void mi_default_click(object sender, System.EventArgs e) {
            this.BinMask = this.UnsetMask;
        } // METHOD: mi_default_click



        private void mi_rw_click(object sender, System.EventArgs e) {
            this.BinMask = this.SetMask;
        } // METHOD: mi_rw_click
#endregion




        /// <summary>
        /// forwards a changed value of the edit panel to the own listeners
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ncb_valueChanged(object sender, System.EventArgs e) {
            if (this.ValueChanged != null) {
                this.ValueChanged(this, e);
            } // if
        } // METHOD: ncb_valueChanged



        /// <summary>
        /// do something at resizing
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">usualy not used (empty/dummy)</param>
        private void ValueGroupBox_Resize(object sender, System.EventArgs e)
        {
            //set size of object(s)
            this.ncb_value.Location = new System.Drawing.Point(8, 14);
            // Leaves an 8 pixel margin on each side of the editor.
            this.ncb_value.Width = this.Width - 16;
        } // METHOD: ValueGroupBox_Resize

    } // CLASS: ValuegroupBox
} // NAMESPACE: Agilent.BRARENIA.SPT.Widgets
