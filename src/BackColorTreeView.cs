/*
 * Tree control that, for each visible node in the clip area, lets the node's visual controller
 * draw it and then paints a colour swatch at the node's left edge. The swatch is filled from the
 * node's tag and outlined in the node's fore colour. Children are drawn recursively through
 * DrawNodeCollection only when the node is expanded.
 */
using System;
using System.Drawing;
using Crownwood.DotNetMagic.Controls;
using Agilent.BRARENIA.SPT.Tools;

namespace Agilent.BRARENIA.SPT.Widgets {
    /// <summary>
    /// Tree control that draws a colour swatch beside each node.
    /// </summary>
    public class BackColorTreeView : TreeControl {
        public BackColorTreeView() {
            DoubleClickExpand = 0;
        }

        protected override void DrawNode(Graphics g, Node n) {
            if (n.Visible) {
                INodeVC vc = n.VC;
                if (vc.IntersectsWith(this, n, _clipRectangle, false)) {
                    vc.Draw(this, n, g, _clipRectangle, 0, 0);
                    // The swatch is inset 3 px from the left and 2 px from the top, twice as wide
                    // as the node is tall and 5 px shorter; a 16 px node gives a 32 x 11 box.
                    Rectangle rect = new Rectangle(n.Bounds.Left + 3, n.Bounds.Top + 2, n.Bounds.Height * 2, n.Bounds.Height - 5);
                    Color color = Color.Empty;

                    // Supported node tags are a channel, a plain colour and a packet bar.
                    // Packet bar (packet button in the GUI) uses the PacketColorTagStruct.
                    if (n.Tag is ChannelInfo) {
                        color = ((ChannelInfo)n.Tag).ChannelColor;
                    } else if (n.Tag is Color) {
                        color = (Color)n.Tag;
                    } else if (n.Tag is PacketColorTagStruct) {
                        color = ((PacketColorTagStruct)n.Tag).Color;
                    } else {
                        // Any other tag, including null, gets a white swatch.
                        color = Color.White;
                    }

                    using (Brush backcolorBrush = new SolidBrush(color)) {
                        g.FillRectangle(backcolorBrush, rect);
                    }
                    using (Pen forePen = new Pen(n.ForeColor)) {
                        g.DrawRectangle(forePen, rect);
                    }

                }
                // Children are tested with a second call, with the last flag set, separately from
                // whether the node row itself was drawn.
                if (vc.IntersectsWith(this, n, _clipRectangle, true)) {
                    if (n.IsExpanded) {
                        DrawNodeCollection(g, n.Nodes);
                    }
                }
            }
        }

        /// <summary>
        /// Tag value for a channel node; only ChannelColor is read when drawing.
        /// </summary>
        public struct ChannelInfo {
            public int SourceHandle;  // SourceHandle
            public int ChannelIndex;  // Channel Index
            public Color ChannelColor;

            // initialize
            public ChannelInfo(int SourceHandle_p, int ChannelIndex_p, Color ChannelColor_p) {
                SourceHandle = SourceHandle_p;
                ChannelIndex = ChannelIndex_p;
                ChannelColor = ChannelColor_p;
            }
        }
    }
}
