#region Using Statements
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.BRARENIA.SPT.Tools;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
#endregion

namespace Agilent.BRARENIA.SPT.Widgets
{
    #region Class Declaration
    
    /// <summary>
    /// The value is held as a bit string in _bintext and shown in the chosen coding. Every edit is
    /// decoded back into bits, and the text is rebuilt from them.
    /// </summary>
    public class NumericValueTextBox : System.Windows.Forms.TextBox
    {
        //---------------------------------------------------------------------------//
        #region Private Data

        //---- input validation properties
        private const string validBinCharString = "01";
        private const string validHexCharString = "0123456789abcdefABCDEF";
        private const string validDecCharString = "0123456789";
        private const string FORMAT_EXCEPTION_HEADER = "Invalid input!";

        private string oldValue;

        //---- hard storage for binary value

        /// <summary>
        /// the actual numeric value, defaulted to zero, in the form presently
        /// displayed ie 0x000aa or 0b0101
        /// </summary>
		private string _bintext = "0";

        /// <summary>
		/// mask array; one bit per significant bit (of this NumericValueTextBox)
		/// the following table shows the possible combinations of the 2 significant bits of a single byte in this array
		/// 
		/// NumericValueTextBox binary entries are 0s and 1s, the mask associated with each digit controls whether
		/// it's editable or read-only.
		/// 
		/// 31 lsb if editableMaskArray[# of bit set]      bitmasking support(supportsMaskChars)	display format in masked area
		/// ----------------------------------------- ---  -------------------------------------- -----------------------------
		/// xxxxxxx0 arbitrary                           FALSE									recalculated as per normally
		/// xxxxxxx1 arbitrary                           TRUE									invalid combination, can't have signifiance of 
		///																							bit1 and bit0 simultaneously
		/// xxxxxx00 0                                   FALSE									recalculated as per normally
		/// xxxxxx10 0                                   TRUE									bit 1 read-only, bit 1 displayed "Y"
		/// xxxxxx01 0                                   TRUE									bit 1 editable, bit 1 displayed "X" (check based on value)
		/// xxxxxx11 0                                   TRUE									invalid combination, can't have significance of 
		///																							bit1 and bit0 simultaneously
		/// xxxxxx00 1                                   FALSE									recalculated as per normally
		/// xxxxxx10 1                                   TRUE									bit 1 read-only, bit 1 displayed "Y"
		/// xxxxxx01 1                                   TRUE									bit 1 editable, bit 1 displayed "X" (check based on value)
		/// xxxxxx11 1                                   TRUE									invalid combination, can't have significance of 
		///																						bit1 and bit0 simultaneously
        /// </summary>
        private byte[] _maskArray = null;

        /// <summary>
        /// the presentatio mode of the hard stored binary value
        /// </summary>
        private NUMERIC_VALUE_TEXTBOX_CODING _displaycoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;

        /// <summary>
        ///wether decode method avaluates the bit styles
        /// </summary>
        private bool _supportsMaskChars = false;

        /// <summary>
        ///array controlling per bit wether editable or not
        ///true: editable ; false; read-only
        /// </summary>
        private byte[] _editableMaskArray = null;

        /// <summary>
        /// true, if this text box was left by pressing enter - false if the focus was moved via mouse/tab
        /// needed for correct handling of pressing enter
        /// </summary>
		private bool pressedenter = false;


        #endregion
        //---------------------------------------------------------------------------//
        #region Constructors


		/// <summary>
		/// standard constructor
		/// </summary>
		public NumericValueTextBox()
		{
			// BIN is already the default, so this assignment neither redisplays nor raises
			// DisplayCodingChanged; Value = "0" does the first display.
			DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
			Value = "0";

			pressedenter = false;

            this.Leave += new System.EventHandler(this.this_leave);
            this.Enter += new System.EventHandler(this.this_enter);

            // Kept in a field so CalculatorOpenOnDoubleClick can detach and reattach the same
            // delegate.
            doubleClickHandler = new EventHandler(this_double_click);
            this.DoubleClick += doubleClickHandler;
		}

        #endregion
        //---------------------------------------------------------------------------//
        #region Properties and Control/Event Methods

        /// <summary>
        /// occures when stored numeric value has changed
        /// </summary>
        [System.ComponentModel.Description("occures when stored numeric value has changed")]
        [System.ComponentModel.Category("Property Changed")]
        public event System.EventHandler ValueChanged;

        #region Numeric Value Properties

