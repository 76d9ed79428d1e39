/*
 * Shows a numeric value as an edit field plus one check box per named bit, and keeps a per-bit
 * mask that is shown as colours and context-menu ticks. Value edits flow through the
 * NumericValueEditPanel: its change event refreshes the boxes and raises ValueChanged, while
 * ticking a box rewrites one character of the panel's binary string. The mask is held as a binary
 * string; its setter parses input in the panel's display coding, fits it to the bit count, raises
 * MaskChanged on a real change and recolours. initializeBits rebuilds every box and menu whenever
 * the descriptions or the start bit number change, and resets the mask to "0".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Summary description for BitValueGroupBox.
	/// </summary>
	public class BitValueGroupBox : TallalorGroupBox
	{
		/// <summary>
		/// Entry i names bit i; the length sets how many check boxes are built and the panel's
		/// significant bits.
		/// </summary>
		private string[] _bitdescription = null;
		private Color backcolorrwmask = Color.LightBlue;
		private Color backcolormixedmask = Color.Yellow;
		/// <summary>
		/// Only added to the bit number printed in each box label; the value bits themselves are
		/// not shifted. With 8 here, entry 0 is labelled "(Bit 8)".
		/// </summary>
		private int _displayStartBitNr = 0;
		private bool readOnly = false;
		private NumericValueEditPanel ncb_value;
		private System.Windows.Forms.Panel p_bits;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// A one-bit placeholder is built first so the box and menu arrays exist before any
		/// property loops over them. The panel's change handler is attached only after this setup.
		/// </summary>
		public BitValueGroupBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			string[] temp = new string[1];
			temp[0] = "default bit created";
			initializeBits(temp);

			ncb_value.ValueChanged+=new EventHandler(ncb_valueChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Properties
		[Category("Property Changed"),Description("occures when stored numeric value has changed")]
		public event EventHandler ValueChanged;

		[Category("Property Changed"),Description("occures when stored mask value has changed")]
		public event EventHandler MaskChanged;
		
		[Category("Appearance"),Description("List of named Bits (starting with Bit 0 without gaps), control's significant bits is calculated from count of named bits here")]
		public string[] BitDescription
		{
			get
			{
				return this._bitdescription;
			}
			set
			{
				// Rebuilds all boxes and menus; null or empty input throws, and the mask goes back
				// to all default.
				initializeBits(value);
			}
		}
		[Category("Appearance")]
		public Color BackColorRWMask
		{
			get
			{
				return this.backcolorrwmask;
			}
			set
			{
				this.backcolorrwmask = value;
			}
		}
		[Category("Appearance")]
		public Color BackColorMixedMask
		{
			get
			{
				return this.backcolormixedmask;
			}
			set
			{
				this.backcolormixedmask = value;
			}
		}

		[Category("Appearance"),Description("Describes the position of the first bit that can be set in external context (just for displaying correct bitposition)"),DefaultValue(0)]
		public int DisplayStartBitNr
		{
			get
			{
				return this._displayStartBitNr;
			}
			set
			{
				this._displayStartBitNr = value;
				// Relabelling needs a full rebuild, which also resets the mask to "0".
				initializeBits(_bitdescription);
			}
		}

		[Category("Appearance"),Description("Value contained in the control (in binary or hex format)")]
		public string Value
		{
			get
			{
				return ncb_value.Value;
			}
			set
			{
				ncb_value.Value = value;
				updateCheckBoxes();
			}
		}

		public UInt32 UInt32Value
		{
			get
			{
				return ncb_value.UInt32Value;
			}
			set
			{
				ncb_value.UInt32Value = value;
				updateCheckBoxes();
			}
		}

		public UInt64 ULong64Value
		{
			get
			{
				return ncb_value.ULong64Value;
			}
			set
			{
				ncb_value.ULong64Value = value;
				updateCheckBoxes();
			}
		}

		[Category("Appearance"),Description("Mask contained in the control")]
		public string Mask
		{
			get
			{
				// Always returns the binary string, whatever DisplayCoding is, while the setter
				// parses its input in DisplayCoding.
				return BinMask;
			}
			set
			{
				BinMask = value;
			}
		}
		public UInt32 UInt32Mask
		{
			get
			{
				return Convert.ToUInt32(BinMask,2);
			}
			set
			{
				// The number becomes a bit string and is then converted into the current display
				// coding, because the BinMask setter parses in that coding and turns it back into
				// binary.
				BinMask = toDisplayCoding(NumericValueEditPanel.UINT32ToBin(value));
			}
		}
		public UInt64 ULong64Mask
		{
			get
			{
				return Convert.ToUInt64(BinMask,2);
			}
			set
			{
				BinMask = toDisplayCoding(NumericValueEditPanel.ULONG64ToBin(value));
			}
		}

		[Category("Behavior")]
		public bool ReadOnly
		{
			get
			{
				return this.readOnly;
			}
			set
			{
				this.readOnly = value;
				// Both the bit boxes and the value field are disabled together; AppearDisabled
				// comes from the base group box.
				foreach(CheckBox child in bitcb)
				{
					child.Enabled = !readOnly;
				}
				// set ncb_value readOnly
				ncb_value.Enabled = ! readOnly;
				this.AppearDisabled = readOnly;
			}
		}

		/// <summary>
		/// Index i is bit i (bitcb[0] is bit 0); an index outside the boxes is silently ignored.
		/// </summary>
		protected void enableChild(bool enable,int index)
		{
			int se_length = bitcb.Length;
			if ((index >= 0)&&(index < se_length))
			{
				bitcb[index].Enabled= enable;
			} // if
		} // method

		/// <summary>
		/// Binary mask with the highest bit leftmost; after each set it is brought to the count of
		/// bit boxes, and '1' marks a read/write bit.
		/// </summary>
		private string _binmask = "0";
		private string BinMask
		{
			get
			{
				return _binmask;
			}
			set
			{
				// tmp stays null when the validator rejects the text, and then any failure inside
				// the helpers becomes the FormatException below.
				string tmp = null;
				try
				{
					switch (this.ncb_value.DisplayCoding)
					{
						case NUMERIC_VALUE_TEXTBOX_CODING.BIN:
							if (Tools.HelperFunctions.ValueIsBin(value)) tmp = value;
							break;
						case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
							if (Tools.HelperFunctions.ValueIsHex(value)) tmp = Tools.HelperFunctions.HexStringToBinaryString(value);
							break;
						case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
							if (Tools.HelperFunctions.ValueIsDec(value)) tmp = Tools.HelperFunctions.DecStringToBinaryString(value);
							break;
					}
					if (tmp==null) throw new Exception();
				}
				catch(System.Exception)
				{
					throw new System.FormatException("illegal format for a mask use 10101b or 0x1234");
				}
				// Fitting the string to the box count lets updateCheckBoxesMask index it one
				// character per box.
				tmp = Tools.HelperFunctions.SetToBitLength(tmp,bitcb.Length);

				// MaskChanged fires only on a real change, but recolouring always runs, so freshly
				// rebuilt boxes get coloured even when the mask text is unchanged.
				if (_binmask.CompareTo(tmp)!=0)
				{
					this._binmask = tmp;
					if (MaskChanged!=null)
						MaskChanged(this,new System.EventArgs());
				}
				updateCheckBoxesMask();
			}
		}

		[Category("Appearance")]
		public NUMERIC_VALUE_TEXTBOX_CODING DisplayCoding
		{
			get
			{
				return ncb_value.DisplayCoding;
			}
			set
			{
				ncb_value.DisplayCoding = value;
			}
		}

		[Category("Behavior"),DefaultValue(0)]
		public new int TabIndex
		{
			get
			{
				return this.ncb_value.TabIndex;
			}
			set
			{
				base.TabIndex = value;
				this.ncb_value.TabIndex = value;
			}
		}


		#endregion




		#region workers
		/// <summary>
		/// Set while boxes are refreshed from the value, so their CheckedChanged events do not
		/// write back into the panel.
		/// </summary>
		private bool updating = false;

		/// <summary>
		/// A bit string in the value field's coding, the form the BinMask setter reads.
		/// </summary>
		private string toDisplayCoding(string bits)
		{
			switch (this.ncb_value.DisplayCoding)
			{
				case NUMERIC_VALUE_TEXTBOX_CODING.HEX:
					return Tools.HelperFunctions.BinStringToHexString(bits);
				case NUMERIC_VALUE_TEXTBOX_CODING.DEC:
					return Tools.HelperFunctions.BinStringToDecString(bits);
			}
			return bits;
		}


		private void InitializeComponent()
		{
			this.ncb_value = new NumericValueEditPanel();
			this.p_bits = new System.Windows.Forms.Panel();
			this.SuspendLayout();

			// ncb_value
			this.ncb_value.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
			this.ncb_value.Dock = DockStyle.Top;
			this.ncb_value.Name = "ncb_value";
			this.ncb_value.Size = new System.Drawing.Size(280, 21);
			this.ncb_value.TabIndex = 0;
			this.ncb_value.Value = "00000000000000000000000000000000";

			// p_bits
			this.p_bits.AutoScroll = true;
			this.p_bits.BorderStyle = BorderStyle.Fixed3D;
			this.p_bits.Dock = DockStyle.Fill;
			this.p_bits.DockPadding.Left = 8;
			this.p_bits.DockPadding.Top = 8;
			this.p_bits.Location = new System.Drawing.Point(0, 21);
			this.p_bits.Name = "p_bits";
			this.p_bits.Size = new System.Drawing.Size(280, 91);
			this.p_bits.TabIndex = 1;


			// BitValueGroupBox
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.p_bits,this.ncb_value});
			this.Name = "BitValueGroupBox";
			this.Size = new System.Drawing.Size(280, 112);
			this.ResumeLayout(false);
		}

		private void ncb_valueChanged (object sender, System.EventArgs e)
		{
			updateCheckBoxes();
			if (ValueChanged!=null) 
				ValueChanged(this,new System.EventArgs());
		}
		
		private void updateCheckBoxes()
		{
			updating = true;

			// The leftmost character maps to the last box, so the rightmost is bit 0. With 3 boxes
			// and "101", boxes 2 and 0 are checked and box 1 is not. This needs BinaryValue to
			// have at least as many characters as there are boxes.
			string binval = ncb_value.BinaryValue;
			for(int i = 0 ;i < bitcb.Length ; i++)
			{
				bitcb[bitcb.Length-i-1].Checked = binval[i]=='1' ? true : false;
			}
			updating = false;
		}
		/// <summary>
		/// Each '1' paints its box in the RW colour and ticks its RW menu item; each '0' restores
		/// the default look. The value field then shows all default, all RW or mixed; mask "10"
		/// gives the mixed colour.
		/// </summary>
		private void updateCheckBoxesMask()
		{
			string mask = BinMask;

			int nrofRW = 0;
			int nrofDef = 0;
			int invidx = 0;
			for(int i = 0 ;i < bitcb.Length ; i++)
			{
				invidx = bitcb.Length-i-1;
				if (mask[i]=='1')
				{
					bitcb[invidx].BackColor = BackColorRWMask;
					mi_defaults[invidx].Checked = false;
					mi_rws[invidx].Checked= true;
					nrofRW++;
				}
				else
				{
					bitcb[invidx].BackColor = System.Drawing.SystemColors.Control;
					mi_defaults[invidx].Checked = true;
					mi_rws[invidx].Checked = false;
					nrofDef++;
				}
			}
			
			if (nrofRW ==0 && nrofDef >0)
			{
				ncb_value.BackColor = System.Drawing.SystemColors.Window;
			}
			else if (nrofDef ==0 && nrofRW >0)
			{
				ncb_value.BackColor = this.BackColorRWMask;
			}
			else
			{
				ncb_value.BackColor = this.BackColorMixedMask;
			}
		}
		#endregion

		#region appearance

		/// <summary>
		/// Ignored during a refresh; otherwise the matching box flips its own character, counted
		/// from the right, in the panel's binary value and ValueChanged is raised here.
		/// </summary>
		private void checkbox_change(object sender, System.EventArgs e)
		{
			if (updating) return;
			for(int i = 0;i < bitcb.Length;i++)
			{
				if (sender == this.bitcb[i])
				{
					char[]c = ncb_value.BinaryValue.ToCharArray();
					c[c.Length-1-i] = bitcb[i].Checked ? '1' : '0';
					ncb_value.BinaryValue = new String(c);
					if (ValueChanged!=null) 
						ValueChanged(this,new System.EventArgs());
				} // if
			}// for
		} // checkbox_change()

		/// <summary>
		/// Clears this bit in the mask; with mask "11", choosing default on box 0 gives "10". The
		/// result is put into display coding because the BinMask setter parses in that coding.
		/// </summary>
		private void mi_default_click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < this.mi_defaults.Length; i++)
			{
				if (sender == mi_defaults[i])
				{
					char[]c = this.BinMask.ToCharArray();
					c[c.Length-1-i] = '0';
					this.BinMask = toDisplayCoding(new String(c));
				} // if
			} // for
		}

		/// <summary>
		/// Sets this bit in the mask the same way; with mask "00", choosing RW on box 1 gives "10".
		/// </summary>
		private void mi_rw_click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < this.mi_rws.Length; i++)
			{
				if (sender == mi_rws[i])
				{
					char[]c = this.BinMask.ToCharArray();
					c[c.Length-1-i] = '1';
					this.BinMask = toDisplayCoding(new String(c));
				} // if
			} // for
		}

		/// <summary>
		/// Parallel arrays: index i holds the box and the two menu items for bit i.
		/// </summary>
		CheckBox[] bitcb = null;
		MenuItem[] mi_defaults = null;
		MenuItem[] mi_rws = null;

		private void initializeBits(string[] bits)
		{
			// A null or empty list is rejected before any existing boxes are touched.
			if(bits==null) throw new Exception("At least one bit has to be set for this control");
			if(bits.Length ==0) throw new Exception("At least one bit has to be set for this control");
			
			p_bits.SuspendLayout();

			this._bitdescription = bits;
			// The old boxes and their menus are released before the new ones are built.
			if (bitcb != null)
			{
				// Controls.Clear below only detaches the old boxes, so they and their menus are
				// disposed here.
				foreach (CheckBox old in bitcb)
				{
					old.ContextMenu.Dispose();
					old.Dispose();
				}
			}
			bitcb = new CheckBox[bits.Length];
			mi_defaults = new MenuItem[bits.Length];
			mi_rws = new MenuItem[bits.Length];

			this.p_bits.Controls.Clear();

			for(int i = 0 ; i < bits.Length; i++)
			{
				bitcb[i] = new CheckBox();
				// Label is the description plus the shifted bit number, e.g. "name (Bit 3)" for i
				// = 3 with start 0.
				bitcb[i].Text = bits[i] + " (Bit "+ (i+this.DisplayStartBitNr).ToString()+")";
				bitcb[i].Size = new System.Drawing.Size(50,16);
				bitcb[i].Dock = DockStyle.Top;
				// Boxes are left out of the tab order, so keyboard focus moves through the value
				// field.
				bitcb[i].TabStop = false;
				bitcb[i].Enabled = !this.ReadOnly;

				// context menu for the bit
				ContextMenu rclickmenu = new ContextMenu();
				mi_defaults[i] = new MenuItem(ValueGroupBox.DEF_MASK_TEXT);
				mi_defaults[i].Click+=new EventHandler(mi_default_click);
				mi_rws[i] = new MenuItem(ValueGroupBox.RW_MASK_TEXT);
				mi_rws[i].Click+= new EventHandler(mi_rw_click);
				//
				rclickmenu.MenuItems.Add(mi_rws[i]);
				rclickmenu.MenuItems.Add(mi_defaults[i]);
				//
				bitcb[i].ContextMenu = rclickmenu;

				bitcb[i].CheckedChanged+=new EventHandler(checkbox_change);
				this.p_bits.Controls.Add(bitcb[i]);
			}
			
			//
			BinMask = "0";
			ncb_value.SignificantBits = bits.Length;
			p_bits.ResumeLayout(true);
			//
		}
		#endregion
	}
}
