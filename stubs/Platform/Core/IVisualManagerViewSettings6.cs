// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualManagerViewSettings6 : PELTELOR.ElreVia.Core.Views.IVisualManagerViewSettings5
    {
        int MaxNumOfClients { get; }
    }
}
