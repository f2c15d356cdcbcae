// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.WorkspaceObject
{
    public interface IPerspectiveManager
    {
        PELTELOR.ElreVia.Core.Views.IPerspective GetPerspective(string perspectiveName2);

        PELTELOR.ElreVia.Core.Views.IPerspective CreatePerspective(string perspectiveName1);
    }
}
