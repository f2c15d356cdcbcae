// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate bool ContextMenuFilterCallback(Guid commandGuid);
}
