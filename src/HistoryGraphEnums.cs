/*
 * Declares the two option enums that a history graph uses.
 */
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets {
#region enums

    // CheckHistoryGraph:enum for filling the history
    public enum HistoryGraphStyle {
        LINE,
        FILL
    }

    public enum HistoryGraphDirection {
        /// <summary>
        /// LEFTRIGHT is the first member and so has value zero, which is what an unassigned field
        /// of this type holds.
        /// </summary>
        LEFTRIGHT,
        RIGHTLEFT
    }

#endregion
}
