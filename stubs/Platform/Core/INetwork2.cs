// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface INetwork2 : INetwork
    {
    }
}
