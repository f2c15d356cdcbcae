// Stand-in for TD.SandBar's MenuItemBase: a menu entry with its shortcut, check mark, tag and the
// entries of its submenu; BeforePopup is raised before the submenu shows.
using System.Windows.Forms;

namespace TD.SandBar
{
    public abstract class MenuItemBase : ToolbarItemBase
    {
        public delegate void BeforePopupEventHandler(object sender, MenuPopupEventArgs e);

        protected MenuItemBase(string text)
            : base(new ToolStripMenuItem(text))
        {
            Items = new MenuItemCollection();
        }

        public MenuItemCollection Items { get; private set; }

        public object Tag { get; set; }

        public bool Checked { get; set; }

        public Shortcut Shortcut { get; set; }

        public event BeforePopupEventHandler BeforePopup;

        protected virtual void OnBeforePopup(MenuPopupEventArgs e)
        {
            if (BeforePopup != null)
                BeforePopup(this, e);
        }

        internal void PerformActivate()
        {
            OnActivate(System.EventArgs.Empty);
        }
    }
}
