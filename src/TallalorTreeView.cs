using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
	/// <summary>
	/// Hosts arbitrary controls as tree nodes and places them itself in one vertical column. It
	/// reports the pixel height the visible nodes need through DesiredHeight, so a host can size
	/// it.
	/// </summary>
	public class TallalorTreeView : System.Windows.Forms.UserControl 
	{
		private System.ComponentModel.Container components = null;
		public event EventHandler DesiredHeightChanged;
		private int desiredHeight=0;
		private const int control_plusminus_y_dist = 3;
		private bool sortview = false;
		private ArrayList innernodes = new ArrayList(20);
		/// <summary>
		/// Parallel to innernodes: entry i holds the delegates hooked onto innernodes[i], so Remove
		/// finds them by the same index.
		/// </summary>
		private ArrayList addHandler = new ArrayList(20);
		private ArrayList removeHandler = new ArrayList(20);
		private ArrayList expandChangeHandler = new ArrayList(20);
		/// <summary>
		/// Flat list of points where each consecutive pair is one dotted segment. OnPaint reads
		/// entries i and i+1 together, so points must always be added two at a time.
		/// </summary>
		private ArrayList lines = new ArrayList(100);
		private bool ShowRootLines = true;
		private int level_x_dist = 16;
		private int control_y_dist = 0;
		/// <summary>
		/// Holds the negated value given to ManualScrollPosition.
		/// </summary>
		private int manualScrollPosition = 0;
		private int top_y_pos = 2;

		public TallalorTreeView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			base.SetStyle(ControlStyles.ResizeRedraw, true);
			base.SetStyle(ControlStyles.UserPaint, true);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			base.SetStyle(ControlStyles.DoubleBuffer, true);
			//track clicking and doubleclicking
			base.SetStyle(ControlStyles.StandardClick, true);
			base.SetStyle(ControlStyles.StandardDoubleClick, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TallalorTreeView
			// 
			this.Name = "TallalorTreeView";
			this.Size = new System.Drawing.Size(664, 440);

		}
		#endregion

		#region Events
		/// <summary>
		/// Raises DesiredHeightChanged only when the value really changes.
		/// </summary>
		public int DesiredHeight
		{
			get
			{
				return this.desiredHeight;
			}
			set
			{
				if(value != this.desiredHeight)
				{
					this.desiredHeight = value;
					if(this.DesiredHeightChanged != null)
					{
						this.DesiredHeightChanged(this,new System.EventArgs());
					}
				}
			}
		}
		#endregion

		#region Properties
		[Category("Behavior")]
		[Description("Sort nodes comparing all childs to display them.")]
		public bool SortView
		{
			get
			{
				return sortview;
			}
			set
			{
				sortview = value;
			}
		}
		#endregion

		#region Methods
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

			//update
			iChildNodeAdded_Handler(this,null);
		}

		public void Add(TallalorTreeViewNode child)
		{
			Add(child,true);
		}

		private void Add(TallalorTreeViewNode child, bool update_after_add)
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

			//update
			if(update_after_add)
			{
				iChildNodeAdded_Handler(this,null);
			}
		}

		public void Remove(TallalorTreeViewNode child)
		{
			Remove(child,true);
		}

		private void Remove(TallalorTreeViewNode child, bool update_after_remove)
		{
			// The index must be taken before the node leaves innernodes, because it is also the
			// slot of the node's delegates in the three handler lists.
			int i = innernodes.IndexOf(child);
			if(i == -1)
			{
				return;
			}

			//remove node
			innernodes.Remove(child);

			//unhook events
			child.iChildNodeAdded -= (EventHandler)addHandler[i];
			child.iChildNodeRemoved -= (EventHandler)removeHandler[i];
			child.iChildNodeExpandChanged -= (EventHandler)expandChangeHandler[i];
			
			//remove event stuff
			addHandler.RemoveAt(i);
			removeHandler.RemoveAt(i);
			expandChangeHandler.RemoveAt(i);

			//remove display stuff
			base.Controls.Remove(child.control);
			base.Controls.Remove(child.plusminus);
			child.control.Dispose();
			child.plusminus.Dispose();
			// The child is unhooked, so removing its descendants raises nothing here.
			child.Clear();

			if(update_after_remove)
			{
				iChildNodeRemoved_Handler(this,null);
			}
		}

		public void Clear()
		{
			if(base.ContainsFocus)
			{
				//set focus onto self, that we do not keep focus on a child which will be deleted 
				//(see focus effect on renaming devices in DataView-tree)
				base.Focus();
			}
			
			// Walks backwards so removing an entry never shifts an index still to be visited.
			for(int i = innernodes.Count-1;i >= 0;i--)
			{
				TallalorTreeViewNode child = (TallalorTreeViewNode)innernodes[i];
				// Remove unhooks the child first, so the removal events raised by child.Clear do
				// not each trigger a relayout here; the single update comes after the loop.
				Remove(child,false);
				child.Clear();
			}
			iChildNodeRemoved_Handler(this,null);
		}
		#endregion

		#region Data manipulations
		private void iChildNodeAdded_Handler(object sender, System.EventArgs e)
		{
			updateDisplay();
		}
		private void iChildNodeRemoved_Handler(object sender, System.EventArgs e)
		{
			updateDisplay();
		}
		/// <summary>
		/// Relayout after an expand or collapse, without sorting. The content height is the lowest
		/// Y the shown nodes reach; hidden controls keep a position but take no room.
		/// </summary>
		private void childNodeExpandChanged_Handler(object sender, System.EventArgs e)
		{
			//ok, this code duplicates some part of updateDisplay, but will be applied only in one case (if a node has been expanded/collapsed)
			int val = top_y_pos;
			int dum;
			this.DesiredHeight = this.drawNodes(innernodes,0,ref val,out dum,true);
		}
		#endregion

		#region Properties2
		public int ManualScrollPosition
		{
			get
			{
				return this.manualScrollPosition;
			}
			set
			{
				// Stored negated and added to every Y, so a value of 30 shifts all content 30
				// pixels up. The getter returns the negated value.
				this.manualScrollPosition = -value;
				updateDisplay();
				base.Invalidate();
			}
		}
		#endregion

		#region drawing
		/// <summary>
		/// Recursively places the nodes of one level from ypos downward. ypos advances only past
		/// shown nodes. add_or_show false hides the whole subtree, and it is still walked so nested
		/// controls get hidden too. lastchildpos gets the Y of the last shown node, or 0 if none is
		/// shown. Returns the lowest Y reached.
		/// </summary>
		private int drawNodes(ArrayList innernodes, int level, ref int ypos, out int lastchildpos, bool add_or_show)
		{
			try
			{
				base.SuspendLayout();
				int maxchildpos = 0;

				//recalculate line set
				if(level == 0)
				{
					//recalculate
					lines.Clear();
				}

				int top_y = ypos;
				lastchildpos = 0;
		
				// Indentation grows 16 pixels per level: level 0 gives x 21 with the box at 7,
				// level 1 gives x 37 with the box at 23.
				int pos_x = this.level_x_dist*(level+1) + 5;
				foreach(TallalorTreeViewNode node in innernodes)
				{
					int mylastpos = ypos;

					//position node
					node.control.Location = new Point(pos_x + this.AutoScrollPosition.X,ypos + this.AutoScrollPosition.Y + this.ManualScrollPosition);
					node.layer = level;
					//position plusminus
					node.plusminus.Location = new Point(pos_x-14 + this.AutoScrollPosition.X, ypos + control_plusminus_y_dist + this.AutoScrollPosition.Y + this.ManualScrollPosition);
					// A new node is added hidden; the mode below decides whether it becomes
					// visible.
					if(base.Controls.IndexOf(node.control) == -1)
					{
						//node is new
						//first make them invisible
						node.control.Visible = false;
						node.plusminus.Visible = false;
						//then add them to the control
						base.Controls.AddRange(new Control[] {node.control, node.plusminus});
					}
					
					if(add_or_show)
					{
						//add-mode with make all related controls visible.
						
						lastchildpos = ypos;
						node.control.Visible = true;
						if(node.innernodes.Count>0)
						{
							node.plusminus.Visible = true;
						}
					
						//create a line dump
						if(ShowRootLines || level > 0)
						{
							//line as a set of points
							//left handle middle
							lines.Add(new Point(pos_x-10,ypos+4+control_plusminus_y_dist));
							//right handle middle
							lines.Add(new Point(pos_x,ypos+4+control_plusminus_y_dist));
						}

						ypos += node.control.Height + control_y_dist;
					}
					else
					{
						//hide-mode will make the node invisible.
						node.control.Visible = false;
						//as there is no expand flag given, all plus/minus-buttons will be invisible
						node.plusminus.Visible = false;
					}
					int childpos;
					// Children are shown only when this node is expanded and is itself shown.
					maxchildpos = this.drawNodes(node.innernodes, level + 1, ref ypos, out childpos, node.Expanded && add_or_show);
					// Draws the vertical connector only when at least one child below this node is
					// shown.
					if(childpos > mylastpos)
					{
						//connecting line between root-node and last child node
						lines.Add(new Point(pos_x + 6,mylastpos));
						lines.Add(new Point(pos_x + 6,childpos+4+control_plusminus_y_dist));
					}
				}
				// One vertical line joins the first and the last root node.
				if(ShowRootLines && level == 0 &&innernodes.Count > 0)
				{
					//connecting line between these nodes (recycled than as far as this is level 0)
					lines.Add(new Point(pos_x-14+4, top_y+4+control_plusminus_y_dist));
					lines.Add(new Point(pos_x-14+4,((TallalorTreeViewNode)innernodes[innernodes.Count-1]).control.Location.Y+4+control_plusminus_y_dist - this.AutoScrollPosition.Y - this.ManualScrollPosition));
				}
				// Only the top-level call repaints, so the recursion causes a single invalidate.
				if(level == 0)
				{
					//redraw!
					base.Invalidate();
				}

				return Math.Max(maxchildpos,ypos);
			}
			finally
			{
				base.ResumeLayout();
			}
		}

		private void updateDisplay()
		{
			if(this.SortView)
			{
				// Sorting compares node texts, so all nodes must be of the same type or CompareTo
				// throws.
				innernodes.Sort();
				foreach(TallalorTreeViewNode node in innernodes)
				{
					node.sort();
				}
			}
			base.SuspendLayout();
			int val = top_y_pos;
			int val2;
			this.DesiredHeight = this.drawNodes(innernodes,0,ref val,out val2,true);
			base.ResumeLayout(true);
		}

		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The connector lines are drawn only on a paint whose clip starts at the top. Any
			// other clip asks for a full repaint instead.
			if(e.ClipRectangle.Y > 0)
			{
				//paint whole rectangle again
				base.Invalidate(false);
				return;
			}
			Pen myPen = new Pen(Color.DarkGray);
			myPen.DashStyle = DashStyle.Dot;
			try
			{
				for(int i=0;i<lines.Count;i+=2)
				{
					e.Graphics.DrawLine(myPen, ((Point)lines[i]).X + this.AutoScrollPosition.X, ((Point)lines[i]).Y + this.AutoScrollPosition.Y + this.ManualScrollPosition, 
						((Point)lines[i+1]).X + this.AutoScrollPosition.X, ((Point)lines[i+1]).Y + this.AutoScrollPosition.Y + this.ManualScrollPosition);
				}
			}
			catch(Exception){}
			myPen.Dispose();
		}
	}
}
