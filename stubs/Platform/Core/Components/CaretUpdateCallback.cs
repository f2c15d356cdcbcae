// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public delegate void CaretUpdateCallback(object sender, int nCaretPosition);
}
