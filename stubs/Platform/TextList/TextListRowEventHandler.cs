// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TextList
{
    public delegate void TextListRowEventHandler(object sender, EventArgs e);
}
