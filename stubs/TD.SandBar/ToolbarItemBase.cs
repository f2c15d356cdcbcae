// Stand-in for TD.SandBar's ToolbarItemBase: an item of a tool bar or status bar, shown by a tool
// strip item.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
    public abstract class ToolbarItemBase : Component
    {
        private Icon _icon;

        protected ToolbarItemBase(ToolStripItem item)
        {
            Item = item;
            Item.Click += (sender, e) => OnActivate(e);
        }

        internal ToolStripItem Item { get; private set; }

        public string Text
        {
            get { return Item.Text; }
            set { Item.Text = value; }
        }

        public string ToolTipText
        {
            get { return Item.ToolTipText; }
            set { Item.ToolTipText = value; }
        }

        public Icon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                Item.Image = value == null ? null : value.ToBitmap();
            }
        }

        public bool Enabled
        {
            get { return Item.Enabled; }
            set { Item.Enabled = value; }
        }

        /// <summary>Whether the item is meant to be shown (as set, also while its bar is hidden).</summary>
        public bool Visible
        {
            get { return Item.Available; }
            set { Item.Available = value; }
        }

        public Color ForeColor
        {
            get { return Item.ForeColor; }
            set { Item.ForeColor = value; }
        }

        /// <summary>A separator stands before an item that begins a group.</summary>
        public bool BeginGroup { get; set; }

        public event EventHandler Activate;

        protected virtual void OnActivate(EventArgs e)
        {
            if (Activate != null)
                Activate(this, e);
        }
    }
}