        /// <summary>
        /// internal access to the stored binary text value
        /// </summary>
        internal string BinText
        {
            /// <summary>
			/// returns stored binary string value
			/// convenience method to allow more understandable access to stored numeric value
            /// </summary>
            get
            {
                return this._bintext;
            }
            /// <summary>
			/// sets stored binary string value, converts if not in binary type format
			/// convenience method to allow more understandable access to stored numeric value
            /// </summary>
            set
            {
                string tempbin = HelperFunctions.SetToBitLength(value, this.SignificantBits);
                if ((this._bintext == null) || (this._bintext.CompareTo(tempbin) != 0))
                {
                    // Both branches redisplay so that text typed in another form, or a changed
                    // mask, is rebuilt in display form even when the bits are unchanged.
                    this._bintext = tempbin;
                    redisplay();
                }
                else
                {
                    redisplay();
                }
            }
        }

		/// <summary>
		/// Returns the numeric value stored in this NumericValueTextBox as a binary string
		/// </summary>
		public string BinaryValue
		{
			get
			{
				return this.BinText;
			}
			set
			{
				// The binary input is converted to the current coding first, because Value parses
				// text in the display coding.
				switch(DisplayCoding)
				{
					case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
						this.Value = value;
						break;
					case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
						this.Value = HelperFunctions.BinStringToHexString(value);
						break;
					case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
						this.Value = HelperFunctions.BinStringToDecString(value);
						break;
				}
				// A value set from code becomes the one Escape or a failed leave restores.
				oldValue = this.Value;
			}
		}

		/// <summary>
		/// Returns the numeric value stored in this NumericValueTextBox as a byte array of binaries
		/// </summary>
		/// <remarks> Low significant bit is in BinaryValue[0] </remarks>
		public byte[] BinaryValueArray
		{
			get { return HelperFunctions.BinStringToBitArray(this.BinaryValue, this.SignificantBits); }
		}

        /// <summary>
        /// get/set array controlling which bits are set or 
        /// reset (support Mask Chars must be set to true)
        /// </summary>
        public byte[] MaskArray
        {
            get { return this._maskArray; }
            set { this._maskArray = value; redisplay(); }
        }

