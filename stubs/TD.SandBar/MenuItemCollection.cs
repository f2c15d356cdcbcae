// Stand-in for TD.SandBar's MenuItemCollection: the entries of a menu.
using System.Collections.Generic;

namespace TD.SandBar
{
    public class MenuItemCollection : List<ToolbarItemBase>
    {
    }
}
