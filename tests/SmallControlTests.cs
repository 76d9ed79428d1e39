/*
 * Exercises several small widgets: PictureButton, TallalorGroupBox, TallalorLabel,
 * TallalorNumericUpDown, TaggedMenuItem and ControlButtonCommand. Most tests host the widget on a
 * form through the shared Hosting helper, render it to a bitmap and check the colour of pixels at
 * known positions. Others drive mouse and keyboard input through Hosting.Xdo and then call
 * Hosting.Pump before checking, so the input has been handled by the time the assertions run. The
 * remaining tests only check properties, events, z-order and control positions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls.Command;
using Crownwood.DotNetMagic.Controls;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class PictureButtonTests
    {
        /// <summary>
        /// Finds the bounding box of pixels of the given colour in a strip near the right edge.
        /// Each pixel in the strip is tested with a one-pixel rectangle, and the box grows around
        /// every match. If nothing matches, left and top stay at the bitmap size and right and
        /// bottom stay at 0, so the result has negative size.
        /// </summary>
        private static Rectangle arrowOf(Bitmap picture, Color color)
        {
            // The strip at the right edge, inside the button's border and focus rectangle.
            int left = picture.Width, top = picture.Height, right = 0, bottom = 0;
            // For the 100-pixel-wide test button the scanned columns run from 80 to 96, and the
            // rows run from 4 to Height - 5.
            for (int x = picture.Width - 20; x < picture.Width - 3; x++)
            {
                for (int y = 4; y < picture.Height - 4; y++)
                {
                    if (Hosting.Count(picture, new Rectangle(x, y, 1, 1), color) == 1)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                        right = Math.Max(right, x);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            // The corners are inclusive pixel coordinates, so Width and Height are one less than
            // the number of matching columns and rows. For example, an arrow covering columns 85
            // to 87 gives Width 2.
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        [Fact]
        public void TheArrowIsPaintedAtTheRightEdgeAndShiftsWhileTheButtonIsHeld()
        {
            PictureButton button = new PictureButton();
            button.Size = new Size(100, 30);
            button.ShowArrow = true;
            using (Form form = Hosting.Show(button))
            {
                button.ArrowDirection = PictureButton_ArrowDirection.Right;
                // The arrow is found by its ForeColor pixels, so its rectangle comes back in
                // button coordinates.
                Rectangle right = arrowOf(Hosting.Draw(button), button.ForeColor);
                Assert.Equal(85, right.Left);
                Assert.InRange(right.Right, 93, 95);
                // This is the vertical midpoint of the arrow, which must sit close to the middle
                // of the 30-pixel height.
                Assert.InRange((right.Top + right.Bottom) / 2, 14, 16);

                button.ArrowDirection = PictureButton_ArrowDirection.Down;
                Rectangle down = arrowOf(Hosting.Draw(button), button.ForeColor);
                Assert.InRange(down.Left, 86, 88);
                Assert.InRange(down.Top, 15, 16);
                // Because the corners are inclusive, a Height of 2 to 4 means the down arrow
                // covers 3 to 5 rows.
                Assert.InRange(down.Height, 2, 4);

                // The picture is taken between the mouse-down and the mouse-up. Pump runs after
                // each input so that the state has changed before Draw.
                Hosting.Xdo(button, "mousedown 1");
                Hosting.Pump();
                Rectangle held = arrowOf(Hosting.Draw(button), button.ForeColor);
                Hosting.Xdo(button, "mouseup 1");
                Hosting.Pump();
                // While the button is pressed, the arrow moves exactly one pixel right and one
                // pixel down. After release it returns to the position it had before.
                Assert.Equal(new Point(down.Left + 1, down.Top + 1), held.Location);
                Assert.Equal(down.Location, arrowOf(Hosting.Draw(button), button.ForeColor).Location);
            }
        }

        [Fact]
        public void DisposingLeavesTheSharedDefaultFont()
        {
            PictureButton button = new PictureButton();
            button.Font = new Font(FontFamily.GenericSansSerif, 12);
            button.Dispose();
            // After the button is disposed along with its own font, the process-wide default font
            // must still report a positive height.
            Assert.True(Control.DefaultFont.GetHeight() > 0);
        }
    }

    public class TallalorGroupBoxTests
    {
        [Fact]
        public void TheBorderFollowsForeColorUntilSetAndIsGreyWhenAppearingDisabled()
        {
            TallalorGroupBox group = new TallalorGroupBox();
            group.Size = new Size(120, 60);
            group.Text = "Group";
            group.ForeColor = Color.Blue;
            // This is a pixel on the left border line, halfway down the 60-pixel box.
            Rectangle leftEdge = new Rectangle(1, 30, 1, 1);
            Assert.Equal(1, Hosting.Count(Hosting.Draw(group), leftEdge, Color.Blue));

            group.BorderColor = Color.Red;
            Assert.Equal(1, Hosting.Count(Hosting.Draw(group), leftEdge, Color.Red));

            group.AppearDisabled = true;
            // The colours are compared by ARGB because Color equality also compares how the colour
            // was named, and GetPixel returns an unnamed colour.
            Assert.Equal(Color.DarkGray.ToArgb(), Hosting.Draw(group).GetPixel(1, 30).ToArgb());
        }
    }

    public class TallalorLabelTests
    {
        [Fact]
        public void SettingTextResizesTheLabelToTheText()
        {
            TallalorLabel label = new TallalorLabel();
            using (Form form = Hosting.Show(label))
            {
                label.Text = "ab";
                int two = label.Width;
                label.Text = "abcdef";
                // The test assumes each character adds the same width and that 4 pixels of the
                // width are not text. For example, if "ab" is 20 wide, each character is 8 wide
                // and "abcdef" is 52 wide, which is 32 more.
                Assert.Equal(4 * (two - 4) / 2, label.Width - two);
                Assert.Equal(label.Font.Height, label.Height);

                label.RequiredSizeEnable = false;
                label.Text = "a much longer text";
                // With RequiredSizeEnable off, setting a longer text leaves the width at the
                // six-character size.
                Assert.Equal(two + 4 * (two - 4) / 2, label.Width);
            }
        }
    }

    public class TallalorNumericUpDownTests
    {
        [Fact]
        public void TypedTextIsCommittedWhenFocusLeaves()
        {
            TallalorNumericUpDown upDown = new TallalorNumericUpDown();
            Button other = new Button();
            other.Top = 40;
            int changed = 0;
            int changedBeforeLeaving = -1;
            upDown.ValueChanged += delegate { changed++; };
            Form form = new Form();
            form.Controls.Add(upDown);
            form.Controls.Add(other);
            // The actions are separate steps, so the change count is read after typing and before
            // focus moves. Select(0, 10) selects the existing text so the typed digits replace it.
            Hosting.Run(form,
                () => { upDown.Focus(); upDown.Select(0, 10); Hosting.Xdo(upDown, "type 42"); },
                () => { changedBeforeLeaving = changed; other.Focus(); },
                () =>
                {
                    // Typing alone raises no ValueChanged. The value is committed once, when the
                    // other button takes focus.
                    Assert.Equal(0, changedBeforeLeaving);
                    Assert.Equal(1, changed);
                    Assert.Equal(42, upDown.Value);
                });
        }
    }

    public class TaggedMenuItemTests
    {
        [Fact]
        public void CloneMenuAndMergeMenuKeepTheTag()
        {
            TaggedMenuItem item = new TaggedMenuItem("item");
            item.Tag = "tag";
            ContextMenu source = new ContextMenu(new MenuItem[] { item });

            MainMenu merged = new MainMenu();
            merged.MergeMenu(source);
            // MergeMenu and CloneMenu both give new menu item objects. The casts require those
            // copies to still be TaggedMenuItem, with the tag carried over.
            Assert.Equal("tag", ((TaggedMenuItem)merged.MenuItems[0]).Tag);
            Assert.Equal("tag", ((TaggedMenuItem)item.CloneMenu()).Tag);
        }
    }

    public class ControlButtonCommandTests
    {
        [Fact]
        public void TheHostedControlSitsOverItsSlotInFront()
        {
            ToolControl bar = new ToolControl();
            bar.Size = new Size(300, 30);
            bar.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            ComboBox first = new ComboBox();
            first.Width = 40;
            ComboBox second = new ComboBox();
            second.Width = 80;
            ControlButtonCommand firstCommand = new ControlButtonCommand(bar, first);
            bar.Commands.Add(firstCommand);
            bar.Commands.Add(new ControlButtonCommand(bar, second));
            using (Form form = Hosting.Show(bar, first, second))
            {
                bar.Refresh();
                int firstSlotWidth;
                using (Graphics g = bar.CreateGraphics())
                {
                    // The measured width of the first slot is where the second slot begins after
                    // the left padding.
                    firstSlotWidth = firstCommand.CalculateDrawSize(g, bar, true).Width;
                }
                Assert.Equal(new Point(4, 2), first.Location);
                Assert.Equal(new Point(firstSlotWidth + 4, 2), second.Location);
                // A child index of 0 in the form means the hosted control is in front of the bar.
                Assert.Equal(0, form.Controls.GetChildIndex(second));

                // Putting a clone of the first command in the second slot moves the first combo
                // box to that slot and brings it to the front.
                bar.Commands[1] = (ControlButtonCommand)firstCommand.Clone();
                bar.Refresh();
                Assert.Equal(new Point(firstSlotWidth + 4, 2), first.Location);
                Assert.Equal(0, form.Controls.GetChildIndex(first));
            }
        }

        [Fact]
        public void TheHostedControlFollowsTheBarsPlaceAndTheSlotsRow()
        {
            ToolControl bar = new ToolControl();
            bar.SetBounds(20, 50, 300, 30);
            bar.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            ComboBox combo = new ComboBox();
            ControlButtonCommand command = new ControlButtonCommand(bar, combo);
            bar.Commands.Add(command);
            using (Form form = Hosting.Show(bar, combo))
            {
                bar.Refresh();
                // The hosted control is placed in form coordinates: the bar at (20, 50) plus the
                // padding (4, 2) gives (24, 52).
                Assert.Equal(new Point(24, 52), combo.Location);

                using (Graphics g = bar.CreateGraphics())
                {
                    command.Draw(g, bar, new Rectangle(0, 26, 50, 26), ItemState.Normal, true);
                }
                // Drawing the command into a slot 26 pixels down moves the combo box to y = 50 + 2
                // + 26 = 78. The x position stays at 24 because the slot starts at x = 0.
                Assert.Equal(new Point(24, 78), combo.Location);
            }
        }
    }
}
