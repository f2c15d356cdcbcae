// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.WorkspaceObject
{
    public interface IPerspectiveManager
    {
        IPerspective GetPerspective(string perspectiveName2);

        IPerspective CreatePerspective(string perspectiveName1);

        event EventHandler<PerspectiveActivatedEventArgs> PerspectiveActivated;
    }
}
