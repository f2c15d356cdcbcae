// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public delegate void ModalViewCancelEventHandler(object sender, EventArgs e);
}
