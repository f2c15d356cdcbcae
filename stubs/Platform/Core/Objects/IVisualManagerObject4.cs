// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualManagerObject4 : IVisualManagerObject3
    {

        void CreateVisualizationFiles(string path, bool arg1);

        IVisualizationClientInstantiationStorage CreateVisualizationInstantiationStorage();
    }
}
