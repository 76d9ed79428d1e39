using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

using Agilent.BRARENIA.SPT.Tools;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Agilent.BRARENIA.SPT.Widgets {

#region public delegates and enums

    // public delegate that is used by an SubItemEvent
    public delegate void SubItemEventHandler(object sender, 
        SubItemEventArgs e);

    // public delegate that is used when editing a sub item has ended
    public delegate void SubItemEndEditingEventHandler(object sender, 
        SubItemEndEditingEventArgs e);

    // event data of a SubItemEvent
    public class SubItemEventArgs : EventArgs {
    } // CLASS: SubItemEventArgs

    // event data of the end of editing a sub item
    public class SubItemEndEditingEventArgs : EventArgs {
    } // CLASS: SubItemEndEditingEventArgs


    // public enum of RADIOBAR- CheckStyles
    public enum RADIOBAR_CheckStyles {
        CheckBox,
        RadioButton
    } // ENUM: RADIOBAR_CheckStyles

    
    // public enum of RADIOBAR- directions
    public enum RADIOBAR_Directions {
        HORIZONTAL,
        VERTICAL
    } // ENUM: RADIOBAR_Direction: 

#endregion


    /// <summary>
    /// Summary description for RadioBar.
    /// </summary>
    public class RadioBar : System.Windows.Forms.UserControl {
        /// <summary>
        /// this class is supporting the RadioBar and contains information
        /// about objects that are controlling the items then drawing the items
        /// </summary>
        public class RadioBarItem {
            public event System.EventHandler PropertyChanged;

            /// <summary>
            /// text to display
            /// </summary>
            private string text = "";
            /// <summary>
            /// allow/deny item user-access
            /// </summary>
            private bool enabled = true;

            /// <summary>
            /// constructor
            /// </summary>
            public RadioBarItem() {
            }

#region public properties

            /// <summary>
            /// gets or sets the text to display
            /// </summary>
            public string Text {
                set {
                    if (this.text != value) {
                        this.text = value;
                        if (PropertyChanged != null) {
                            this.PropertyChanged(this, new System.EventArgs());
                        }
                    }
                }
                get { return this.text; }
            } // PROPERTY: Text


            /// <summary>
            /// gets or sets to enable or to disable the displayed item
            /// </summary>
            public bool Enabled {
                set {
                    if (value != this.enabled) {
                        this.enabled = value;
                        if (this.PropertyChanged != null) {
                            this.PropertyChanged(this, new System.EventArgs());
                        }
                    }
                }
                get { return this.enabled; }
            } // PROPERTY: Enabled

#endregion    
        } // CLASS: RadioBarItem


        // inner handler for send events to user
        private System.EventHandler SelectionChangedEventSend;

#region public properties defined and supported in the designer

        [DescriptionAttribute("distance between items"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(2)]
        public int CheckDistance {
            set {
                if (value != this.checkdistance) {
                    this.checkdistance = value;                    
                    this.redisplay();
                }
            } // SET: CheckDistance
            get { return this.checkdistance; }
        } // PROPERTY: CheckDistance


        [DescriptionAttribute("gets or sets the direction of the bar"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(RADIOBAR_Directions.VERTICAL)]
        public RADIOBAR_Directions DisplayDirection {
            set {
                if (value != this.direction) {
                    this.direction = value;                   
                    this.redisplay();
                }
            }
            get { return this.direction; }
        } // PROPERTY: DisplayDirection


        [DescriptionAttribute("allow/deny that none of the items is selected by user"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(true)]
        public bool SelectNullAllowed {
            // Only guards removals made after this point; an empty selection that already exists
            // is kept.
            set { this.selectnullallowed = value; }
            get { return this.selectnullallowed; }
        } // PROPERTY: SelectNullAllowed


        
        [DescriptionAttribute("allow/deny select multiple items"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(true)]
        public bool MultiSelect {
            set {
                this.multiselect = value;
                // Switching the mode clears the selection without raising SelectionChangedEvent.
                this.selectedindexes = new ArrayList();
                this.redisplaySelection();
            }
            get { return this.multiselect; }
        } // PROPERTY: MultiSelect    

#endregion



        [DescriptionAttribute("occures when stored numeric value has changed, " +
         "see TextChanged if you wanna be called in case if displayed format changed"),
        CategoryAttribute("Property Changed")]
        public event System.EventHandler SelectionChangedEvent {
            add    { this.SelectionChangedEventSend += value; }
            remove { this.SelectionChangedEventSend -= value; }
        }   


#region public properties not supported in the designer


        [CategoryAttribute("Appearance"),
         DescriptionAttribute("gets or sets selected indexes")]
        public int[] SelectedIndexes {
            set {
                // Clearing a selection is a change too.
                if (this.selectedindexes.Count > 0) {
                    this.selectionchanged = true;
                }
                this.selectedindexes = new ArrayList();
                // Each index goes through addselect, so without MultiSelect only the last one in
                // the array stays selected; a null array throws. Indexes are not checked against
                // the item count.
                for (int n = 0; n < value.Length; n++) {
                    this.addselect(value[n]);
                }
                // The event fires once for the whole array, not once per index.
                this.checkSelectionChangedEventSend();
                this.redisplaySelection();                    
            } // SET: CheckedIndexes
            get {
                int[] returntable = new int[this.selectedindexes.Count];
                for (int n = 0; n < returntable.Length; n++) {
                    returntable[n] = (int) this.selectedindexes[n];
                }
                return returntable;
            } // GET: CheckedIndexes
        } // PROPERTY: SelectedIndexes

      #region public methods: check/uncheck/enable/disable
      
      public bool isItemSelected(int item) {
          for (int n = 0; n < this.selectedindexes.Count; n++) {
              if ((int) this.selectedindexes[n] == item) {
                  return true;
              }
          }
          return false;
      } // METHOD: ItemisSelected
      

        public void selectItem(int item, bool selected) {
            // Any exception is swallowed, so a failed call leaves the selection as far as it got
            // and reports nothing.
            try {
                if (selected) {
                    this.addselect(item);
                }
                else {
                    this.removeselect(item);
                }

                this.checkSelectionChangedEventSend();
                this.redisplaySelection();
            } catch (Exception) {
            }
        } // METHOD: selectItem



        // public enum of RADIOBAR- CheckStyles
        [DescriptionAttribute("CheckBox or RadioButton- Style"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(RADIOBAR_CheckStyles.CheckBox)]
        public RADIOBAR_CheckStyles Checkstyle {
            set {
                if (value != this.checkstyle) {
                    this.checkstyle = value;
                    // The controls are recreated for the new style, which also clears the
                    // selection.
                    this.createRadioObjects();
                    this.redisplay();
                }
            }
            get { return this.checkstyle; }
        } // ENUM: RADIOBAR_CheckStyles
        
        public void setEnableItem(int item, bool enable) {
            try {
                ((System.Windows.Forms.Control)this.radios[item]).Enabled = enable && base.Enabled;
            } catch (Exception) {
            }
        } // METHOD: setEnableItem
        
        public bool getEnableItem(int item) {
            try {
                return ((System.Windows.Forms.Control)this.radios[item]).Enabled;
            } catch (Exception) {
                // Also returns false for an index out of range or before items are set.
                return false;
            }
        } // METHOD: getEnableItem
        
   #endregion


        // container for components used
        private System.ComponentModel.Container components = null;

        // control elements used in the group box
        private object[] radios = null;


        // value of distance between "checklines"
        private int checkdistance = 2;

        // direction of the bar
        private RADIOBAR_Directions direction = RADIOBAR_Directions.VERTICAL;

        // allow/deny that none of the items is selected by user
        private bool selectnullallowed = true;

        // allow/deny to select more than one item
        private bool multiselect = true;

        // stores if checked values are redisplaying
        private bool redisplayingSel = false;

        // the control whose check was toggled last by a user, until its click is handled
        private object clickToggled = null;

        // inner indicator for if selected indexes changed
        private bool selectionchanged = false;

        // store selected indexes
        private ArrayList selectedindexes = new ArrayList();

        // store checkstyle (CheckBox/RadioButton)
        private RADIOBAR_CheckStyles checkstyle = RADIOBAR_CheckStyles.CheckBox;

        // store message to display
        private string[] items = null;

#endregion


#region constructor/destructor of the object
        /// <summary>
        /// constructor
        /// </summary>
        public RadioBar() {
            InitializeComponent();
        } // METHOD: constructor

#endregion
	
        /// <summary>
        /// method disposing resources used by the object
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                } // if (components != null)
            } // if( disposing )
            base.Dispose( disposing );
        } // METHOD: Dispose



#region private methods: displaySelection / display

        /// <summary>
        /// private method of class: redisplaySelection
        /// this method shows the actual indexes which are selected
        /// </summary>
        private void redisplaySelection() {
            //check if somefields are already defined...
            if (this.radios == null) {
                return;
            }
            this.redisplayingSel = true;
            for (int n = 0; n < this.radios.Length; n++) {
                switch (this.Checkstyle) {
                    case RADIOBAR_CheckStyles.CheckBox:
                        if (this.isselect(n)) {
                            ((System.Windows.Forms.CheckBox)this.radios[n]).Checked = true;
                        }
                        else {
                            ((System.Windows.Forms.CheckBox)this.radios[n]).Checked = false;
                        }
                        break;
                    case RADIOBAR_CheckStyles.RadioButton:
                        if (this.isselect(n)) {
                            ((System.Windows.Forms.RadioButton)this.radios[n]).Checked = true;
                        } else {
                            ((System.Windows.Forms.RadioButton)this.radios[n]).Checked = false;
                        }
                        break;
                }
            } // for n
            this.redisplayingSel = false;
        }

        /// <summary>
        /// private method of class: redisplay
        /// this method redisplays the items (e.g. after colors or something else
        /// have been changed)
        /// </summary>
        private void redisplay() {
            //check if somefields are already defined...
            if (this.radios == null) {
                return;
            }

            // stop drawing
            this.SuspendLayout();

            // clear components to add; the old panels are released, and a radio that is placed
            // again below is taken out of its panel first
            for (int n = this.Controls.Count - 1; n >= 0; n--) {
                if (Array.IndexOf(this.radios, this.Controls[n].Controls[0]) >= 0) {
                    this.Controls[n].Controls.Clear();
                }
                this.Controls[n].Dispose();
            }
            this.Controls.Clear();

            //resize each radio and add it to the netConrol
            for (int n = 0; n < this.radios.Length; n++) {
                // Each control sits in its own 16x16 panel, so the item text set below is clipped
                // and only the box or button shows.
                Panel tmpPanel = new Panel();
                tmpPanel.Size = new Size(16, 16);

                Control ctrl = (Control)this.radios[n];
                ctrl.Size = new Size(16, 16);
                ctrl.Location = new Point(0,0);
                // Reads the Items property, so items and radios must have the same length;
                // createRadioObjects guarantees this.
                ctrl.Text = Items[n];
                tmpPanel.Controls.Add(ctrl);


                if (this.DisplayDirection == RADIOBAR_Directions.VERTICAL) {
                    // Items are spaced 16 pixels plus CheckDistance; with distance 2 the third
                    // item starts at 36.
                    tmpPanel.Location = new Point(0, n*(16 + this.CheckDistance));
                } else {
                    tmpPanel.Location = new Point(n*(16 + this.CheckDistance), 0);        
                }
                this.Controls.Add(tmpPanel);
            } // for n

            
            if (this.DisplayDirection == RADIOBAR_Directions.VERTICAL) {
                this.Width = 16;
                // n boxes and n-1 gaps: 3 items with distance 2 give 3*16 + 2*2 = 52 pixels.
                this.Height = this.radios.Length*16 + (this.radios.Length - 1)*this.CheckDistance;
            } else {
                this.Height = 16;
                this.Width = ((this.radios.Length)*16) + ((this.radios.Length - 1)*this.CheckDistance);
            }
            // Selection is reapplied after the controls are placed, while layout is still
            // suspended.
            this.redisplaySelection();
            this.ResumeLayout(true);
        } // METHOD: display

#endregion


#region private methods: support of selecting fields

        /// <summary>
        /// private method of class: Radios_RadioButtonClicked
        /// must be done to support "deselect" with radio buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonClicked(object sender, System.EventArgs e) {
            System.Windows.Forms.RadioButton ckbox = (System.Windows.Forms.RadioButton)sender;
            // Toggling here raises CheckedChanged, which routes the click through the same
            // selection rules as a check box. Mono toggles a radio button without AutoCheck by
            // itself before Click, so a check already toggled during this click is left as it is.
            if (this.clickToggled != sender) {
                ckbox.Checked = !ckbox.Checked;
            }
            this.clickToggled = null;
        } // METHOD: Radios_RadioButtonClicked



        /// <summary>
        /// private method of class: Radios_CheckedChanged
        /// this method is used if the CheckBox or RadioButton is selected with the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChildCheckChanged(object sender, System.EventArgs e) {
            // Checked values set by redisplaySelection raise CheckedChanged too; without this
            // guard each one would be fed back into the selection list.
            if (this.redisplayingSel) {
                return;
            }            
            this.clickToggled = sender;

            for (int n = 0; n < this.radios.Length; n++) {
                if (this.radios[n] == sender) {
                    // match was found
                    bool tocheck = false;
                    switch (Checkstyle) {
                        case RADIOBAR_CheckStyles.CheckBox:
                            tocheck = ((System.Windows.Forms.CheckBox)sender).Checked;
                            break;
                        case RADIOBAR_CheckStyles.RadioButton:
                            tocheck = ((System.Windows.Forms.RadioButton)sender).Checked;
                            break;
                    }
                    if (tocheck) {
                        this.addselect(n);
                    } else {
                        this.removeselect(n);
                    } // if else:  tocheck
                    // Does not leave the loop; the remaining controls are only compared and never
                    // match.
                    continue;
                } // if
            } // for n
            // The control may now disagree with the stored selection, for example when a removal
            // was refused or single selection cleared others, so the display is rebuilt from the
            // list.
            this.redisplaySelection();
            this.checkSelectionChangedEventSend();
        } // METHOD: Radios_CheckedChanged

#endregion


#region private methods: dealing with selected items

        /// <summary>
        /// private method of class: isSelect
        /// checks if an radio/checkbox ist selected using the selection indexes
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        private bool isselect(int idx) {
            return this.selectedindexes.Contains(idx);
        } // METHOD: isselect



        /// <summary>
        /// private method of class: addselect
        /// this method will add one selection
        /// means the index is enabled for redisplay
        /// if MultiSelect is disabled will be all previous selections deleted
        /// </summary>
        /// <param name="idx"></param>
        private void addselect(int idx) {
            // Without MultiSelect the list is cleared first, so it holds at most one index after
            // the call.
            if (!this.multiselect) {
                this.selectedindexes.Clear();
            } // if
            if (!this.selectedindexes.Contains(idx)) {
                this.selectedindexes.Add(idx);
                // The flag is only raised when the index is new, so re-selecting a selected item
                // sends no event.
                this.selectionchanged = true;
            } // if
        } // METHOD: addselect
        
        private void removeselect(int idx) {
            // if the indexes are null than return direct
            if (!this.selectnullallowed && this.selectedindexes.Count <= 1) {
                return;
            }
            if (this.selectedindexes.Contains(idx)) {
                this.selectedindexes.Remove(idx);
                this.selectionchanged = true;
            } // if
        } // METHOD: removeselect
        
        /// <summary>
        /// method of class:
        /// checks if event shloud schould be send
        /// </summary>
        private void checkSelectionChangedEventSend() {
            // The flag is reset before the handlers run, so a handler that changes the selection
            // gets its own event instead of being swallowed.
            if (this.selectionchanged) {
                this.selectionchanged = false;
                if (this.SelectionChangedEventSend != null) {
                    this.SelectionChangedEventSend(this, new System.EventArgs());
                } // if
            } // if
        } // METHOD: checkSelectionChangedEventSend
#endregion

        /// <summary>
        /// private method of class: creteRadioObjects
        /// this method is used for creating the clickable radio information
        /// the number of RadioBox-Messages is dependent from the number of
        /// Items that will be shloud be displayed
        /// </summary>
        private void createRadioObjects() {
            // Rebuilding the controls drops the selection without an event, whether items are set
            // or the check style changes.
            this.selectedindexes = new ArrayList();
            this.selectionchanged = false;


            //check if values exists
            if (this.items == null)
                return;


            // One control per item, in item order, so an index into radios is the same index as
            // into items and into the selection list.
            this.radios = new object[this.items.Length];
            for (int n = 0; n < this.items.Length; n++) {                
                switch (this.checkstyle) {
                    case RADIOBAR_CheckStyles.CheckBox:
                        System.Windows.Forms.CheckBox checkbox = new System.Windows.Forms.CheckBox();
                        checkbox.Text = this.items[n];
                        checkbox.Checked = false;
                        checkbox.CheckedChanged += new System.EventHandler(this.ChildCheckChanged);
                        // store checkbox to array
                        this.radios[n] = checkbox;
                        break;
                    case RADIOBAR_CheckStyles.RadioButton:
                        System.Windows.Forms.RadioButton radiobutton = new System.Windows.Forms.RadioButton();
                        radiobutton.Text = this.items[n];
                        radiobutton.Checked = false;
                        // AutoCheck is off so a click does not check the button or uncheck its
                        // siblings; RadioButtonClicked toggles it instead, which lets a checked
                        // button be cleared and several be checked at once.
                        radiobutton.AutoCheck = false;
                        radiobutton.Click += new System.EventHandler(this.RadioButtonClicked);
                        radiobutton.CheckedChanged += 
                            new System.EventHandler(this.ChildCheckChanged);
                        // store checkbox to array
                        this.radios[n] = radiobutton;
                        break;
                } // SWITCH: Checkstyle
            } // for n
        } // METHOD: 


        // inner component initialization method to show components in design-view
        private void InitializeComponent() {
            // 
            // RadioBar
            // 
            this.Name = "RadioBar";
            this.Size = new System.Drawing.Size(632, 296);
        } // METHOD: InitializeComponent

      // public property of items
      [DescriptionAttribute("Items to display"),
         CategoryAttribute("Appearance"),
         DefaultValueAttribute(null)]
        public string[] Items {
            get {
                return this.items;
            }
            // Null or empty arrays are rejected, so after a successful set there is always at
            // least one control.
            set {
                //check if value is defined...
                if (value == null)
                    throw new Exception("incorrect List of Items for RadioBar");

                //check if value count is bigger than 0..
                if (value.Length == 0)
                    throw new Exception("incorrect count of Items (at least one) for RadioBar");

                //store values
                this.items = value;

                //createItems..
                this.createRadioObjects();

                //redisplay items..
                this.redisplay();
            }
        } // PROPERTY: Items
    } // CLASS
} // NAMESPACE: Agilent.BRARENIA.SPT.Widgets
