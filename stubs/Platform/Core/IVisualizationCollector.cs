// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationCollector
    {
        PELTELOR.ElreVia.VisualObject.IVisualObjectId[] DialogsToInstantiate { get; }

        PELTELOR.ElreVia.VisualObject.IVisualObjectId[] VisualizationsToInstantiate { get; }

        void Initialize(int nProjectHandleStartVisu, System.Guid gdApplication, bool arg2, bool arg3);
    }
}
