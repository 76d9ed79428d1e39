/*
 * Lays out a fixed-size dialog with the given datasets listed on the left and a property grid on
 * the right that shows whichever dataset is selected. The constructor hooks the selection handler
 * before it selects the first entry, so the grid is already filled when the form opens, while an
 * empty list leaves the grid blank.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Dialog listing the datasets of a graph by name, with a property grid on the one chosen.
	/// </summary>
	public class GraphDatasetPropertiesForm : System.Windows.Forms.Form
	{
		private ListBox			lb_Datasets = new ListBox();
		private PropertyGrid	pg_Dataset = new PropertyGrid();
		private Button			bu_OK = new Button();
		private Button			bu_Cancel = new Button();

		public GraphDatasetPropertiesForm(ArrayList datasets)
		{
			this.Text = "Dataset Properties";
			this.ClientSize = new Size(440, 300);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			this.lb_Datasets.Bounds = new Rectangle(8, 8, 140, 250);
			// The list shows each dataset through its ToString, which is its Name.
			foreach (GraphDataset ds in datasets)
				this.lb_Datasets.Items.Add(ds);
			this.lb_Datasets.SelectedIndexChanged += new EventHandler(lb_Datasets_SelectedIndexChanged);

			this.pg_Dataset.Bounds = new Rectangle(156, 8, 276, 250);
			this.pg_Dataset.ToolbarVisible = false;

			this.bu_OK.Text = "OK";
			// OK and Cancel only set the DialogResult the form closes with. The grid writes each
			// edit straight into the selected dataset as it is made, so neither button undoes
			// those edits.
			this.bu_OK.DialogResult = DialogResult.OK;
			this.bu_OK.Bounds = new Rectangle(276, 266, 75, 24);
			this.bu_Cancel.Text = "Cancel";
			this.bu_Cancel.DialogResult = DialogResult.Cancel;
			this.bu_Cancel.Bounds = new Rectangle(357, 266, 75, 24);
			this.AcceptButton = this.bu_OK;
			this.CancelButton = this.bu_Cancel;

			this.Controls.AddRange(new Control[] { this.lb_Datasets, this.pg_Dataset, this.bu_OK, this.bu_Cancel });

			if (this.lb_Datasets.Items.Count > 0)
				this.lb_Datasets.SelectedIndex = 0;
		}

		private void lb_Datasets_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.pg_Dataset.SelectedObject = this.lb_Datasets.SelectedItem;
		}
	}
}
