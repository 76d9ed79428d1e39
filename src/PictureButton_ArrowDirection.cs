using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Agilent.BRARENIA.SPT.Tools;


namespace Agilent.BRARENIA.SPT.Widgets {
#region enum

    // PictureButton-enum for specifying the direction of the arrow
    public enum PictureButton_ArrowDirection {
        /// <summary>
        /// Direction an arrow on the button points.
        /// </summary>
        Up,
        Down,
        Left,
        Right
    }

#endregion
}
