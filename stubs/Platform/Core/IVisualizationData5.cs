// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationData5 : IVisualizationData4
    {
        int CurrentClientID { get; set; }
    }
}
