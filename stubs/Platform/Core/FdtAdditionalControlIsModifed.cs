// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public delegate void FdtAdditionalControlIsModifed(object sender, EventArgs e);
}
