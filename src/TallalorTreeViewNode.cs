/*
 * Each node pairs one display control with a 9 by 9 expand/collapse box and an ordered list of
 * child nodes, and relays structure changes upward through internal events. A parent subscribes to
 * each child's three internal events when the child is added and re-raises them with the original
 * sender. The chain ends at whatever subscribes to the top-level nodes, which then re-lays out the
 * whole tree. Collapsing only changes visibility and the box's glyph; positions and disposal are
 * handled by the subscriber and by Remove.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	public class TallalorTreeViewNode : IComparable,IEnumerable
	{
		#region Events
		/// <summary>
		/// Raised by this node for its own changes and re-raised for any descendant's, so a single
		/// subscription on a top-level node covers its whole subtree.
		/// </summary>
		internal event EventHandler iChildNodeAdded;
		internal event EventHandler iChildNodeRemoved;
		internal event EventHandler iChildNodeExpandChanged;
		public event EventHandler NodeExpanded;
		#endregion

		#region members exposed to TallalorTreeView
		/// <summary>
		/// Owned by the node: Remove on the parent disposes it along with the plus/minus box.
		/// </summary>
		internal Control control = null;
		internal ArrayList innernodes = new ArrayList(20);
		internal int layer = 0;
		/// <summary>
		/// Its Visible state is managed both here, true while there are children, and by the tree
		/// layout, which also hides it when an ancestor is collapsed.
		/// </summary>
		internal PlusMinusPanel plusminus = null;
		#endregion
	
		#region internal data
		/// <summary>
		/// The three handler lists stay index-aligned with innernodes, so Remove can find the exact
		/// delegate instances that were subscribed to a given child.
		/// </summary>
		private ArrayList addHandler = new ArrayList(20);
		private ArrayList removeHandler = new ArrayList(20);
		private ArrayList expandChangeHandler = new ArrayList(20);
		/// <summary>
		/// Nodes start expanded, so their children show as soon as they are added.
		/// </summary>
		private bool expanded = true;
		#endregion
	
		public TallalorTreeViewNode()
		{
			this.control = new Label();
			((Label)this.control).Text="";
			this.initPlusMinus();
		}
		public TallalorTreeViewNode(Control control)
		{
			this.control = control;
			this.initPlusMinus();
		}
		
		#region initialize
		private void initPlusMinus()
		{
			//initialize plus minus visual
			plusminus = new PlusMinusPanel();
			// Hidden until the first child is added.
			plusminus.Visible=false;
			plusminus.Click += new EventHandler(PlusMinusClickHandler);
			updatePlusMinus();
		}
		#endregion

		#region Properties
		public Control InnerControl
		{
			get
			{
				return this.control;
			}
			set
			{
				// Clearing Parent drops the old control from the view's Controls. On the next
				// layout that view sees the new control missing from its Controls and adds it.
				if(value != this.control)
				{
					//replace! The old control leaves the view it was shown in.
					this.control.Parent = null;
					this.control = value;
					//...update display
					if(this.iChildNodeAdded != null)
					{
						this.iChildNodeAdded(this,new EventArgs());
					}
				}
			}
		}
		
		[Description("Gets or sets the state the node is displayed (expanded or collapsed).")]
		[Category("Behavior")]
		public bool Expanded
		{
			get
			{
				return expanded;
			}
			set
			{
				if(expanded != value)
				{
					// The glyph is updated before the notifications, so handlers see the new
					// state.
					expanded = value;
					updatePlusMinus();
					
					//update display
					this.childNodeExpandChanged_Handler(this,new EventArgs());
					
					if(this.NodeExpanded != null)
					{
						this.NodeExpanded(this,new EventArgs());
					}
				}
			}
		}
		private void updatePlusMinus()
		{
			//update plus minus visual
			this.plusminus.Plus = ! expanded;
		}

		#endregion

		#region Properties - Methods for Tree
		/// <summary>
		/// Adds all children silently, then raises a single notification, giving one relayout
		/// instead of one per child.
		/// </summary>
		public void AddRange(TallalorTreeViewNode[] childs)
		{
			if(childs == null)
			{
				return;
			}

			foreach(TallalorTreeViewNode child in childs)
			{
				this.Add(child,false);
			}

			//update display
			if(this.iChildNodeAdded != null)
			{
				this.iChildNodeAdded(this,new EventArgs());
			}
		}

		public void Add(TallalorTreeViewNode child)
		{
			this.Add(child,true);
		}
		private void Add(TallalorTreeViewNode child,bool update_after_add)
		{
			//store node
			innernodes.Add(child);

			//hook up events
			addHandler.Add(new EventHandler(iChildNodeAdded_Handler));
			removeHandler.Add(new EventHandler(iChildNodeRemoved_Handler));
			expandChangeHandler.Add(new EventHandler(childNodeExpandChanged_Handler));

			//event handlers
			child.iChildNodeAdded += (EventHandler)addHandler[addHandler.Count-1];
			child.iChildNodeRemoved += (EventHandler)removeHandler[removeHandler.Count-1];
			child.iChildNodeExpandChanged += (EventHandler)expandChangeHandler[expandChangeHandler.Count-1];

			//...update plusminus visual
			this.plusminus.Visible = true;

			//update display
			if(update_after_add && this.iChildNodeAdded != null)
			{
				this.iChildNodeAdded(this,new EventArgs());
			}
		}

		public void Remove(TallalorTreeViewNode child)
		{
			Remove(child,true);
		}
		private void Remove(TallalorTreeViewNode child,bool update_after_remove)
		{
			// The index is read before removal because it also locates the matching delegates in
			// the three handler lists.
			int i = innernodes.IndexOf(child);
			if(i == -1)
			{
				return;
			}

			//remove node
			innernodes.Remove(child);

			//unhook events
			child.iChildNodeAdded -= (EventHandler)addHandler[i];
			// Removing a delegate needs the same instance that was added, which is why the
			// instances are kept in the lists.
			child.iChildNodeRemoved -= (EventHandler)removeHandler[i];
			child.iChildNodeExpandChanged -= (EventHandler)expandChangeHandler[i];

			//remove display stuff
			child.control.Dispose();
			child.plusminus.Dispose();
			// Unhooked above, so the descendants go without raising anything here.
			child.Clear();

			//remove event stuff
			addHandler.RemoveAt(i);
			removeHandler.RemoveAt(i);
			expandChangeHandler.RemoveAt(i);

			//...Update plus minus-visual
			this.plusminus.Visible = (this.innernodes.Count > 0);

			if(update_after_remove && this.iChildNodeRemoved != null)
			{
				this.iChildNodeRemoved(this,new EventArgs());
			}
		}
		/// <summary>
		/// Walks backwards so removal does not shift the indexes still to be visited, then raises
		/// one notification for the whole batch.
		/// </summary>
		public void Clear()
		{
			for(int i = innernodes.Count-1;i >= 0;i--)
			{
				TallalorTreeViewNode child = (TallalorTreeViewNode)innernodes[i];
				Remove(child,false);
				child.Clear();
			}
			if(this.iChildNodeRemoved != null)
			{
				this.iChildNodeRemoved(this,new EventArgs());
			}
		}
		#endregion

		#region Data manipulations (events from child nodes captured)
		/// <summary>
		/// The sender is passed through unchanged, so the top subscriber receives the node where
		/// the change began.
		/// </summary>
		private void iChildNodeAdded_Handler(object sender, System.EventArgs e)
		{
			if(this.iChildNodeAdded != null)
			{
				this.iChildNodeAdded(sender,e);
			}
		}
		private void iChildNodeRemoved_Handler(object sender, System.EventArgs e)
		{
			if(this.iChildNodeRemoved != null)
			{
				this.iChildNodeRemoved(sender,e);
			}
		}
		private void childNodeExpandChanged_Handler(object sender, System.EventArgs e)
		{
			if(this.iChildNodeExpandChanged != null)
			{
				this.iChildNodeExpandChanged(sender,e);
			}
		}
		#endregion

		#region Handler for PlusMinus-Clicks
		/// <summary>
		/// Routes through the Expanded property so the glyph update and both notifications happen
		/// on a click too.
		/// </summary>
		private void PlusMinusClickHandler(object sender, System.EventArgs e)
		{
			//for expand state property:
			this.Expanded = !this.Expanded;
		}
		#endregion

		
		/// <summary>
		/// Sorts depth-first with CompareTo, so every level ends up ordered by control text.
		/// </summary>
		internal void sort()
		{
			innernodes.Sort();
			foreach(TallalorTreeViewNode node in innernodes)
			{
				node.sort();
			}
		}

		#region IComparable Members
		/// <summary>
		/// Only nodes of exactly the same runtime type can be compared; a subclass instance and a
		/// base instance throw.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			if(obj.GetType() != this.GetType())
			{
				throw new ArgumentException("object of different types not supported to be compared.");
			}
			// Uses the culture-sensitive string comparison on the two controls' Text.
			return control.Text.CompareTo(((TallalorTreeViewNode)obj).control.Text);
		}
		#endregion

		#region IEnumerable Members
		public IEnumerator GetEnumerator()
		{
			return innernodes.GetEnumerator();
		}
		#endregion
	
		#region Plus-Minus-Visual
		/// <summary>
		/// A 9 by 9 panel: a one-pixel border plus a horizontal bar, with a vertical bar added when
		/// collapsed.
		/// </summary>
		internal class PlusMinusPanel : Panel
		{	
			#region  internal data
			private bool plus = false;
			#endregion

			public PlusMinusPanel()
			{
				//set dimensions
				this.Width = 9;
				this.Height = 9;
			}
			#region properties
			public bool Plus
			{
				get
				{
					return plus;
				}
				set
				{
					if(plus != value)
					{
						plus = value;

						//update display
						this.Invalidate();
					}
				}
			}
			#endregion
			protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
			{
				base.OnPaint(e);

				//draw background
				e.Graphics.DrawLine(Pens.DarkGray,0,0,this.ClientSize.Width-1,0);
				e.Graphics.DrawLine(Pens.DarkGray,0,0,0,this.ClientSize.Height-1);
				e.Graphics.DrawLine(Pens.DarkGray,this.ClientSize.Width-1,0,this.ClientSize.Width-1,this.ClientSize.Height-1);
				e.Graphics.DrawLine(Pens.DarkGray,0,this.ClientSize.Height-1,this.ClientSize.Width-1,this.ClientSize.Height-1);
								
				//draw +-icon
				e.Graphics.DrawLine(Pens.Black,2,4,6,4);
				// Plus is the inverse of Expanded, so the cross shows a collapsed node.
				if(this.plus)
				{
					e.Graphics.DrawLine(Pens.Black,4,2,4,6);
				}
			}
		}
	
		#endregion
	}
}
