// Stand-in for TD.SandBar's MenuPopupEventArgs: the arguments of BeforePopup.
using System;

namespace TD.SandBar
{
    public class MenuPopupEventArgs : EventArgs
    {
    }
}
