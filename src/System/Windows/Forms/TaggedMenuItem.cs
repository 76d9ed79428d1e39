using System;
using System.Windows.Forms;

namespace System.Windows.Forms {
    /// <summary>
    /// Menu-Item supporting Tag- Property
    /// </summary>
    public class TaggedMenuItem : MenuItem {
        /// <summary>
        /// Kept outside the base class, so every copy made through the menu system must carry it
        /// over explicitly.
        /// </summary>
        private object _tag;

        /// <summary>
        /// constructors
        /// </summary>
        public TaggedMenuItem() : base() { }
        public TaggedMenuItem(string text) : base(text) { }
        public TaggedMenuItem(string text, EventHandler onClick) : base(text, onClick) { }
        public TaggedMenuItem(string text, MenuItem[] items) : base(text, items) { }
        public TaggedMenuItem(string text, EventHandler onClick, Shortcut shortcut) : base(text, onClick, shortcut) { }
        public TaggedMenuItem(MenuMerge mergeType, int mergeOrder, Shortcut shortcut, string text, 
                              EventHandler onClick, EventHandler onPopup, EventHandler onSelect, MenuItem[] items) 
	              : base(mergeType, mergeOrder, shortcut, text, onClick, onPopup, onSelect, items) { }

        /// <summary>
        /// Property of Tag
        /// implementation as the Tag-Property of the System.Windows.Forms.Control
        /// </summary>
        public object Tag {
	        get {
		        return this._tag;
	        }
	        set {
		        this._tag = value;
	        }
        }

        /// <summary>
        /// new Override of CloneMenu called from System.Windows.Forms.Menu
        /// </summary>
        /// <returns></returns>
        public override MenuItem CloneMenu() {
            TaggedMenuItem mi = new TaggedMenuItem();
            // Copies the base menu state into the new item; the tag is then copied by hand since
            // the base copy does not know it.
            mi.CloneMenu(this);
            mi._tag = this._tag;
            return mi;
        }

        /// <summary>
        /// new Override of MergeMenu called from System.Windows.Forms.Menu
        /// </summary>
        /// <returns></returns>
        public override MenuItem MergeMenu() {
            // Cloning already copies the tag; merging then adds this item's submenu entries into
            // the copy.
            TaggedMenuItem tmi = (this.CloneMenu() as TaggedMenuItem);
            tmi._tag = this._tag;
            tmi.MergeMenu(this);
            return tmi;
        }
    }
}
