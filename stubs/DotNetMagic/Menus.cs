// Stand-in for the Crownwood DotNetMagic UI library (no registry serves it): the members the
// widgets call, written from those callers. The popup is a Windows Forms ContextMenuStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Menus
{
    public enum Animate
    {
        System
    }

    public enum Animation
    {
        System
    }

    /// <summary>
    /// One entry of a popup menu; the text "-" makes a separator, MenuCommands its submenu.
    /// </summary>
    public class MenuCommand
    {
        private readonly MenuCommandCollection _menuCommands = new MenuCommandCollection();
        private readonly ImageList _imageList;
        private readonly int _imageIndex = -1;

        public MenuCommand(string text)
        {
            Text = text;
        }

        public MenuCommand(string text, ImageList imageList, int imageIndex, Shortcut shortcut, EventHandler clickHandler)
            : this(text)
        {
            _imageList = imageList;
            _imageIndex = imageIndex;
            if (clickHandler != null)
            {
                Click += clickHandler;
            }
        }

        public event EventHandler Click;

        public string Text { get; set; }

        public bool Checked { get; set; }

        /// <summary>
        /// The picture the entry shows, or null.
        /// </summary>
        internal Image Image
        {
            get
            {
                if (_imageList != null && _imageIndex >= 0 && _imageIndex < _imageList.Images.Count)
                {
                    return _imageList.Images[_imageIndex];
                }
                return null;
            }
        }

        public MenuCommandCollection MenuCommands
        {
            get { return _menuCommands; }
        }

        /// <summary>
        /// Raises Click with this command as sender, as choosing the entry does.
        /// </summary>
        public void PerformClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class MenuCommandCollection : IEnumerable
    {
        private readonly List<MenuCommand> _commands = new List<MenuCommand>();

        public int Count
        {
            get { return _commands.Count; }
        }

        public MenuCommand this[int index]
        {
            get { return _commands[index]; }
        }

        public void Add(MenuCommand command)
        {
            _commands.Add(command);
        }

        public void AddRange(MenuCommand[] commands)
        {
            _commands.AddRange(commands);
        }

        public void Clear()
        {
            _commands.Clear();
        }

        public bool Contains(MenuCommand command)
        {
            return _commands.Contains(command);
        }

        public IEnumerator GetEnumerator()
        {
            return _commands.GetEnumerator();
        }
    }

    /// <summary>
    /// Shows its MenuCommands as a context menu at a screen position.
    /// </summary>
    public class PopupMenu
    {
        private readonly MenuCommandCollection _menuCommands = new MenuCommandCollection();
        private ContextMenuStrip _strip;

        public MenuCommandCollection MenuCommands
        {
            get { return _menuCommands; }
        }

        /// <summary>
        /// This stub only stores Style, AllowLayered, Animate and AnimateStyle; TrackPopup ignores
        /// them and always shows a plain ContextMenuStrip, unlike DotNetMagic, whose popup menu
        /// draws in the chosen visual style.
        /// </summary>
        public VisualStyle Style { get; set; }

        public bool AllowLayered { get; set; }

        public Animate Animate { get; set; }

        public Animation AnimateStyle { get; set; }

        public void TrackPopup(Point screenPosition)
        {
            DestroyHandle();
            _strip = new ContextMenuStrip();
            addItems(_strip.Items, _menuCommands);
            _strip.Show(screenPosition);
        }

        public void Dismiss()
        {
            if (_strip != null)
            {
                _strip.Close();
            }
        }

        public void DestroyHandle()
        {
            if (_strip != null)
            {
                _strip.Dispose();
                _strip = null;
            }
        }

        private static void addItems(ToolStripItemCollection items, MenuCommandCollection commands)
        {
            foreach (MenuCommand command in commands)
            {
                if (command.Text == "-")
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(command.Text);
                item.Checked = command.Checked;
                item.Image = command.Image;
                if (command.MenuCommands.Count > 0)
                {
                    addItems(item.DropDownItems, command.MenuCommands);
                }
                else
                {
                    MenuCommand chosen = command;
                    item.Click += delegate { chosen.PerformClick(); };
                }
                items.Add(item);
            }
        }
    }
}
