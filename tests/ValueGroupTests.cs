/*
 * Checks the value group boxes and RadioBar. Masks are strings of binary digits, one per
 * significant bit, and in the checks shown they are written with the highest bit first. The
 * context-menu entries named RW_MASK_TEXT and DEF_MASK_TEXT are tested for setting a mask of all
 * ones or all zeros. The tests also check the background colour that goes with an all-ones,
 * all-zeros or mixed mask, and the events that these changes raise. Controls inside each group are
 * located by their type, through the helpers in each test class.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class ValueGroupBoxTests
    {
        private static NumericValueEditPanel editor(Control box)
        {
            // Each box is expected to hold exactly one NumericValueEditPanel. Single throws if
            // there are none or more than one.
            return box.Controls.OfType<NumericValueEditPanel>().Single();
        }

        private static MenuItem entry(Control control, string text)
        {
            // Finds the single context-menu entry with the given text. Single throws if the text
            // is missing or appears twice.
            return control.ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
        }

        [Fact]
        public void MaskMenuEntriesSetTheMaskAndColour()
        {
            ValueGroupBox box = new ValueGroupBox();
            box.SignificantBits = 8;
            int maskChanged = 0;
            box.MaskChanged += delegate { maskChanged++; };

            entry(box, ValueGroupBox.RW_MASK_TEXT).PerformClick();
            // With 8 significant bits, the read-write entry sets all eight mask bits, colours the
            // editor with BackColorRWMask and raises MaskChanged once.
            Assert.Equal("11111111", box.Mask);
            Assert.Equal(box.BackColorRWMask, editor(box).BackColor);
            Assert.Equal(1, maskChanged);

            entry(box, ValueGroupBox.DEF_MASK_TEXT).PerformClick();
            Assert.Equal("00000000", box.Mask);
            Assert.Equal(SystemColors.Window, editor(box).BackColor);

            box.Mask = "00010000";
            // A mask with some bits set and some not selects BackColorMixedMask.
            Assert.Equal(box.BackColorMixedMask, editor(box).BackColor);
        }

        [Fact]
        public void AMaskThatIsNotBinaryThrowsAndSignificantBitsResetsTheMask()
        {
            ValueGroupBox box = new ValueGroupBox();
            box.SignificantBits = 4;
            // A digit other than 0 or 1 in the mask is rejected with a FormatException.
            Assert.Throws<FormatException>(() => box.Mask = "12");
            box.Mask = "1010";
            box.SignificantBits = 6;
            // Changing SignificantBits replaces the mask with zeros of the new length, so "1010"
            // becomes "000000". The colour returns to the window colour.
            Assert.Equal("000000", box.Mask);
            Assert.Equal(SystemColors.Window, editor(box).BackColor);
        }
    }

    public class BitValueGroupBoxTests
    {
        private static CheckBox[] boxes(BitValueGroupBox group)
        {
            // The boxes dock to the top, so the panel holds bit 0 first.
            return group.Controls.OfType<Panel>().Single().Controls.OfType<CheckBox>().ToArray();
        }

        [Fact]
        public void EachNamedBitGetsACheckBoxKeptInStepWithTheValue()
        {
            BitValueGroupBox group = new BitValueGroupBox();
            group.DisplayStartBitNr = 8;
            group.BitDescription = new string[] { "ready", "busy", "error", "done" };
            CheckBox[] bits = boxes(group);
            // Bit numbers in the labels start at DisplayStartBitNr, so the four descriptions
            // become bits 8 to 11.
            Assert.Equal(new string[] { "ready (Bit 8)", "busy (Bit 9)", "error (Bit 10)", "done (Bit 11)" }, bits.Select(b => b.Text).ToArray());

            int changed = 0;
            group.ValueChanged += delegate { changed++; };
            bits[1].Checked = true;
            // Checking box 1 sets the second digit from the right. The value string is written
            // highest bit first, and changing it raises ValueChanged once.
            Assert.Equal("0010", group.Value);
            Assert.Equal(1, changed);

            group.UInt32Value = 5;
            // 5 is binary 0101, so boxes 0 and 2 are checked. The array holds bit 0 first.
            Assert.Equal(new bool[] { true, false, true, false }, bits.Select(b => b.Checked).ToArray());
        }

        [Fact]
        public void ABitsMaskMenuSetsThatMaskBitAndTheMixedColour()
        {
            BitValueGroupBox group = new BitValueGroupBox();
            group.BitDescription = new string[] { "a", "b", "c", "d" };
            CheckBox[] bits = boxes(group);
            int maskChanged = 0;
            group.MaskChanged += delegate { maskChanged++; };

            bits[2].ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == ValueGroupBox.RW_MASK_TEXT).PerformClick();
            // The menu on box 2 sets only that bit: "0100" from the right.
            Assert.Equal("0100", group.Mask);
            Assert.Equal(1, maskChanged);
            Assert.Equal(group.BackColorRWMask, bits[2].BackColor);
            // The box gets the read-write colour, while the editor shows the mixed colour because
            // only one of the four bits is set.
            Assert.Equal(group.BackColorMixedMask, group.Controls.OfType<NumericValueEditPanel>().Single().BackColor);
        }

        [Fact]
        public void InHexCodingTheMaskValueAndTheMenusKeepTheirBits()
        {
            BitValueGroupBox group = new BitValueGroupBox();
            group.BitDescription = new string[] { "a", "b", "c", "d" };
            group.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            group.UInt32Mask = 5;
            // Even with hex display, the mask reads as binary digits: 5 gives "0101".
            Assert.Equal("0101", group.Mask);

            boxes(group)[1].ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == ValueGroupBox.RW_MASK_TEXT).PerformClick();
            // The menu on box 1 adds bit 1 to the existing mask, so 0101 becomes 0111.
            Assert.Equal("0111", group.Mask);
        }

        [Fact]
        public void ANullOrEmptyBitDescriptionThrows()
        {
            BitValueGroupBox group = new BitValueGroupBox();
            // Assert.Throws requires the exact type Exception, not a subclass.
            Assert.Throws<Exception>(() => group.BitDescription = null);
            Assert.Throws<Exception>(() => group.BitDescription = new string[0]);
        }
    }

    public class ComboGroupBoxTests
    {
        private static ComboBox combo(ComboGroupBox group)
        {
            return group.Controls.OfType<ComboBox>().Single();
        }

        [Fact]
        public void FourValuesShowTheirIndexInBinary()
        {
            ComboGroupBox group = new ComboGroupBox();
            group.PredefinedValues = new string[] { "off", "slow", "fast", "test" };
            // Four entries need 2 bits, and each entry is labelled with its index in binary,
            // padded to that bit count.
            Assert.Equal(new string[] { "off (00b)", "slow (01b)", "fast (10b)", "test (11b)" }, combo(group).Items.Cast<string>().ToArray());
            Assert.Equal(2, group.SignificantBits);

            int changed = 0;
            group.ValueChanged += delegate { changed++; };
            group.Int32Value = 2;
            // Setting the value 2 selects the third entry and raises ValueChanged once.
            Assert.Equal("fast (10b)", combo(group).Text);
            Assert.Equal(1, changed);
        }

        [Fact]
        public void ACountThatIsNoPowerOfTwoAndAValuePastTheEntriesThrow()
        {
            ComboGroupBox group = new ComboGroupBox();
            // Three entries are rejected because the count is not a power of two. A value of 4 is
            // past the last index of four entries, so it throws and the value stays 0.
            Assert.Throws<Exception>(() => group.PredefinedValues = new string[] { "a", "b", "c" });
            group.PredefinedValues = new string[] { "a", "b", "c", "d" };
            Assert.Throws<Exception>(() => group.Int32Value = 4);
            Assert.Equal(0, group.Int32Value);
        }

        [Fact]
        public void SignificantBitsStretchesTheListWithUnknownValues()
        {
            ComboGroupBox group = new ComboGroupBox();
            group.PredefinedValues = new string[] { "a", "b", "c", "d" };
            group.SignificantBits = 3;
            Assert.Equal(3, group.SignificantBits);
            // Raising the bit count to 3 stretches the list to 2^3 = 8 entries. The four extra
            // entries are labelled "unknown", and every label is re-padded to three binary digits.
            Assert.Equal(8, combo(group).Items.Count);
            Assert.Equal("a (000b)", combo(group).Items[0]);
            Assert.Equal("unknown (111b)", combo(group).Items[7]);
        }

        [Fact]
        public void TheMaskMenuSetsNoneOrAllBitsWithTheColours()
        {
            ComboGroupBox group = new ComboGroupBox();
            group.PredefinedValues = new string[] { "a", "b", "c", "d" };
            MenuItem[] entries = group.ContextMenu.MenuItems.Cast<MenuItem>().ToArray();

            entries.Single(item => item.Text == ValueGroupBox.RW_MASK_TEXT).PerformClick();
            // With 2 bits, the read-write entry sets the mask to binary 11, which is 3.
            Assert.Equal(3, group.Int32Mask);
            Assert.Equal(group.BackColorRWMask, combo(group).BackColor);

            entries.Single(item => item.Text == ValueGroupBox.DEF_MASK_TEXT).PerformClick();
            Assert.Equal(0, group.Int32Mask);
            Assert.Equal(SystemColors.Window, combo(group).BackColor);

            group.Int32Mask = 1;
            // A mask of 1 sets only one of the two bits, so the mixed colour is used.
            Assert.Equal(group.BackColorMixedMask, combo(group).BackColor);
        }
    }

    public class RadioBarTests
    {
        private static ButtonBase[] items(RadioBar bar)
        {
            // Each child of the bar is a container whose first control is the item's button.
            return bar.Controls.Cast<Control>().Select(panel => (ButtonBase)panel.Controls[0]).ToArray();
        }

        [Fact]
        public void WithoutMultiSelectSelectingASecondItemLeavesOnlyIt()
        {
            RadioBar bar = new RadioBar();
            bar.Items = new string[] { "a", "b", "c" };
            bar.MultiSelect = false;
            int changed = 0;
            bar.SelectionChangedEvent += delegate { changed++; };
            CheckBox[] boxes = items(bar).Cast<CheckBox>().ToArray();

            boxes[0].Checked = true;
            boxes[2].Checked = true;
            // Without MultiSelect, checking the third item clears the first, leaving only index 2.
            // The change event fires once for each of the two checks.
            Assert.Equal(new int[] { 2 }, bar.SelectedIndexes);
            Assert.False(boxes[0].Checked);
            Assert.Equal(2, changed);
            Assert.Equal(52, bar.Height);
        }

        [Fact]
        public void WithoutSelectNullAllowedTheLastSelectedItemStays()
        {
            RadioBar bar = new RadioBar();
            bar.Items = new string[] { "a", "b" };
            bar.SelectNullAllowed = false;
            CheckBox[] boxes = items(bar).Cast<CheckBox>().ToArray();
            boxes[1].Checked = true;
            boxes[1].Checked = false;
            Assert.Equal(new int[] { 1 }, bar.SelectedIndexes);
            // With SelectNullAllowed off, unchecking the only selected item is undone, so it stays
            // selected and checked.
            Assert.True(boxes[1].Checked);
        }

        [Fact]
        public void AClickClearsACheckedRadioButton()
        {
            RadioBar bar = new RadioBar();
            bar.Checkstyle = RADIOBAR_CheckStyles.RadioButton;
            bar.Items = new string[] { "a", "b" };
            RadioButton[] buttons = items(bar).Cast<RadioButton>().ToArray();
            using (Form form = Hosting.Show(bar))
            {
                Hosting.Xdo(buttons[0], "click 1");
                Hosting.Pump();
                Assert.Equal(new int[] { 0 }, bar.SelectedIndexes);
                Hosting.Xdo(buttons[0], "click 1");
                Hosting.Pump();
                // In RadioButton style, a second click on the checked button clears it, so no
                // index remains selected.
                Assert.Empty(bar.SelectedIndexes);
                Assert.False(buttons[0].Checked);
            }
        }

        [Fact]
        public void NullOrEmptyItemsThrow()
        {
            RadioBar bar = new RadioBar();
            // Null and an empty array are both rejected, with the exact type Exception.
            Assert.Throws<Exception>(() => bar.Items = null);
            Assert.Throws<Exception>(() => bar.Items = new string[0]);
        }
    }
}
