using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.BRARENIA.SPT.Tools;

namespace Agilent.BRARENIA.SPT.Widgets {
    /// <summary>
    /// struct used for the color tag..
    /// </summary>
    public struct PacketColorTagStruct {
        /// <summary>
        /// Name of the Protocol to display
        /// </summary>
        public String ProtocolName;

        /// <summary>
        /// Index of the protocol in the packet
        /// </summary>
        public int Index;

        /// <summary>
        /// color to use for display
        /// </summary>
        public Color Color;

    }
}
