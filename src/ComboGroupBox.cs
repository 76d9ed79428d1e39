/*
 * Offers a fixed list of 2^n named values in a drop-down list, where the selected index is the
 * numeric value, plus one mask integer for the whole control. A widget-wide context menu sets the
 * mask to all default (0) or all read/write (2^SignificantBits - 1), and the Int32Mask setter
 * recolours the combo box and ticks the matching menu item. SignificantBits is derived from the
 * list length; setting it cuts the list or pads it with "unknown" and then goes back through
 * PredefinedValues. The updating flag keeps ValueChanged silent while the list is rebuilt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Summary description for ComboGroupBox.
	/// </summary>
	public class ComboGroupBox : TallalorGroupBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox comboBox1;

		private string[] _values = null;
		/// <summary>
		/// Always the base-2 logarithm of the list length, set in initializeValues.
		/// </summary>
		private int _significantbits;
		private Color backcolorrwmask = Color.LightBlue;
		private Color backcolormixedmask = Color.Yellow;

		/// <summary>
		/// Bit pattern of read/write bits; 0 means all default.
		/// </summary>
		private int _mask = 0;

		private bool updating = false;

		System.Windows.Forms.MenuItem mi_rws= null;
		System.Windows.Forms.MenuItem mi_defaults= null;


		public ComboGroupBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			//
			comboBox1.SelectedIndexChanged+=new EventHandler(comboBox1_index_changed);
			//
			// right-click menu for the whole widget
			ContextMenu rclickmenu = new ContextMenu();
			// Kept as fields so Int32Mask can tick them to match the mask.
			mi_defaults = new MenuItem(ValueGroupBox.DEF_MASK_TEXT);
			mi_defaults.Click+=new EventHandler(mi_default_click);
			mi_rws = new MenuItem(ValueGroupBox.RW_MASK_TEXT);
			mi_rws.Click+= new EventHandler(mi_rw_click);
			//
			rclickmenu.MenuItems.Add(mi_rws);
			rclickmenu.MenuItems.Add(mi_defaults);
			//
			this.ContextMenu = rclickmenu;
			//
			string[] temp = new string[2];
			temp[0] = "default";
			temp[1] = "values";
			// Two entries give one significant bit; this call bypasses PredefinedValues, so
			// updating stays false.
			initializeValues(temp);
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

		[Category("Appearance"),Description("List of values (starting with Bit 0 without gaps), control's significant bits is calculated from count of named values here")]
		public string[] PredefinedValues
		{
			get
			{
				return _values;
			}
			set
			{
				// setting up new values will create wrong indexes, so no events fired during this period!
				updating = true;
				try
				{
					initializeValues(value);
				}
				finally
				{
					updating = false;
				}
			}
		}

		[Category("Appearance")]
		public int SignificantBits
		{
			get
			{
				return _significantbits;
			}
			// Routed through stretchvalues, so the stored bit count changes only when the list is
			// rebuilt; the mask is left as it is.
			set
			{
				// blended values will keep unchanged.
				stretchvalues(value);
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

		[Category("Appearance"),Description("value the control has")]
		public int Int32Value
		{
			get
			{
				// -1 when nothing is selected.
				return comboBox1.SelectedIndex;
			}
			set
			{
				// Only the upper bound is checked here; a value below -1 is rejected by the
				// ComboBox itself.
				if (value < comboBox1.Items.Count)
				{
					comboBox1.SelectedIndex = value;
				}
				else
				{
					throw new System.Exception("value out of range of possible values");
				}
			}
		}

		[Category("Appearance"),Description("Mask contained in the control")]
		public int Int32Mask
		{
			get
			{
				return _mask;
			}
			set
			{
				// MaskChanged fires only on a change, but the colours and ticks are refreshed
				// every time.
				if (value!= _mask)
				{
					this._mask = value;
					if (MaskChanged!=null)
						MaskChanged(this,new System.EventArgs());
				}
				if (_mask == 0)
				{
					comboBox1.BackColor = System.Drawing.SystemColors.Window;
					mi_defaults.Checked = true;
					mi_rws.Checked = false;
				}
				else if (_mask == Math.Pow(2,SignificantBits)-1)
				{
					comboBox1.BackColor = this.BackColorRWMask;
					mi_defaults.Checked = false;
					mi_rws.Checked = true;
				}
				else
				{
					comboBox1.BackColor = this.BackColorMixedMask;
					mi_defaults.Checked = false;
					mi_rws.Checked = false;
				}
			}
		}

		[Category("Behavior"),DefaultValue(0)]
		public new int TabIndex
		{
			get
			{
				return this.comboBox1.TabIndex;
			}
			set
			{
				base.TabIndex = value;
				this.comboBox1.TabIndex = value;
			}
		}
		#endregion

		#region Appearance
		private void InitializeComponent()
		{
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// comboBox1
			// 
			this.comboBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(121, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.Text = "comboBox1";

			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.comboBox1});
			this.Name = "ComboGroupBox";
			this.Size = new System.Drawing.Size(136, 40);
			this.ResumeLayout(false);

		}

		private void mi_default_click(object sender, System.EventArgs e)
		{
			Int32Mask = 0;
		}

		private void mi_rw_click(object sender, System.EventArgs e)
		{
			// With 2 significant bits this sets the mask to 3.
			Int32Mask = (int)Math.Pow(2,SignificantBits) -1;
		}

		private void comboBox1_index_changed(object sender, System.EventArgs e)
		{
			// Silent while the list is being rebuilt through PredefinedValues.
			if( (ValueChanged!=null) && (!updating))
				ValueChanged(this,new System.EventArgs());
		}

		private void initializeValues(string[] values)
		{
			// Rejects lists whose length is not a power of two: 3 entries give log2 1.58, rounded
			// up to 2, and 2^2 = 4 differs, so it throws; 4 entries give 2 bits; 1 entry gives 0
			// bits.
			if(values==null) throw new Exception("At least one bit has to be set for this control");
			if(values.Length ==0) throw new Exception("At least one bit has to be set for this control");
			// check if log 2 range
			double bits = Math.Log(values.Length,2);
			bits = Math.Ceiling(bits);
			if (values.Length != Math.Pow(2,bits))
				throw new Exception("you have to define 2^n values");

			_significantbits = (int)bits;
			_values = values;
			string[] withBit = new string[values.Length];
			for (int i = 0;i < withBit.Length;i++)
			{
				// Each label shows its index as a padded binary number; with 4 values, index 2
				// reads "name (10b)".
				withBit[i] = values[i] + " (" + Tools.HelperFunctions.SetToBitLength(Convert.ToString(i,2),_significantbits)+"b)";
			}
			comboBox1.Items.Clear();
			comboBox1.Items.AddRange(withBit);
			// Selection always restarts at the first entry.
			comboBox1.SelectedIndex = 0;
		}

		/// <summary>
		/// Adjusts the list to 2^sbits entries: from 4 entries, 3 bits give 8 with entries 4 to 7
		/// named "unknown", and 1 bit keeps the first 2. Equal length returns early without
		/// touching the selection.
		/// </summary>
		private void stretchvalues(int sbits)
		{
			int nrofvals = (int)Math.Pow(2,sbits);
			if (nrofvals == _values.Length) return;
			if (nrofvals < _values.Length)
			{
				// cut 
				string[] newvals = new string[nrofvals];
				for(int i = 0;i < nrofvals;i++)
				{
					newvals[i] = _values[i];
				}
				_values = newvals;
			}
			else if (nrofvals > _values.Length)
			{
				// create undefined values
				string[] newvals = new string[nrofvals];
				// copy
				for(int i = 0;i < _values.Length;i++)
				{
					newvals[i] = _values[i];
				}
				for(int i = _values.Length;i < nrofvals;i++)
				{
					newvals[i] = "unknown";
				}
				_values = newvals;
			}
			// The list and the bit count follow the new values, as for PredefinedValues.
			PredefinedValues = _values;
		}

		private void ComboGroupBox_Resize(object sender, System.EventArgs e)
		{
			this.comboBox1.Location = new Point(8,14);
			this.comboBox1.Width = this.Width-2*8;
		}
		#endregion

	}
}
