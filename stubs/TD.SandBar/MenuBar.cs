// Stand-in for TD.SandBar: a menu bar, the menus it holds.
using System.Collections.Generic;

namespace TD.SandBar
{
    public class MenuBar
    {
        public MenuBar()
        {
            Items = new List<MenuBarItem>();
        }

        public List<MenuBarItem> Items { get; private set; }
    }
}
