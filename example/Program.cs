/*
 * Builds one demonstration window that puts each widget of the library on its own tab and feeds
 * some of them with data. The constructor calls one builder per tab. Each builder configures its
 * controls and returns them already positioned, and page puts that array onto a TabPage. The two
 * GraphDataset fields are shared state: graphs attaches them to three graphs, and the timer
 * started last in the constructor appends a random value to each every half second, so all three
 * graphs draw from the same two series. The label field is shared the same way, between the Others
 * tab and the menu's click handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.BRARENIA.SPT.Widgets;
using Crownwood.DotNetMagic.Controls;

namespace Example
{
    /// <summary>
    /// One Form that hosts each control of the library with a little data.
    /// </summary>
    public class Program : Form
    {
        /// <summary>
        /// timer_Tick appends to this series, and both the bar graph and the history graph show it,
        /// so those two draw the same values.
        /// </summary>
        private readonly GraphDataset load = new GraphDataset("Load");
        private readonly GraphDataset speed = new GraphDataset("Speed");
        /// <summary>
        /// Created as a field rather than inside others() because menuItem_Click writes to it as
        /// well.
        /// </summary>
        private readonly TallalorLabel label = new TallalorLabel();
        /// <summary>
        /// The fixed seed gives the graphs the same sequence of values on every run.
        /// </summary>
        private readonly Random random = new Random(1);

        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment for features such as
        /// the clipboard and drag and drop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new Program());
        }

        public Program()
        {
            Text = "Widgets";
            ClientSize = new Size(640, 480);

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            // Each builder returns controls that are already placed, so the order here only sets
            // the order of the pages.
            tabs.TabPages.Add(page("Values", valueControls()));
            tabs.TabPages.Add(page("Buttons", buttons()));
            tabs.TabPages.Add(page("Graphs", graphs()));
            tabs.TabPages.Add(page("Trees and tables", treesAndTables()));
            tabs.TabPages.Add(page("Others", others()));
            Controls.Add(tabs);

            // Both entries share one handler, which tells them apart by the Tag each one gets
            // below: a string for the first and a boxed int for the second.
            TaggedMenuItem first = new TaggedMenuItem("First", new EventHandler(menuItem_Click));
            first.Tag = "tag of First";
            TaggedMenuItem second = new TaggedMenuItem("Second", new EventHandler(menuItem_Click));
            second.Tag = 2;
            Menu = new MainMenu(new MenuItem[] { new TaggedMenuItem("Items", new MenuItem[] { first, second }) });

            // This is the Windows Forms timer, so Tick runs on the UI thread, the same thread that
            // paints the graphs. At 500 ms, each dataset gains two values per second.
            Timer timer = new Timer();
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private static TabPage page(string text, Control[] controls)
        {
            TabPage page = new TabPage(text);
            page.Controls.AddRange(controls);
            return page;
        }

        /// <summary>
        /// Returns the control it was given, so a builder can place controls inline while building
        /// its result array.
        /// </summary>
        private static Control place(Control control, int x, int y)
        {
            control.Location = new Point(x, y);
            return control;
        }

        private Control[] valueControls()
        {
            NumericValueEditPanel panel = new NumericValueEditPanel();
            panel.SignificantBits = 8;
            // Eight characters, matching the eight significant bits set just before; in hex this
            // pattern is A5.
            panel.BinaryValue = "10100101";
            panel.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;

            ValueGroupBox valueBox = new ValueGroupBox();
            valueBox.Text = "Value";
            valueBox.SignificantBits = 16;
            valueBox.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            // 0x1234 needs 13 bits, so it fits within the 16 significant bits.
            valueBox.UInt32Value = 0x1234;
            valueBox.Size = new Size(220, 48);

            BitValueGroupBox bitBox = new BitValueGroupBox();
            bitBox.Text = "Bits";
            bitBox.BitDescription = new string[] { "ready", "busy", "error", "done" };
            // 5 is binary 101, so of the four described bits, bits 0 and 2 are set and bits 1 and
            // 3 are clear.
            bitBox.UInt32Value = 5;
            bitBox.Size = new Size(220, 150);

            ComboGroupBox comboBox = new ComboGroupBox();
            comboBox.Text = "Mode";
            comboBox.PredefinedValues = new string[] { "off", "slow", "fast", "test" };
            comboBox.Size = new Size(220, 48);

            RadioBar radioBar = new RadioBar();
            radioBar.Items = new string[] { "a", "b", "c" };
            radioBar.MultiSelect = false;

            return new Control[] { place(panel, 10, 10), place(valueBox, 10, 40), place(bitBox, 10, 100), place(comboBox, 250, 10), place(radioBar, 250, 70) };
        }

        private Control[] buttons()
        {
            PictureButton button = new PictureButton();
            button.Text = "Start";
            button.Text2 = "the run";
            button.ShowArrow = true;
            button.ArrowDirection = PictureButton_ArrowDirection.Right;
            button.Size = new Size(100, 40);

            DropDownPictureButton dropDown = new DropDownPictureButton();
            dropDown.MenuItems.AddRange(new string[] { "Red", "Green", "Blue" });
            // Set after AddRange, so index 0 refers to "Red".
            dropDown.SelectedIndex = 0;
            dropDown.ShowArrow = true;
            dropDown.ArrowDirection = PictureButton_ArrowDirection.Down;
            dropDown.Size = new Size(100, 24);

            return new Control[] { place(button, 10, 10), place(dropDown, 10, 60) };
        }

        private Control[] graphs()
        {
            load.GraphColor = Color.Green;
            // MaxValue matches the exclusive bound passed to random.Next in timer_Tick, so every
            // value added runs from 0 to 9999, below the maximum.
            load.MaxValue = 10000;
            speed.GraphColor = Color.Blue;
            speed.MaxValue = 10000;

            BarGraph bar = new BarGraph();
            bar.Dataset = load;
            bar.Size = new Size(200, 60);

            SpeedGraph dial = new SpeedGraph();
            dial.Dataset = speed;
            dial.Size = new Size(120, 120);

            HistoryGraph history = new HistoryGraph();
            history.AddDataset(load);
            history.AddDataset(speed);
            history.ShowLegend = true;
            history.Size = new Size(600, 200);

            return new Control[] { place(bar, 10, 10), place(dial, 250, 10), place(history, 10, 140) };
        }

        private Control[] treesAndTables()
        {
            TallalorTreeView tree = new TallalorTreeView();
            TallalorTreeViewNode root = new TallalorTreeViewNode(new Label());
            root.InnerControl.Text = "root";
            TallalorTreeViewNode child = new TallalorTreeViewNode(new Label());
            child.InnerControl.Text = "child";
            TallalorTreeViewNode leaf = new TallalorTreeViewNode(new Label());
            leaf.InnerControl.Text = "leaf";
            child.Add(leaf);
            root.Add(child);
            tree.Add(root);
            tree.Size = new Size(180, 120);

            BackColorTreeView colors = new BackColorTreeView();
            Node channels = new Node("Channels");
            Node channel = new Node("Channel 1");
            // The three children carry three kinds of Tag (a ChannelInfo, a plain Color and a
            // PacketColorTagStruct), so the tree shows one node for each form of colour tag.
            channel.Tag = new BackColorTreeView.ChannelInfo(1, 0, Color.Orange);
            Node plain = new Node("Plain colour");
            plain.Tag = Color.Purple;
            PacketColorTagStruct packetTag = new PacketColorTagStruct();
            packetTag.ProtocolName = "TCP";
            packetTag.Color = Color.Teal;
            Node packet = new Node("Packet");
            packet.Tag = packetTag;
            channels.Nodes.Add(channel);
            channels.Nodes.Add(plain);
            channels.Nodes.Add(packet);
            channels.Expand();
            colors.Nodes.Add(channels);
            colors.Size = new Size(180, 120);

            TriStateTreeViewEx triState = new TriStateTreeViewEx();
            TreeNode all = triState.Nodes.Add("all");
            all.Nodes.Add("one");
            all.Nodes.Add("two");
            // The array lists the root and both of its children, so all three nodes start with
            // state image 0.
            foreach (TreeNode node in new TreeNode[] { all, all.Nodes[0], all.Nodes[1] })
            {
                node.StateImageIndex = 0;
            }
            all.Expand();
            triState.Size = new Size(180, 120);

            TallalorTable table = new TallalorTable();
            table.AutoLayout = true;
            // The two names and the two ColumnAdd widths are added in the same order, so Name
            // pairs with 80 and Value with 100.
            table.ColumnDescriptions.AddRange(new string[] { "Name", "Value" });
            table.ColumnAdd(80);
            table.ColumnAdd(100);
            table.Size = new Size(400, 120);
            // The header row is added before the data rows, so it comes ahead of them in the
            // table's Controls.
            table.Controls.Add(new TallalorTableHeaderRow());
            table.Controls.Add(row(new Label(), "first", new TextBox(), "1"));
            table.Controls.Add(row(new Label(), "second", new TextBox(), "2"));

            return new Control[] { place(tree, 10, 10), place(colors, 200, 10), place(triState, 390, 10), place(table, 10, 150) };
        }

        /// <summary>
        /// Sets both texts first, then adds the name control ahead of the value control to the new
        /// row.
        /// </summary>
        private static TallalorTableRow row(Control name, string nameText, Control value, string valueText)
        {
            TallalorTableRow row = new TallalorTableRow();
            name.Text = nameText;
            value.Text = valueText;
            row.Controls.Add(name);
            row.Controls.Add(value);
            return row;
        }

        private Control[] others()
        {
            TallalorGroupBox group = new TallalorGroupBox();
            group.Text = "Group";
            group.BorderColor = Color.DarkBlue;
            group.BorderWidth = 2;
            group.Size = new Size(200, 80);

            label.Text = "Choose an item of the menu";

            TallalorNumericUpDown upDown = new TallalorNumericUpDown();

            ToolControl bar = new ToolControl();
            bar.Size = new Size(300, 30);
            bar.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            ComboBox combo = new ComboBox();
            combo.Items.AddRange(new string[] { "one", "two", "three" });
            combo.SelectedIndex = 0;
            combo.Width = 100;
            bar.Commands.Add(new ControlButtonCommand(bar, combo));

            return new Control[] { place(bar, 0, 0), combo, place(group, 10, 40), place(label, 10, 130), place(upDown, 10, 160) };
        }

        private void menuItem_Click(object sender, EventArgs e)
        {
            // The cast requires the sender to be a TaggedMenuItem, which holds for both entries
            // built in the constructor. The label reads "Tag: tag of First" or "Tag: 2", and a
            // null Tag would leave just "Tag: ".
            label.Text = "Tag: " + ((TaggedMenuItem)sender).Tag;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // random.Next(10000) gives 0 to 9999, and each tick adds one value to each dataset,
            // load first.
            load.AddValue(random.Next(10000));
            speed.AddValue(random.Next(10000));
        }
    }
}
