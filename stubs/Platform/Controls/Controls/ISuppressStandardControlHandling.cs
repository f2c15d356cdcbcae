// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ISuppressStandardControlHandling
    {
        bool HandleStandardCommandByView(Guid gdStandardCommand);
    }
}
