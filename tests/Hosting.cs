using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.BRARENIA.SPT.Widgets.Tests
{
    /// <summary>
    /// Hosts controls in a shown Form, as a program does, and reaches what a user reaches.
    /// </summary>
    internal static class Hosting
    {
        public static Form Show(params Control[] controls)
        {
            Form form = new Form();
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(0, 0);
            form.ClientSize = new Size(600, 400);
            form.Controls.AddRange(controls);
            form.Show();
            Pump();
            return form;
        }

        /// <summary>
        /// Runs the form in a message loop, as Application.Run does for a program, and takes one
        /// step each tick; keys typed in a step reach the controls before the next.
        /// </summary>
        public static void Run(Form form, params Action[] steps)
        {
            Exception failure = null;
            int next = 0;
            Timer timer = new Timer();
            timer.Interval = 150;
            timer.Tick += delegate
            {
                try
                {
                    steps[next++]();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                if (failure != null || next >= steps.Length)
                {
                    timer.Stop();
                    form.Close();
                }
            };
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(0, 0);
            form.Shown += delegate { timer.Start(); };
            Application.Run(form);
            timer.Dispose();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>
        /// Moves the pointer onto the control (keys go to the window under it) and runs xdotool
        /// with the given commands, e.g. "type AB" or "key Return" or "click 1".
        /// </summary>
        public static void Xdo(Control control, string commands)
        {
            Xdo(control, new Point(control.Width / 2, control.Height / 2), commands);
        }

        /// <summary>
        /// The same with the pointer on a point of the control.
        /// </summary>
        public static void Xdo(Control control, Point point, string commands)
        {
            Point p = control.PointToScreen(point);
            ProcessStartInfo start = new ProcessStartInfo("xdotool", "mousemove " + p.X + " " + p.Y + " " + commands);
            start.UseShellExecute = false;
            using (Process xdotool = Process.Start(start))
            {
                xdotool.WaitForExit();
            }
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        public static object Field(object target, string name)
        {
            Type type = target.GetType();
            while (type != null)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field.GetValue(target);
                }
                type = type.BaseType;
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target.GetType();
            while (type != null)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == args.Length)
                    {
                        return method.Invoke(target, args);
                    }
                }
                type = type.BaseType;
            }
            throw new MissingMethodException(name);
        }

        public static Bitmap Draw(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Rectangle all = new Rectangle(0, 0, control.Width, control.Height);
                Call(control, "OnPaintBackground", new PaintEventArgs(g, all));
                Call(control, "OnPaint", new PaintEventArgs(g, all));
            }
            return bitmap;
        }

        public static int Count(Bitmap bitmap, Rectangle area, Color color)
        {
            int count = 0;
            for (int x = Math.Max(0, area.Left); x < Math.Min(bitmap.Width, area.Right); x++)
            {
                for (int y = Math.Max(0, area.Top); y < Math.Min(bitmap.Height, area.Bottom); y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    // Antialiased text blends into the background, so near colours count too.
                    if (Math.Abs(pixel.R - color.R) + Math.Abs(pixel.G - color.G) + Math.Abs(pixel.B - color.B) <= 120)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
