// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface IProjectModelProvider
    {
        IProjectModel CreateProjectModel(INavigatorControl control, int effectiveProjectHandle, Guid structuredViewGuid);
    }
}
