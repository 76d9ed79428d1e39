using System;
using System.Drawing;
using Crownwood.DotNetMagic.Menus;
using Xunit;

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    public class GraphDatasetTests
    {
        [Fact]
        public void AddValueScalesClampsAndKeepsTheRunningAverageOfTheValuesKept()
        {
            GraphDataset ds = new GraphDataset("ds");
            ds.MinValue = 100;
            ds.MaxValue = 1000;
            ds.MaxNumberOfValues = 3;
            int changed = 0;
            ds.ValuesChanged += delegate { changed++; };

            ds.AddValue(500);
            ds.AddValue(5000);
            ds.AddValue(0);
            Assert.Equal(new object[] { 5.0, 10.0, 1.0 }, ds.Values.ToArray());
            Assert.Equal(1.0, ds.LastValue);

            ds.AddValue(300);
            Assert.Equal(new object[] { 10.0, 1.0, 3.0 }, ds.Values.ToArray());
            Assert.Equal(14.0 / 3, ds.RunningAverage, 10);
            Assert.Equal(4, changed);

            ds.Reset();
            Assert.Empty(ds.Values);
            Assert.Equal(5, changed);
            ds.AddValue(700);
            Assert.Equal(7.0, ds.RunningAverage);
        }
    }

    public class BarGraphTests
    {
        private static GraphDataset quarterFull()
        {
            GraphDataset ds = new GraphDataset("ds");
            ds.MaxValue = 1000;
            ds.GraphColor = Color.Red;
            ds.AddValue(250);
            return ds;
        }

        [Fact]
        public void TheBarIsTheLastValuesShareOfTheRange()
        {
            BarGraph bar = new BarGraph();
            bar.Dataset = quarterFull();
            bar.Size = new Size(200, 60);
            int offset = bar.Font.Height;
            Bitmap picture = Hosting.Draw(bar);
            int length = Hosting.Count(picture, new Rectangle(0, offset + 3, 200, 1), Color.Red);
            Assert.InRange(length, (200 - 2 * offset) / 4 - 1, (200 - 2 * offset) / 4 + 1);

            bar.Orientation = System.Windows.Forms.Orientation.Vertical;
            bar.Size = new Size(60, 200);
            picture = Hosting.Draw(bar);
            int height = Hosting.Count(picture, new Rectangle(15, 0, 1, 200), Color.Red);
            Assert.InRange(height, 180 / 4 - 1, 180 / 4 + 1);
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(15, 200 - 10 - 2).ToArgb());
        }
    }

    public class SpeedGraphTests
    {
        [Fact]
        public void TheNeedlePointsAlongTheAngleOfTheLastValue()
        {
            GraphDataset ds = new GraphDataset("ds");
            ds.MaxValue = 1000;
            ds.GraphColor = Color.Red;
            ds.AddValue(250);
            SpeedGraph dial = new SpeedGraph();
            dial.Dataset = ds;
            dial.Size = new Size(120, 120);
            Bitmap picture = Hosting.Draw(dial);

            Assert.True(needleAt(picture, 135 + 0.25 * 270));
            Assert.False(needleAt(picture, 135 + 0.75 * 270));
        }

        private static bool needleAt(Bitmap picture, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            int x = (int)Math.Round(60 + Math.Cos(radians) * 25);
            int y = (int)Math.Round(60 + Math.Sin(radians) * 25);
            return Hosting.Count(picture, new Rectangle(x - 1, y - 1, 3, 3), Color.Red) > 0;
        }
    }

    public class HistoryGraphTests
    {
        private static HistoryGraph rising(HistoryGraphDirection direction, HistoryGraphStyle style)
        {
            GraphDataset ds = new GraphDataset("rising");
            ds.MaxValue = 10000;
            ds.GraphColor = Color.Red;
            for (int i = 0; i < 20; i++)
            {
                ds.AddValue(i * 500);
            }
            HistoryGraph graph = new HistoryGraph();
            graph.Size = new Size(300, 150);
            graph.Direction = direction;
            graph.Style = style;
            graph.AddDataset(ds);
            return graph;
        }

        [Fact]
        public void TheNewestValueIsAtTheEdgeTheDirectionNames()
        {
            Bitmap picture = Hosting.Draw(rising(HistoryGraphDirection.RIGHTLEFT, HistoryGraphStyle.LINE));
            Assert.True(Hosting.Count(picture, new Rectangle(260, 0, 40, 150), Color.Red) > 20);
            Assert.Equal(0, Hosting.Count(picture, new Rectangle(0, 0, 250, 150), Color.Red));

            picture = Hosting.Draw(rising(HistoryGraphDirection.LEFTRIGHT, HistoryGraphStyle.LINE));
            Assert.True(Hosting.Count(picture, new Rectangle(0, 0, 60, 150), Color.Red) > 20);
            Assert.Equal(0, Hosting.Count(picture, new Rectangle(60, 0, 240, 150), Color.Red));
        }

        [Fact]
        public void FillColoursTheAreaUnderTheLineAndLineDoesNot()
        {
            HistoryGraph graph = rising(HistoryGraphDirection.RIGHTLEFT, HistoryGraphStyle.FILL);
            // Below the newest values, which lie in the upper half of the frame.
            Rectangle underTheLine = new Rectangle(282, 150 - graph.Font.Height - 20, 6, 16);
            Assert.Equal(6 * 16, Hosting.Count(Hosting.Draw(graph), underTheLine, Color.Red));

            graph.Style = HistoryGraphStyle.LINE;
            Assert.Equal(0, Hosting.Count(Hosting.Draw(graph), underTheLine, Color.Red));
        }

        [Fact]
        public void ADisabledDatasetLeavesNoPixel()
        {
            HistoryGraph graph = rising(HistoryGraphDirection.RIGHTLEFT, HistoryGraphStyle.FILL);
            graph.Datasets[0].Enabled = false;
            graph.ShowAverage = true;
            Assert.Equal(0, Hosting.Count(Hosting.Draw(graph), new Rectangle(0, 0, 300, 150), Color.Red));
        }

        [Fact]
        public void TheLargeZoomEntrySetsTenPixelsPerValue()
        {
            HistoryGraph graph = new HistoryGraph();
            PopupMenu menu = (PopupMenu)Hosting.Field(graph, "menu");
            MenuCommand zoom = menu.MenuCommands[4];
            Assert.Equal("Zoom", zoom.Text);
            zoom.MenuCommands[2].PerformClick();
            Assert.Equal(10, graph.PixelPerValue);
            Assert.True(zoom.MenuCommands[2].Checked);
            Assert.False(zoom.MenuCommands[0].Checked);
        }
    }
}
