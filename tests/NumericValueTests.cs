using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class NumericValueTextBoxTests
    {
        private static NumericValueTextBox hexBox(int significantBits)
        {
            // A SignificantBits of 12 gives three hex digits, the width every hex expectation in
            // this class depends on.
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = significantBits;
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            return box;
        }

        private static Form formWith(Control control)
        {
            Form form = new Form();
            form.Controls.Add(control);
            return form;
        }

        [Fact]
        public void TypedDigitsOverwriteInPlaceAndEnterRaisesValueChangedOnce()
        {
            NumericValueTextBox box = hexBox(12);
            int changed = 0;
            string bitsAtChange = null;
            // Records the bits at the moment of the event, so the test sees what the box held when
            // it fired, not after later steps.
            box.ValueChanged += delegate { changed++; bitsAtChange = box.BinaryValue; };
            // Each step runs after the previous one's input has been handled, so the asserts in
            // the next step see its effect.
            Hosting.Run(formWith(box),
                () => { box.Focus(); box.SelectionStart = 0; Hosting.Xdo(box, "type AB"); },
                () => { Assert.Equal("AB0", box.Value); Hosting.Xdo(box, "key Return"); },
                () =>
                {
                    // Typing alone raises nothing; only Return commits, and it raises the event
                    // exactly once.
                    Assert.Equal(1, changed);
                    // "AB" typed over "000" at position 0 gives "AB0": A = 1010, B = 1011, 0 =
                    // 0000.
                    Assert.Equal("101010110000", bitsAtChange);
                });
        }

        [Fact]
        public void EscapeRestoresTheValueAndADisallowedCharacterChangesNothing()
        {
            NumericValueTextBox box = hexBox(12);
            // Twelve bits with only the lowest set, shown in hex as "001".
            box.BinaryValue = "000000000001";
            Hosting.Run(formWith(box),
                () => { box.Focus(); box.SelectionStart = 0; Hosting.Xdo(box, "type G"); },
                () => { Assert.Equal("001", box.Value); Hosting.Xdo(box, "type F"); },
                () => { Assert.Equal("F01", box.Value); Hosting.Xdo(box, "key Escape"); },
                () => Assert.Equal("001", box.Value));
        }

        [Fact]
        public void ADecimalDigitThatNeedsMoreThanSignificantBitsIsRefused()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 64;
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.DEC;
            // ulong.MaxValue is 18446744073709551615, twenty digits; a 21st digit would need more
            // than 64 bits.
            box.ULong64Value = ulong.MaxValue;
            Hosting.Run(formWith(box),
                () => { box.Focus(); box.SelectionStart = box.Value.Length; Hosting.Xdo(box, "type 9"); },
                () => Assert.Equal("18446744073709551615", box.Value));
        }

        [Fact]
        public void AValueThatDoesNotDecodeThrowsFormatException()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 4;
            // A new box shows binary, so "12" fails on the digit 2.
            FormatException e = Assert.Throws<FormatException>(() => box.Value = "12");
            // The message quotes the rejected text and names the coding it was read in.
            Assert.Equal("\"12\" is not a valid number in binary format!", e.Message);
            // The failed assignment leaves the earlier bits as they were.
            Assert.Equal("0000", box.BinaryValue);
        }

        [Fact]
        public void UInt32ValueOfAWiderValueIsItsLowest32Bits()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 40;
            // 0x123456789A needs 37 bits, so it fits in 40 but not in a uint.
            box.ULong64Value = 0x123456789A;
            // The top byte 0x12 is cut off: 0x123456789A becomes 0x3456789A.
            Assert.Equal(0x3456789Au, box.UInt32Value);
            // The wide value itself keeps all its bits.
            Assert.Equal(0x123456789AUL, box.ULong64Value);
        }

        [Fact]
        public void EditableMaskArrayForcesItsBitsToZero()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 4;
            // Entries set to 1 mark the outer two characters of the four.
            box.EditableMaskArray = new byte[] { 1, 0, 0, 1 };
            box.Value = "1111";
            // "1111" with the outer two bits forced to zero reads "0110".
            Assert.Equal("0110", box.BinaryValue);
        }

        [Fact]
        public void SwitchingCodingKeepsTheBits()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 10;
            // 1011001110 padded to 12 bits is 0010 1100 1110, hex 2CE; decimal 512 + 192 + 14 =
            // 718.
            box.BinaryValue = "1011001110";
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            Assert.Equal("2CE", box.Value);
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.DEC;
            Assert.Equal("718", box.Value);
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
            Assert.Equal("1011001110", box.Value);
        }

        [Fact]
        public void MaskCharactersAreStoredAndShownPerNibble()
        {
            NumericValueTextBox box = new NumericValueTextBox();
            box.SignificantBits = 8;
            box.SupportsMaskChars = true;
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            // 'X' marks the whole top nibble; its bits are stored as zero in BinaryValue.
            box.Value = "X1";
            // One mask entry per bit, leftmost character first: the four bits under 'X' are 1.
            Assert.Equal(new byte[] { 1, 1, 1, 1, 0, 0, 0, 0 }, box.MaskArray);
            Assert.Equal("00000001", box.BinaryValue);
            Assert.Equal("X1", box.Value);

            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
            // Only the first bit is masked, so the top nibble is partly masked.
            box.Value = "X0010001";
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
            // A partly masked nibble shows as '$'; the low nibble 0001 shows as '1'.
            Assert.Equal("$1", box.Value);
        }
    }

    public class CalculatorTests
    {
        private static NumericValueTextBox decimalBox(string value)
        {
            NumericValueTextBox box = new NumericValueTextBox();
            // Eight bits: results wrap modulo 256 and 255 is the largest decimal that fits.
            box.SignificantBits = 8;
            box.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.DEC;
            box.Value = value;
            return box;
        }

        private static NumericValueTextBoxPopup open(NumericValueTextBox box)
        {
            box.ShowCalculator();
            // Lets the popup be created and shown before it is looked up.
            Hosting.Pump();
            // Single fails when no popup or more than one is open, so every test must close its
            // popup.
            return Application.OpenForms.OfType<NumericValueTextBoxPopup>().Single();
        }

        private static void press(Form popup, params string[] buttons)
        {
            foreach (string name in buttons)
            {
                ((Button)popup.Controls.Find(name, true)[0]).PerformClick();
            }
        }

        private static string shown(Form popup)
        {
            // The third line of the stack text box holds the current value.
            return ((TextBox)popup.Controls.Find("tb_stack", true)[0]).Lines[2];
        }

        [Fact]
        public void CalculatorLoadsTheValueAndOkWritesTheResultBack()
        {
            NumericValueTextBox box = decimalBox("5");
            using (Form form = Hosting.Show(box))
            {
                NumericValueTextBoxPopup popup = open(box);
                Assert.Equal("5", shown(popup));
                // An operator, then its operand, then b_compl applies it: 5 AND 3 = 1.
                press(popup, "b_and", "b_3", "b_compl");
                Assert.Equal("1", shown(popup));
                press(popup, "b_set");
                Assert.Equal("1", box.Value);
                // Writing the result back also closes and disposes the popup.
                Assert.True(popup.IsDisposed);
            }
        }

        [Fact]
        public void OrXorAndNegGiveTheRightBits()
        {
            NumericValueTextBox box = decimalBox("5");
            using (Form form = Hosting.Show(box))
            {
                NumericValueTextBoxPopup popup = open(box);
                // 5 OR 3 = 7, then 7 XOR 2 = 5.
                press(popup, "b_or", "b_3", "b_compl");
                Assert.Equal("7", shown(popup));
                press(popup, "b_xor", "b_2", "b_compl");
                Assert.Equal("5", shown(popup));
                press(popup, "b_neg");
                // Negating 5 in eight bits gives 256 - 5 = 251, binary 11111011.
                Assert.Equal("251", shown(popup));
                press(popup, "b_set");
                Assert.Equal("11111011", box.BinaryValue);
            }
        }

        [Fact]
        public void ResetSetsTheValueToZero()
        {
            NumericValueTextBox box = decimalBox("5");
            using (Form form = Hosting.Show(box))
            {
                NumericValueTextBoxPopup popup = open(box);
                press(popup, "b_CA");
                Assert.Equal("0", shown(popup));
                press(popup, "b_set");
                Assert.Equal("0", box.Value);
            }
        }

        [Fact]
        public void CancelLeavesTheBoxAsItWas()
        {
            NumericValueTextBox box = decimalBox("5");
            using (Form form = Hosting.Show(box))
            {
                NumericValueTextBoxPopup popup = open(box);
                // b_esc drops the pending 7 and the negation; the box keeps 5 and the popup is
                // disposed.
                press(popup, "b_7", "b_neg", "b_esc");
                Assert.Equal("5", box.Value);
                Assert.True(popup.IsDisposed);
            }
        }

        [Fact]
        public void ADecimalDigitPastSignificantBitsDropsTheLeadingDigit()
        {
            NumericValueTextBox box = decimalBox("0");
            using (Form form = Hosting.Show(box))
            {
                NumericValueTextBoxPopup popup = open(box);
                press(popup, "b_CA", "b_2", "b_5");
                Assert.Equal("25", shown(popup));
                // 256 does not fit in eight bits, so the leading '2' is dropped and "56" remains.
                press(popup, "b_6");
                Assert.Equal("56", shown(popup));
                // Closes the popup so the next test's lookup finds only its own.
                press(popup, "b_esc");
            }
        }
    }

    public class NumericValueEditPanelTests
    {
        /// <summary>
        /// Subclass only to reach the protected coding button.
        /// </summary>
        private class Panel : NumericValueEditPanel
        {
            public DropDownPictureButton CodingButton
            {
                get { return ddbCoding; }
            }
        }

        [Fact]
        public void ChoosingHexOnTheCodingButtonSwitchesTheBox()
        {
            Panel panel = new Panel();
            panel.BinaryValue = "1010";
            panel.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.BIN;
            Form form = new Form();
            form.Controls.Add(panel);
            DropDownPictureButton button = panel.CodingButton;
            Hosting.Run(form,
                () => Hosting.Xdo(button, "click 1"),
                () => Hosting.Xdo(button, "key Down Return"),
                () =>
                {
                    // Bits 1010 read as hex A.
                    Assert.Equal("A", panel.Value);
                    Assert.Equal("Hex", button.Text);
                    Assert.Equal(NUMERIC_VALUE_TEXTBOX_CODING.HEX, panel.DisplayCoding);

                    // Index 3 is past the last entry; the selection stays at 0 and the text stays
                    // "Hex".
                    button.SelectedIndex = 3;
                    Assert.Equal(0, button.SelectedIndex);
                    Assert.Equal("Hex", button.Text);
                });
        }

        [Fact]
        public void SwitchingDisplayCodingKeepsTheBitsAndMovesTheSelection()
        {
            Panel panel = new Panel();
            panel.BinaryValue = "1010";
            panel.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.DEC;
            Assert.Equal("10", panel.Value);
            Assert.Equal("1010", panel.BinaryValue);
            // DEC sits at index 2, HEX at index 0.
            Assert.Equal(2, panel.CodingButton.SelectedIndex);
            Assert.Equal("Dec", panel.CodingButton.Text);
        }

        [Fact]
        public void ValueChangedOfThePanelFiresWhenTheBoxValidatesAChange()
        {
            NumericValueEditPanel panel = new NumericValueEditPanel();
            int changed = 0;
            panel.ValueChanged += delegate { changed++; };
            panel.Value = "0110";
            Assert.True(panel.ValidateValue());
            // The second validation finds no new value and raises nothing, so the count stays 1.
            Assert.True(panel.ValidateValue());
            Assert.Equal(1, changed);
        }
    }
}
