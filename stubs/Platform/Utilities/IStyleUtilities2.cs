// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IStyleUtilities2 : IStyleUtilities
    {
        IVisualizationStyle DeriveStyle(int projectHandle, Guid objectGuid, bool arg2, out string errReason);
    }
}
