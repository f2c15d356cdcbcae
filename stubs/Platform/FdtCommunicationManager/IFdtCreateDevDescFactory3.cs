// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public interface IFdtCreateDevDescFactory3 : IFdtCreateDevDescFactory2
    {
    }
}
