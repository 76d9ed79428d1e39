/*
 * Declares two parameterless void delegates; their handlers receive no sender or event data.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Agilent.BRARENIA.SPT.Widgets
{
    public delegate void DropDownPopupStartEventHandler();

    public delegate void NodeSelectEventHandler();
}
