// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject4 : PELTELOR.ElreVia.Core.Objects.IVisualManagerObject3
    {
        PELTELOR.ElreVia.Core.Objects.IViewSettings ViewSettings { get; }

        void CreateVisualizationFiles(string path, bool arg1);

        PELTELOR.ElreVia.Core.IVisualizationClientInstantiationStorage CreateVisualizationInstantiationStorage();
    }
}
