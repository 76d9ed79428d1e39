using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Tree whose nodes show a box with three states in their StateImageIndex: 0 unchecked,
	/// 1 checked, 2 mixed (a node without one counts as unchecked). A click on a box checks or
	/// clears the node and its descendants, and the ancestors follow their children.
	/// </summary>
	public class TriStateTreeView : TreeView
	{
		private const int UNCHECKED = 0;
		private const int CHECKED = 1;
		private const int MIXED = 2;

		private ImageList stateImages = new ImageList();

		public TriStateTreeView() : base()
		{
			// normal, checked, and checked plus inactive for mixed
			ButtonState[] states = new ButtonState[] { ButtonState.Normal, ButtonState.Checked, ButtonState.Checked | ButtonState.Inactive };
			stateImages.ImageSize = new Size(13, 13);
			foreach (ButtonState state in states)
			{
				Bitmap box = new Bitmap(13, 13);
				using (Graphics g = Graphics.FromImage(box))
				{
					ControlPaint.DrawCheckBox(g, 0, 0, 13, 13, state);
				}
				stateImages.Images.Add(box);
			}
			this.StateImageList = stateImages;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				stateImages.Dispose();
			}
			base.Dispose( disposing );
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			// Only a click on a node's box changes a state.
			TreeViewHitTestInfo hit = HitTest(PointToClient(System.Windows.Forms.Control.MousePosition));
			if (hit.Node == null || hit.Location != TreeViewHitTestLocations.StateImage)
				return;

			int state = (hit.Node.StateImageIndex == CHECKED) ? UNCHECKED : CHECKED;
			setStateDown(hit.Node, state);
			for (TreeNode parent = hit.Node.Parent; parent != null; parent = parent.Parent)
			{
				parent.StateImageIndex = childrenState(parent);
			}
		}

		private void setStateDown(TreeNode node, int state)
		{
			node.StateImageIndex = state;
			foreach (TreeNode child in node.Nodes)
				setStateDown(child, state);
		}

		private int childrenState(TreeNode node)
		{
			bool allChecked = true;
			bool allUnchecked = true;
			foreach (TreeNode child in node.Nodes)
			{
				int state = (child.StateImageIndex < 0) ? UNCHECKED : child.StateImageIndex;
				allChecked &= state == CHECKED;
				allUnchecked &= state == UNCHECKED;
			}
			if (allChecked)
				return CHECKED;
			return allUnchecked ? UNCHECKED : MIXED;
		}
	}
}
