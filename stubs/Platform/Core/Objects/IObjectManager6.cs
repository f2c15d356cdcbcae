// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager6 : PELTELOR.ElreVia.Core.IObjectManager5
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectLoadFinishedEventArgs> ProjectLoadFinished;
    }
}
