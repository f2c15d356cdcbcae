// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IObjectDiffViews
    {
        IEnumerable<IDiffView3> ToList();
    }
}
