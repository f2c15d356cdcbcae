// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager4 : PELTELOR.ElreVia.Core.IObjectManager3
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRenamingEventArgs> ObjectRenaming;

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectClosingEventArgs> ProjectClosing;
    }
}