        /// <summary>
        /// get/set value display format
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("the format the value is displayed (binary or hex)")]
        public NUMERIC_VALUE_TEXTBOX_CODING DisplayCoding
        {
            get { return this._displaycoding; }
            set
            {
                // Together with the check in SignificantBits this keeps decimal coding at 64 bits
                // or fewer, whichever property is set first. Only the display changes; the stored
                // bits stay, and the event fires only on a real change.
                if (_significantBits > 64 && value == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                {
                    throw new System.FormatException("Decimal format is limited to 64 bit");
                }
                else if (this._displaycoding != value)
                {
                    this._displaycoding = value;
                    this.redisplay();
                    if (this.DisplayCodingChanged != null)
                    {
                        //call back everybody that listens to any property change
                        this.DisplayCodingChanged(this, new System.EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// occurs when the display method changes
        /// </summary>
        public event System.EventHandler DisplayCodingChanged;

        /// <summary>
        /// get/set wether decode methode evaluates bit styles
        /// </summary>
        public bool SupportsMaskChars
        {
            get { return this._supportsMaskChars; }

            set
            {
                // reset the mask array
                this._maskArray = new byte[this._significantBits];
                // Every assignment, even false or the same value, replaces the mask with a zeroed
                // array of SignificantBits entries and does not redisplay. Set this before
                // MaskArray, or the mask is lost.
                this._supportsMaskChars = value;
            }
        }

        /// <summary>
        /// get/set mask array controlling which bits are editable or
        /// read-only (0: read only; 1:editable)
        /// </summary>
        public byte[] EditableMaskArray
        {
            get { return this._editableMaskArray; }
            set { this._editableMaskArray = value; }
        }

        /// <summary>
        /// get/set numeric value stored in this box presented in the chosen display format
        /// </summary>
        [Description("Value contained in the control (in binary or hex format)")]
		[Category("Appearance")]
        [DefaultValue("0")]
        public string Value
        {
            get
            {
                return base.Text;
            }

            set
            {
                // The getter returns the displayed text, which can contain X, Y or $ markers.
                // Invalid input throws instead of being kept.
                if (!this.try_decode_value_and_store(value))
                {
                    throw new System.FormatException(this.createErrorMessage(value));
                }
            }
        }

        /// <summary>
        /// auxillary message creator functiom for input validation failures
        /// </summary>
        /// <param name="invalidValue"></param>
        /// <returns></returns>
        private string createErrorMessage(string invalidValue)
        {
            string format;
            string strDisplayCoding = "";
            switch (DisplayCoding)
            {
                case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
                    strDisplayCoding = "binary";
                    break;
                case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
                    strDisplayCoding = "hexadecimal";
                    break;
                case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
                    strDisplayCoding = "decimal";
                    break;
            }
            format = "\"" + invalidValue + "\" is not a valid number in " + strDisplayCoding + " format!";
            return format;
        }

        /// <summary>
        /// auxillary input validation and store manager method
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool try_decode_value_and_store(string value)
        {
            //evaluate value for styling markers (bin, hex or dec)
            string bintext = string.Copy(this.BinText);  //use temp string to store in case of exception

            // _maskArray is passed by reference, so a successful decode replaces or edits it
            // before the BinText setter redisplays with it. On failure BinText is not assigned.
            if (DecodeNumericValue(value, this._supportsMaskChars, this._displaycoding, this._significantBits, this._editableMaskArray, ref bintext, ref this._maskArray))
            {
                //checks as replacement for set{} accesor
                this.BinText = bintext;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// get/set significant bits used to store a numeric value 
        /// </summary>
        [Description("The significant bits used to store a numeric value")]
		[Category("Appearance")]
        [DefaultValue(32)]
        public int SignificantBits
        {
            get { return this._significantBits; }
            set
            {
                //don't allow the value to be set if current displaycoding doesn't support it
                if (value > 64 && DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                {
                    throw new System.FormatException("Decimal Coding is limited to 64 bit");
                }
                else
                {
                    this._significantBits = value;
                    byte[] temparray;
                    if (this._supportsMaskChars)
                    {
                        temparray = this._maskArray;
                        this._maskArray = new byte[this._significantBits];
                        // Mask arrays keep their leading entries: shrinking cuts the right end,
                        // growing pads with zeros. _maskArray must not be null here when mask
                        // chars are supported.
                        Array.Copy(temparray, 0, this._maskArray, 0, Math.Min(temparray.Length, this._maskArray.Length));
                    }
                    if (this._editableMaskArray != null)
                    {
                        temparray = this._editableMaskArray;
                        this._editableMaskArray = new byte[this._significantBits];
                        Array.Copy(temparray, 0, this._editableMaskArray, 0, Math.Min(temparray.Length, this._editableMaskArray.Length));
                    }
                    // Any width change resets the value to zero, decoded against the new width and
                    // the read-only bits.
                    Value = "0";
                    
                }
            }
        }

        #endregion

        #region CalculatorEvents

        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Wether to open Calculator popup on double-click")]
        public bool CalculatorOpenOnDoubleClick
        {
            set
            {
                // Removing first means the handler is never attached twice, however often this is
                // set.
                this.DoubleClick -= this.doubleClickHandler;
                if (value)
                {
                    this.DoubleClick += this.doubleClickHandler;
                }
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// stored significantBits value
        /// </summary>
        private int _significantBits = 32;

        private EventHandler doubleClickHandler = null;
        
        /// <summary>
        /// called when leaving text box - verifies stored value and issues a value changed event if value has changed
        /// </summary>
        private void this_leave(object sender, System.EventArgs e)
        {
            // After Enter the value was already validated in ProcessDialogKey, so it is not
            // checked or reverted again. If the saved value no longer decodes either, zero is the
            // last fallback.
            if ((!this.pressedenter) && (!this.ValidateValue()))
            {
                try
                {
                    this.Value = this.oldValue;
                }
                catch (System.Exception)
                {
                    this.Value = "0";
                }
            }
            this.pressedenter = false;
        }

        /// <summary>
        /// called when entering text box - saves current value for possible reset
        /// </summary>
        private void this_enter(object sender, System.EventArgs e)
        {
			// While the Enter flag is still set, the earlier snapshot is kept, so Escape restores
			// the value from before that edit.
			if (!pressedenter)
				oldValue = Value;
			pressedenter = false;
        }

        #endregion

        #endregion
        //---------------------------------------------------------------------------//
        #region Key/Char Event Handler

        /// <summary>
        ///converts a uint value (UINT32) to a binary text string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string UINT32ToBin(uint value)
        {
            string bin = "";
            // Always 32 characters, most significant first: 5 gives 29 zeros followed by "101".
            for (int i = 0; i < 32; i++)
            {
                if ((value & 1) == 1)
                {
                    bin = "1" + bin;
                }
                else
                {
                    bin = "0" + bin;
                }
                value >>= 1;
            }
            return bin;
        }

        /// <summary>
        ///converts a 64 bit unsigned value (ULONG64) to a binary text string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ULONG64ToBin(ulong value)
        {
            string bin = "";
            // Always 64 characters, most significant first.
            for (int i = 0; i < 64; i++)
            {
                if ((value & 1) == 1)
                {
                    bin = "1" + bin;
                }
                else
                {
                    bin = "0" + bin;
                }
                value >>= 1;
            }
            return bin;
        }
        
        /// <summary>
        /// displays the popup calculator
        /// </summary>
        public void ShowCalculator()
        {
            NumericValueTextBoxPopup popup = new NumericValueTextBoxPopup(this);

            //how many pixels you need to move the form to make sure it's on screen
            //in general this will be "down"
            Point pos = this.PointToScreen(new Point(0, this.Height));
            int popupYLocation = 0;
            int popupXLocation = 0;
            // The popup opens below the control. It is flipped above when its bottom would pass
            // the primary screen's working area, and right-aligned with the control when it would
            // pass the right edge.
            if ((pos.Y + popup.Height) > Screen.PrimaryScreen.WorkingArea.Height)
            {
                popupYLocation = this.PointToScreen(new Point(0, -1 * popup.Height)).Y;
            }
            else
            {
                popupYLocation = pos.Y;
            }
            if ((pos.X + popup.Width) > Screen.PrimaryScreen.WorkingArea.Width)
            {
                popupXLocation = this.PointToScreen(new Point((this.Width - popup.Width), 0)).X;
            }
            else
            {
                popupXLocation = pos.X;
            }
            popup.Location = new Point(popupXLocation, popupYLocation);

            // Show is non-modal; this method returns at once.
            popup.Show();
        }

        /// <summary>
        /// called when the c# keydown event 
        /// triggers
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                case System.Windows.Forms.Keys.Return:
                    {
                        // The flag tells this_leave the value was already checked. Returning true
                        // consumes the key, so Enter is not passed on to the parent form.
                        pressedenter = true;
                        this.ValidateValue();
                        break;
                    }
                case System.Windows.Forms.Keys.Back:
                    {

                        int start = this.SelectionStart;
                        if (start > 0)
                        {
                            // Only decimal text shrinks. Binary and hex keep a fixed width, so
                            // Backspace there just moves the caret left and the next digit
                            // overwrites.
                            if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                            {
                                string tempString = string.Copy(this.Value);
                                tempString = tempString.Remove(this.SelectionStart - 1, 1);
                                this.Value = tempString;
                            }
                            start--;
                        }
                        this.SelectionStart = start;
                        this.SelectionLength = 0;
                        break;
                    }
                case System.Windows.Forms.Keys.Tab:
                    {
                        this.ValidateValue();
                        // Focus moves on even when validation fails.
                        return base.ProcessDialogKey(keyData);
                    }
                case System.Windows.Forms.Keys.Escape:
                    {
                        // oldValue is decoded in the current coding and mask setup; if that fails,
                        // the text is selected for correction.
                        if (!this.try_decode_value_and_store(oldValue))
                        {
                            MessageBox.Show(createErrorMessage(oldValue), FORMAT_EXCEPTION_HEADER);
                            this.SelectAll();
                        }
                        break;
                    }
                case System.Windows.Forms.Keys.Delete:
                    {
                        int start = this.SelectionStart;
						// As with Backspace, only decimal text loses a character; binary and hex
						// just collapse the selection.
						if (start < this.Value.Length && DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                        {
							string tempString = string.Copy(this.Value);
							tempString = tempString.Remove(this.SelectionStart, 1);
							this.Value = tempString;
                        }
                        this.SelectionStart = start;
                        this.SelectionLength = 0;
                        break;
                    }
                default:
                    {
                        // Other keys go on to character handling.
                        return false;
                    }
            }
            return true;
        }


		/// <summary>
        /// no character is treated as input character; all chars go through ProcessDialogChar
        /// </summary>
        /// <param name="charCode"></param>
        /// <returns></returns>
        protected override bool IsInputChar(char charCode)
        {
            // Returning false routes every character to ProcessDialogChar, so the base TextBox
            // never inserts text by itself.
            return false;
        }


        /// <summary>
        /// called when key triggers for regular c# char
        /// </summary>
        /// <param name="charCode"></param>
        /// <returns></returns>
        protected override bool ProcessDialogChar(char charCode)
        {
            string validChars = "";
            switch (DisplayCoding)
            {
                case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
                    validChars = NumericValueTextBox.validBinCharString;
                    // Only X can be typed as a marker; Y and '$' come from the mask and cannot be
                    // entered.
                    if (this._supportsMaskChars)
                    {
                        validChars += "X".ToLower();
                        validChars += "X".ToUpper();
                    }
                    break;
                case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
                    validChars = NumericValueTextBox.validHexCharString;
                    if (this._supportsMaskChars)
                    {
                        validChars += "X".ToLower();
                        validChars += "X".ToUpper();
                    }
                    break;
                case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
                    validChars = NumericValueTextBox.validDecCharString;
                    break;
            }

            if (validChars.IndexOf(charCode) != -1)
            {
                char[] buffer;
                int selectionStart = this.SelectionStart;
                buffer = this.Value.ToCharArray();
                int valueLengthBeforeEdit = buffer.Length;
                int selectionLength = this.SelectionLength;

                if (this.SelectionLength > 0)
                {
                    // Typing overwrites rather than inserts. A selection is first cut to one
                    // character, which is then overwritten: "1010" with positions 1-2 selected and
                    // '0' typed gives "110", then "100".
                    buffer = this.Value.Remove(this.SelectionStart, this.SelectionLength - 1).ToCharArray();
                }

                if (selectionStart < buffer.Length)
                {
                    buffer[selectionStart] = charCode;
                    if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                    {
                        // A '$' display hides the real decimal digits, so the first digit typed
                        // replaces the whole text.
                        if ((this.Value.IndexOf('X') != -1) || (this.Value.IndexOf('Y') != -1) || (this.Value.IndexOf('$') != -1))
                        {
                            buffer = new char[1] { charCode };                                                  // discard first, old dec value ->
                                                                                                                // just keep the new one
                        }
                    }
                    this.Value = new string(buffer);
                    selectionStart++;
                    if (selectionStart >= this.Value.Length)
                    {
                        selectionStart = this.Value.Length;
                    }
                    if (selectionLength > 0)
                    {
                        // Puts the caret past the replaced selection, corrected by how much the
                        // text shrank. With start 2, length 3 and an unchanged length, the caret
                        // goes to 3 + 3 - 1 - 0 = 5.
                        int displace = selectionStart + selectionLength - 1 - (valueLengthBeforeEdit - this.Value.Length);
                        if (displace < 0)
                        {
                            displace = 0;
                        }
                        base.SelectionStart = displace; 
                    }
                    else
                    {
                        this.SelectionStart = selectionStart;
                    }
                    this.SelectionLength = 0;
                }
                else if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                {
                    //try decimal addition.  only works in decimal mode but we're already checked for proper mode
                    string tempDecimal = this.Value + charCode;
                    if (DisplayCoding == NUMERIC_VALUE_TEXTBOX_CODING.DEC)
                    {
                        if ((this.Value.IndexOf('X') != -1) || (this.Value.IndexOf('Y') != -1) || (this.Value.IndexOf('$') != -1))
                        {
                            tempDecimal = "" + charCode; // discard first, old dec value -> just keep the new one
                        }
                    }
                    // A digit appended at the end is kept only while its binary form fits in
                    // SignificantBits; otherwise the text stays and a beep sounds.
                    if (HelperFunctions.DecStringToBinaryString(tempDecimal).Length <= this._significantBits)
                    {
                        this.Value = tempDecimal;
                    }
                    else
                    {
                        Sound.PlayExclamation();
                    }
                    selectionStart++;
                    if (selectionStart >= this.Value.Length)
                    {
                        selectionStart = this.Value.Length;
                    }
                    if (selectionLength > 0)
                    {
						base.SelectionStart = selectionStart + selectionLength - 1 - (valueLengthBeforeEdit - this.Value.Length);
                    }
                    else
                    {
                        this.SelectionStart = selectionStart;
                    }
                    this.SelectionLength = 0;
                }
                else
                {
                    // Binary and hex have a fixed width, so typing past the end is refused.
                    Sound.PlayExclamation();
                }
                // Every character is consumed, valid or not, so none reaches the base TextBox.
                return true;
            }
            else
            {
                Sound.PlayExclamation();
                return true;
            }
        }

        /// <summary>
        /// event handler for double-click event
        /// </summary>
        private void this_double_click(object sender, System.EventArgs e)
        {
            this.ShowCalculator();
        }

        #endregion
        //---------------------------------------------------------------------------//


        #region UInt32/ULong64 Properties

        /// <summary>
        /// returns the stored binary string value converted to a UInt32
        /// </summary>
		[Browsable(false)]
		[Description("saved value as UINT32 (lowest significant Bits)")]
        public uint UInt32Value
        {
            get
            {
                return System.Convert.ToUInt32(HelperFunctions.SetToBitLength(this.BinText, 32), 2);
            }
            set
            {
                // oldValue follows, so Escape restores the value set from code.
                this.BinText = NumericValueTextBox.UINT32ToBin(value);
                this.oldValue = this.Value;
            }
        }

		/// <summary>
		///returns the stored binary string value converted to a UInt64
		/// </summary>
		[Description("saved value as ULONG64 (lowest significant Bits)")]
        [Browsable(false)]
        public ulong ULong64Value
		{
			get
			{
				return System.Convert.ToUInt64(HelperFunctions.SetToBitLength(this.BinText, 64), 2);
			}

			set
			{
				this.BinText = NumericValueTextBox.ULONG64ToBin(value);
                this.oldValue = this.Value;
			}
		}

		#endregion
        //---------------------------------------------------------------------------//
        #region validation/display methods

        /// <summary>
        /// utility method to validate a value use when changing focus form control when no event is
        /// used
        /// </summary>
        /// <returns></returns>
        public bool ValidateValue()
        {
			// ValueChanged compares display text, not bits, and fires only after a successful
			// decode. On failure the stored value stays and the bad text is selected.
			if (try_decode_value_and_store(this.Value))
			{
				if (this.oldValue != this.Value)
				{
					this.oldValue = this.Value;
					if (ValueChanged != null)
					{
						this.ValueChanged(this, new System.EventArgs());
					}
				}
				return true;
			}
			else
			{
				MessageBox.Show(createErrorMessage(this.Value), FORMAT_EXCEPTION_HEADER);
                this.SelectAll();
                return false;
			}
			
        }

		/// <summary>
		/// called when the text value needs to be refreshed - checks bitmasking and printing
		/// format
		/// </summary>
		private void redisplay()
		{
            string tempval = NumericValueTextBox.GetDisplayString(this._bintext, this._maskArray, this._supportsMaskChars, this._displaycoding, this._significantBits);
			// base.Text is written directly; going through Value would decode the text again.
			base.Text = tempval;
		}

        /// <summary>
        /// high level validator for value (string) against the control's current setup
        /// </summary>
        /// <param name="value"></param>
        /// <param name="displayCoding"></param>
        /// <param name="significantBits"></param>
        /// <returns></returns>
        public static bool DecodeNumericValue(string value, bool supportsMaskChars, NUMERIC_VALUE_TEXTBOX_CODING displayCoding, int significantBits, byte[] editableMaskArray,
            ref string decodedBinaryValue, ref byte[] maskArray)
        {
            //remove spaces (interpreted as bins) inside value string
            int i = 0;
            // decodedBinaryValue and maskArray are inputs as well as outputs. On entry they must
            // hold the current bits and mask, because the decimal '$' path returns them unchanged
            // and the hex path copies entries from maskArray. Spaces are dropped first, so "0101
            // 1100" is read as "01011100".
            while (i < value.Length)
            {
                if (value[i] == ' ')
                {
                    value = value.Remove(i, 1);
                }
                else
                {
                    i++;
                }
            }

            //remove X, Y and $ characters 
            string orgVal = string.Copy(value);
            // Markers become '0' so the stored bit under a flagged position is always 0. orgVal
            // keeps the markers for building the mask.
            if (supportsMaskChars)
            {
                value = value.Replace("X".ToUpper(), "0");
                value = value.Replace("X".ToLower(), "0");
                value = value.Replace("Y".ToUpper(), "0");
                value = value.Replace("Y".ToLower(), "0");
                value = value.Replace("$".ToUpper(), "0");
                value = value.Replace("$".ToLower(), "0");
            }

            //check binary format for validity
            //if this value hasn't a bit-mapping - therealso is no such thing like
            //masked characters XYxy
            try
            {
                switch (displayCoding)
                {
                    case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
                        {
                            if (HelperFunctions.ValueIsBin(value))
                            {
                                if (supportsMaskChars)
                                {
                                    maskArray = HelperFunctions.BinStringToMaskArray(orgVal, (ushort)significantBits);
                                }
                                decodedBinaryValue = value;

                                //check for zero and overwrite value with zero, if masked (redundant sicne bin input wont maskd bits anyways)
								if (editableMaskArray != null)
								{
									char[] tempval = HelperFunctions.SetToBitLength(value, significantBits).ToCharArray();
									// A nonzero EditableMaskArray entry forces the bit at that
									// character position to '0' and, with mask chars, sets flag 1
									// so it shows as X. Index 0 is the leftmost, most significant
									// character of the padded string. The hex and decimal branches
									// apply the same rule.
									for (i = 0; (i < editableMaskArray.Length) && (i < significantBits); i++)
									{
										if (editableMaskArray[i] != 0)
										{
											if (supportsMaskChars)
											{
												maskArray[i] = 1;
											}
											tempval[i] = '0';
										}
									}
									decodedBinaryValue = new string(tempval);
								}
                                return true;
                            }
							else
							{
								return false;
							}
                        }
                    case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
                        {
                            if (HelperFunctions.ValueIsHex(value))
                            {
                                if (supportsMaskChars)
                                {
                                    byte[] tempMaskArray = HelperFunctions.HexStringToMaskArray(orgVal, (ushort)significantBits);
                                    string tempVal = HelperFunctions.HexStringToBinaryString(value);
                                    char[] tempBinVal = HelperFunctions.SetToBitLength(tempVal, significantBits).ToCharArray();
                                    // Entries carrying flag 4 take the mask entry already stored
                                    // at the same index, so maskArray must be at least as long as
                                    // tempMaskArray.
                                    for (i = 0; i < tempMaskArray.Length; i++)
                                    {
                                        if ((tempMaskArray[i] & 4) != 0)
                                        {
                                            tempMaskArray[i] = maskArray[i];
                                        }
                                    }
                                    maskArray = tempMaskArray;
                                    decodedBinaryValue = new string(tempBinVal);
                                }
                                else
                                {
                                    decodedBinaryValue = HelperFunctions.HexStringToBinaryString(value);
                                }

								//overwrite values in decodedBinary string to zero, if field is read-only (eg. no valid value)
								if (editableMaskArray != null)
								{
									char[] tempval = HelperFunctions.SetToBitLength(decodedBinaryValue, significantBits).ToCharArray();
									for (i = 0; (i < editableMaskArray.Length) && (i < significantBits); i++)
									{
										if (editableMaskArray[i] != 0)
										{
											if (supportsMaskChars)
											{
												maskArray[i] = 1;
											}
											tempval[i] = '0';
										}
									}
									decodedBinaryValue = new string(tempval);
								}
								return true;
                            }
							else
							{
								return false;
							}
                        }
                    case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
                        {
                            // Empty decimal input counts as zero.
                            if (value.Length == 0)
                            {
                                value = "0";
                            }
                            if (HelperFunctions.ValueIsDec(value))
                            {
                                if (supportsMaskChars)
                                {
                                    string tempVal = HelperFunctions.DecStringToBinaryString(value);
                                    byte[] tempMask = new byte[significantBits];
                                    // X or Y in decimal text is rejected because a decimal digit
                                    // has no single bit to flag. An all-'$' text, as produced by
                                    // GetDisplayString, is accepted only unchanged and keeps the
                                    // incoming value and mask. Any mix of '$' and digits is
                                    // rejected.
                                    if (orgVal.IndexOf('X') != -1 || orgVal.IndexOf('Y') != -1)
                                    {
                                        return false;       // illegal to write absolute 32 or 64 bit value 
                                    }
                                    else if (orgVal.IndexOf('$') != -1)
                                    {
                                        bool onlyXs = true;
                                        foreach (char c in orgVal)
                                        {
                                            if (c != '$')
                                            {
                                                onlyXs = false;
                                                break;
                                            }
                                        }
                                        if (onlyXs)
                                        {
                                            tempMask = maskArray;
                                            tempVal = decodedBinaryValue;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    // A plain decimal number replaces the mask with an all-zero
                                    // array, so every X and Y marker is dropped.
                                    maskArray = tempMask;
                                    decodedBinaryValue = tempVal;
                                }
                                else
                                {
                                    decodedBinaryValue = HelperFunctions.DecStringToBinaryString(value);
                                }

								//overwrite values in decodedBinary string to zero, if field is read-only (eg. no valid value)
								if (editableMaskArray != null)
								{
									char[] tempval = HelperFunctions.SetToBitLength(decodedBinaryValue, significantBits).ToCharArray();
									for (i = 0; (i < editableMaskArray.Length) && (i < significantBits); i++)
									{
										if (editableMaskArray[i] != 0)
										{
											if (supportsMaskChars)
											{
												maskArray[i] = 1;
											}
											tempval[i] = '0';
										}
									}
									decodedBinaryValue = new string(tempval);
								}
								return true;
                            }
							else
							{
								return false;
							}
                        }
                }
				// Reached only for a coding other than the three handled.
				return false;
            }
            catch (Exception)
            {
                // Any exception from the conversion helpers becomes false, so the Value setter
                // reports it as a FormatException with the usual message.
                return false;
            }
        }

        /// <summary>
        /// high level display pattern generation method
        /// </summary>
        /// <param name="binaryValue"></param>
        /// <param name="maskArray"></param>
        /// <param name="displayCoding"></param>
        /// <param name="significantBits"></param>
        /// <returns></returns>
        public static string GetDisplayString(string binaryValue, byte[] maskArray, bool supportsMaskChars, NUMERIC_VALUE_TEXTBOX_CODING displayCoding, int significantBits)
        {
            string dispstring = "";
            switch (displayCoding)
            {
                case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
                    {
                        dispstring = binaryValue;
                        // maskArray must not be null when supportsMaskChars is true; every coding
                        // reads it here.
                        if (supportsMaskChars)
                        {
                            char[] tempchar = dispstring.ToCharArray();
                            for (int i = tempchar.Length - 1; i >= 0; i--)
                            {
                                // Flag 1 shows X and flag 2 shows Y. Y is applied second, so it
                                // wins when both are set. Positions past the end of the mask array
                                // show their digit.
                                if (i < maskArray.Length && (maskArray[i] & 1) != 0) 
                                {
                                    tempchar[i] = 'X';
                                }
                                if (i < maskArray.Length && (maskArray[i] & 2) != 0) 
                                {
                                    tempchar[i] = 'Y';
                                }
                            }
                            dispstring = new string(tempchar);
                        }
                        break;
                    }
                case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
                    {
                        dispstring = HelperFunctions.BinStringToHexString(binaryValue);
                        if (supportsMaskChars)
                        {
                            char[] tempchar = dispstring.ToCharArray();
                            for (int i = tempchar.Length - 1; i >= 0; i--)
                            {
                                // Hex character i covers four bit positions counted from the left
                                // of the padded bit string. When SignificantBits is not a multiple
                                // of four, the first character covers only the leftover high bits.
                                // With 10 bits, character 0 covers positions 0-1, character 1
                                // covers 2-5 and character 2 covers 6-9.
                                int bitStart = i*4;
                                if(significantBits % 4 != 0)
                                {
                                    bitStart -= 4 - significantBits % 4;
                                }
                                int xCount = 0;
                                int yCount = 0;
                                int count = 4;
                                if (bitStart < 0)
                                {
                                    count += bitStart;
                                    bitStart = 0;
                                }
                                for (int j = 0; j < count; j++)
                                {
                                    if (bitStart < maskArray.Length && (maskArray[bitStart] & 1) != 0) 
                                    {
                                        xCount++;
                                    }
                                    if (bitStart < maskArray.Length && (maskArray[bitStart] & 2) != 0) 
                                    {
                                        yCount++;
                                    }
                                    bitStart++;
                                }
                                // Y takes precedence over X. A nibble shows Y or X only when every
                                // bit it covers carries that flag; a partly flagged nibble shows
                                // '$'.
                                if (yCount > 0)
                                {
                                    if (yCount == count)
                                    {
                                        tempchar[i] = 'Y';
                                    }
                                    else
                                    {
                                        tempchar[i] = '$';
                                    }
                                }
                                else if (xCount > 0)
                                {
                                    if (xCount == count)
                                    {
                                        tempchar[i] = 'X';
                                    }
                                    else
                                    {
                                        tempchar[i] = '$';
                                    }
                                }
                            }
                            dispstring = new string(tempchar);
                        }
                        break;
                    }
                case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
                    {
                        dispstring = HelperFunctions.BinStringToDecString(binaryValue);
                        if (supportsMaskChars)
                        {
                            // A decimal digit cannot stand for single bits, so any X or Y flag
                            // anywhere hides the whole number as '$' of the same length: 1234
                            // becomes "$$$$".
                            bool isMasked = false;
                            foreach (byte b in maskArray)
                            {
                                if ((b & 3) != 0)
                                {
                                    isMasked = true;
                                }
                            }
                            if (isMasked)
                            {
                                char[] tempchar = dispstring.ToCharArray();
                                for (int i = 0; i < tempchar.Length; i++)
                                {
                                    tempchar[i] = '$';
                                }
                                dispstring = new string(tempchar);
                            }
                        }
                        break;
                    }
            }
            return dispstring;
        }
        #endregion
        //---------------------------------------------------------------------------//
    }

    #endregion
}
