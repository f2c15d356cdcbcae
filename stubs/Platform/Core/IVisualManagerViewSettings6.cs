// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualManagerViewSettings6 : IVisualManagerViewSettings5
    {
        int MaxNumOfClients { get; set; }
    }
}
