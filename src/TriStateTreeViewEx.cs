/*
 * Adds a cancellable ClickCheck event to the tri-state tree view. It is raised on each click with
 * the node under the mouse, and lets handlers suppress the base click handling.
 */
using System;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	public class TriStateTreeViewEx : TriStateTreeView
	{

		private System.Windows.Forms.TreeViewCancelEventHandler ClickCheckEvent = null;

		public TriStateTreeViewEx() : base()
		{
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		protected override void OnClick(EventArgs e)
		{
			System.Windows.Forms.TreeViewCancelEventArgs args = null;

			if (ClickCheckEvent != null)
			{
				// The node is the one under the current cursor position. It can be null when the
				// click is not on a node.
				TreeNode tn = GetNodeAt(PointToClient(System.Windows.Forms.Control.MousePosition));

				args = new System.Windows.Forms.TreeViewCancelEventArgs(tn,false,TreeViewAction.Unknown);
				ClickCheckEvent(this, args);
			}

			// The base click runs when nobody is subscribed, or when no handler set Cancel.
			if (args==null || args.Cancel==false)
				base.OnClick(e);			
		}

	    public event System.Windows.Forms.TreeViewCancelEventHandler ClickCheck
		{
			add { ClickCheckEvent+=value; }
		    remove { ClickCheckEvent-=value; }
		}

	}
}
