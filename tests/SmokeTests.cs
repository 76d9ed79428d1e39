using System.Windows.Forms;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void EditPanelIsCreated()
        {
            NumericValueEditPanel panel = new NumericValueEditPanel();
            using (Form form = Hosting.Show(panel))
            {
                panel.BinaryValue = "1010";
                panel.DisplayCoding = NUMERIC_VALUE_TEXTBOX_CODING.HEX;
                Assert.Equal("A", panel.Value);
            }
        }
    }
}
