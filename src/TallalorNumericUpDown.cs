/*
 * Reading Value on leave makes NumericUpDown commit any typed text before normal leave handling.
 */
using System;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets {

    public class TallalorNumericUpDown : NumericUpDown {

        protected override void OnLeave(EventArgs e) {
            var dummy = this.Value;
            base.OnLeave(e);
        }
    }
}
