/*
 * Checks layout and behaviour of the table and tree widgets. TallalorTable is tested for shared
 * column positions, width changes with a minimum, fitting a column to its widest control, header
 * painting and clearing. TallalorTreeView is tested for indentation, stacking, collapsing, sorting
 * and how removing nodes or replacing a node's control affects its child controls and their
 * disposal. BackColorTreeView is tested for the colour swatch drawn for each kind of node tag.
 * TriStateTreeViewEx is tested for how clicks on state images change the StateImageIndex of a
 * node, its children and its parent, and for cancelling those clicks through ClickCheck. Positions
 * are read from child controls or from pixels in bitmaps rendered through Hosting.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class TallalorTableTests
    {
        /// <summary>
        /// Builds a row with a label and a text box. These are the two controls that the two
        /// columns of twoColumnTable lay out, and each gets its own width so the tests can tell
        /// whether the table overrides it.
        /// </summary>
        private static TallalorTableRow row(int nameWidth, int valueWidth)
        {
            TallalorTableRow row = new TallalorTableRow();
            Label name = new Label();
            name.Width = nameWidth;
            TextBox value = new TextBox();
            value.Width = valueWidth;
            row.Controls.Add(name);
            row.Controls.Add(value);
            return row;
        }

        /// <summary>
        /// Builds a 400 by 200 table with automatic layout and two columns, 80 and 100 pixels wide.
        /// </summary>
        private static TallalorTable twoColumnTable()
        {
            TallalorTable table = new TallalorTable();
            table.AutoLayout = true;
            table.Size = new Size(400, 200);
            table.ColumnDescriptions.AddRange(new string[] { "Name", "Value" });
            table.ColumnAdd(80);
            table.ColumnAdd(100);
            return table;
        }

        [Fact]
        public void RowsStackAndTheirControlsSitInTheSharedColumns()
        {
            TallalorTable table = twoColumnTable();
            using (Form form = Hosting.Show(table))
            {
                TallalorTableRow first = row(50, 120);
                TallalorTableRow second = row(60, 90);
                table.Controls.Add(first);
                table.Controls.Add(second);

                // Each column starts where the previous one ends: the first at 0, and the second
                // at 0 + 80.
                Assert.Equal(new int[] { 0, 80 }, table.ColumnList.Select(c => c.ColumnStart).ToArray());
                Assert.Equal(first.Bottom, second.Top);
                // The second row's text box is moved to the second column's start. It is also
                // resized from its own 90 to the column's 100.
                Assert.Equal(80, second.Controls[1].Left);
                Assert.Equal(100, second.Controls[1].Width);
                // The total is the sum of the column widths, 80 + 100.
                Assert.Equal(180, table.TotalColWidth);
            }
        }

        [Fact]
        public void ColumnWidthChangeMovesLaterColumnsAndKeepsTheMinimumWidth()
        {
            TallalorTable table = twoColumnTable();
            int changed = 0;
            table.TotalColWidthChanged += delegate { changed++; };
            // Shrinking the 80-pixel column by 100 would give -20, but the width stops at 20. The
            // second column's start follows it to 20.
            table.ColumnWidthChange(0, -100);
            Assert.Equal(20, table.ColumnList[0].ColumnWidth);
            Assert.Equal(20, table.ColumnList[1].ColumnStart);
            table.ColumnWidthChange(0, 30);
            // Widening by 30 brings the first column to 50, and the second column's start moves
            // with it.
            Assert.Equal(50, table.ColumnList[1].ColumnStart);
            // Each of the two width changes raises TotalColWidthChanged once. The table is never
            // shown, so this works without a window handle.
            Assert.Equal(2, changed);
        }

        [Fact]
        public void ColumnRequiredWidthSetFitsTheWidestControl()
        {
            TallalorTable table = twoColumnTable();
            using (Form form = Hosting.Show(table))
            {
                table.Controls.Add(row(50, 120));
                table.Controls.Add(row(60, 90));
                table.ColumnRequiredWidthSet(1);
                // The second column fits the wider of its two text boxes, 120 against 90.
                Assert.Equal(120, table.ColumnList[1].ColumnWidth);
                table.ColumnRequiredWidthSet(0);
                Assert.Equal(60, table.ColumnList[0].ColumnWidth);
                // The first column fits the wider label, 60 against 50, and the second column's
                // start follows to 60.
                Assert.Equal(60, table.ColumnList[1].ColumnStart);
            }
        }

        [Fact]
        public void TheHeaderDrawsEachColumnsDescription()
        {
            TallalorTable table = twoColumnTable();
            using (Form form = Hosting.Show(table))
            {
                TallalorTableHeaderRow header = new TallalorTableHeaderRow();
                header.ForeColor = Color.Red;
                table.Controls.Add(header);
                Bitmap picture = Hosting.Draw(header);
                // Red header text must appear inside each column's span: 0 to 80 and 80 to 180.
                Assert.True(Hosting.Count(picture, new Rectangle(0, 0, 80, header.Height), Color.Red) > 0);
                Assert.True(Hosting.Count(picture, new Rectangle(80, 0, 100, header.Height), Color.Red) > 0);
                // Nothing red is painted between the end of the last column and the table's
                // 400-pixel width.
                Assert.Equal(0, Hosting.Count(picture, new Rectangle(180, 0, 220, header.Height), Color.Red));
            }
        }

        [Fact]
        public void ClearRemovesEveryRow()
        {
            TallalorTable table = twoColumnTable();
            using (Form form = Hosting.Show(table))
            {
                TallalorTableRow first = row(50, 120);
                table.Controls.Add(first);
                table.Controls.Add(row(60, 90));
                table.Clear();
                Assert.Empty(table.Rows);
                Assert.Empty(table.Controls);
                // Clear empties both the row list and the child controls. It also disposes the
                // rows it removes.
                Assert.True(first.IsDisposed);
            }
        }
    }

    public class TallalorTreeViewTests
    {
        /// <summary>
        /// Wraps a 20-pixel-high label in a tree node, so the expected heights in these tests are
        /// multiples of 20.
        /// </summary>
        private static TallalorTreeViewNode node(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.Height = 20;
            return new TallalorTreeViewNode(label);
        }

        [Fact]
        public void NestedNodesArePlacedOneLevelFurtherRightAndOneBelowAnother()
        {
            TallalorTreeView tree = new TallalorTreeView();
            TallalorTreeViewNode root = node("root");
            TallalorTreeViewNode child = node("child");
            TallalorTreeViewNode leaf = node("leaf");
            child.Add(leaf);
            root.Add(child);
            tree.Add(root);
            using (Form form = Hosting.Show(tree))
            {
                // Each nesting level indents the node's control by 16 pixels, and each control
                // starts right at the bottom of the one above it.
                Assert.Equal(16, child.InnerControl.Left - root.InnerControl.Left);
                Assert.Equal(16, leaf.InnerControl.Left - child.InnerControl.Left);
                Assert.Equal(root.InnerControl.Bottom, child.InnerControl.Top);
                Assert.Equal(child.InnerControl.Bottom, leaf.InnerControl.Top);
                int expandedHeight = tree.DesiredHeight;
                int heightChanged = 0;
                tree.DesiredHeightChanged += delegate { heightChanged++; };

                root.Expanded = false;
                Assert.False(child.InnerControl.Visible);
                Assert.False(leaf.InnerControl.Visible);
                // Collapsing the root hides the child and the leaf, which are two 20-pixel
                // controls. The desired height drops by 40, and DesiredHeightChanged fires once.
                Assert.Equal(expandedHeight - 40, tree.DesiredHeight);
                Assert.Equal(1, heightChanged);
            }
        }

        [Fact]
        public void SortViewOrdersNodesByTheirText()
        {
            TallalorTreeView tree = new TallalorTreeView();
            tree.SortView = true;
            TallalorTreeViewNode b = node("b");
            TallalorTreeViewNode a = node("a");
            TallalorTreeViewNode c = node("c");
            // The nodes are added out of order as b, a, c. With SortView on, the vertical
            // positions follow the text order instead.
            tree.AddRange(new TallalorTreeViewNode[] { b, a, c });
            using (Form form = Hosting.Show(tree))
            {
                Assert.True(a.InnerControl.Top < b.InnerControl.Top);
                Assert.True(b.InnerControl.Top < c.InnerControl.Top);
            }
        }

        [Fact]
        public void RemoveAndClearTakeNodesAndTheirControlsAway()
        {
            TallalorTreeView tree = new TallalorTreeView();
            TallalorTreeViewNode first = node("first");
            TallalorTreeViewNode second = node("second");
            first.Add(node("child"));
            tree.AddRange(new TallalorTreeViewNode[] { first, second });
            using (Form form = Hosting.Show(tree))
            {
                Control secondControl = second.InnerControl;
                tree.Remove(second);
                Assert.False(tree.Controls.Contains(secondControl));
                // Removing a node takes its control out of the tree and disposes it.
                Assert.True(secondControl.IsDisposed);

                tree.Clear();
                Assert.Empty(tree.Controls);
                // Clear removes every control from the tree, and it also empties the child list of
                // a node that had a child.
                Assert.Empty(first.Cast<TallalorTreeViewNode>());
            }
        }

        [Fact]
        public void ARemovedNodeTakesItsDescendantsAndAReplacedControlLeavesTheView()
        {
            TallalorTreeView tree = new TallalorTreeView();
            TallalorTreeViewNode root = node("root");
            TallalorTreeViewNode child = node("child");
            TallalorTreeViewNode leaf = node("leaf");
            TallalorTreeViewNode other = node("other");
            child.Add(leaf);
            root.Add(child);
            other.Add(node("x"));
            tree.AddRange(new TallalorTreeViewNode[] { root, other });
            using (Form form = Hosting.Show(tree))
            {
                Control leafControl = leaf.InnerControl;
                root.Remove(child);
                Assert.False(tree.Controls.Contains(leafControl));
                // Removing a middle node also removes and disposes the control of its own child.
                Assert.True(leafControl.IsDisposed);

                Control otherChild = other.Cast<TallalorTreeViewNode>().Single().InnerControl;
                tree.Remove(other);
                // Removing a top-level node also takes away the control of the node under it.
                Assert.False(tree.Controls.Contains(otherChild));

                Control old = root.InnerControl;
                root.InnerControl = new Label();
                Assert.False(tree.Controls.Contains(old));
                // Assigning a new InnerControl swaps the controls in the tree: the old one leaves
                // and the new one is added.
                Assert.True(tree.Controls.Contains(root.InnerControl));
            }
        }
    }

    public class BackColorTreeViewTests
    {
        [Fact]
        public void EachNodeShowsTheSwatchOfItsTag()
        {
            BackColorTreeView tree = new BackColorTreeView();
            tree.Size = new Size(200, 150);
            Node root = new Node("root");
            PacketColorTagStruct packet = new PacketColorTagStruct();
            packet.Color = Color.Blue;
            // The tags cover four kinds of value: a ChannelInfo with a colour, a bare Color, a
            // PacketColorTagStruct holding a colour, and a plain string. The matching entries in
            // swatches are the expected colours, with white for the string.
            object[] tags = { new BackColorTreeView.ChannelInfo(1, 2, Color.Orange), Color.Purple, packet, "text" };
            Color[] swatches = { Color.Orange, Color.Purple, Color.Blue, Color.White };
            foreach (object tag in tags)
            {
                Node child = new Node("child");
                child.Tag = tag;
                root.Nodes.Add(child);
            }
            root.Tag = Color.Green;
            root.Expand();
            tree.Nodes.Add(root);

            Bitmap picture = Hosting.Draw(tree);
            for (int i = 0; i < tags.Length; i++)
            {
                Rectangle bounds = root.Nodes[i].Bounds;
                // The swatch is sampled one node height to the right of the column three pixels
                // into the node bounds, at half the node's height. That column itself must be in
                // the tree's ForeColor.
                Color centre = picture.GetPixel(bounds.Left + 3 + bounds.Height, bounds.Top + bounds.Height / 2);
                Assert.Equal(swatches[i].ToArgb(), centre.ToArgb());
                Assert.Equal(tree.ForeColor.ToArgb(), picture.GetPixel(bounds.Left + 3, bounds.Top + bounds.Height / 2).ToArgb());
            }

            root.Collapse();
            picture = Hosting.Draw(tree);
            // Once collapsed, only the root's green swatch is painted. The children's orange
            // swatch must be gone.
            Assert.True(Hosting.Count(picture, new Rectangle(0, 0, 200, 150), Color.Green) > 0);
            Assert.Equal(0, Hosting.Count(picture, new Rectangle(0, 0, 200, 150), Color.Orange));
        }
    }

    public class TriStateTreeViewExTests
    {
        /// <summary>
        /// Moves left from the node's text until HitTest reports the state image, then clicks 4
        /// pixels further left. The assertion fails if no state image is found before x reaches 0.
        /// </summary>
        private static void clickBox(TreeView tree, TreeNode node)
        {
            int y = node.Bounds.Top + node.Bounds.Height / 2;
            int x = node.Bounds.Left;
            while (x > 0 && tree.HitTest(x, y).Location != TreeViewHitTestLocations.StateImage)
            {
                x--;
            }
            Assert.True(x > 0);
            // A second click within the double-click time would be a double-click.
            System.Threading.Thread.Sleep(SystemInformation.DoubleClickTime + 100);
            Hosting.Xdo(tree, new Point(x - 4, y), "click 1");
            Hosting.Pump();
        }

        [Fact]
        public void AClickOnABoxChecksTheNodeItsChildrenAndItsParentFollows()
        {
            TriStateTreeViewEx tree = new TriStateTreeViewEx();
            TreeNode root = tree.Nodes.Add("root");
            TreeNode one = root.Nodes.Add("one");
            TreeNode two = root.Nodes.Add("two");
            foreach (TreeNode node in new TreeNode[] { root, one, two })
            {
                node.StateImageIndex = 0;
            }
            root.Expand();
            tree.Size = new Size(200, 100);
            using (Form form = Hosting.Show(tree))
            {
                clickBox(tree, one);
                // Clicking the box of one checked child sets that child to 1. The parent becomes 2
                // because its other child is still at 0.
                Assert.Equal(new int[] { 2, 1, 0 }, new int[] { root.StateImageIndex, one.StateImageIndex, two.StateImageIndex });

                clickBox(tree, root);
                // Clicking the parent sets it and both children to 1, and clicking it again sets
                // all three back to 0.
                Assert.Equal(new int[] { 1, 1, 1 }, new int[] { root.StateImageIndex, one.StateImageIndex, two.StateImageIndex });

                clickBox(tree, root);
                Assert.Equal(new int[] { 0, 0, 0 }, new int[] { root.StateImageIndex, one.StateImageIndex, two.StateImageIndex });

                TreeNode clicked = null;
                // The handler records the clicked node and cancels the click, so no
                // StateImageIndex changes.
                tree.ClickCheck += delegate(object sender, TreeViewCancelEventArgs e) { clicked = e.Node; e.Cancel = true; };
                clickBox(tree, two);
                Assert.Same(two, clicked);
                Assert.Equal(new int[] { 0, 0, 0 }, new int[] { root.StateImageIndex, one.StateImageIndex, two.StateImageIndex });
            }
        }
    }
}
