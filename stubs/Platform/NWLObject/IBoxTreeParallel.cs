// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeParallel : IBoxTree
    {
        IBoxTree[] Trees { get; }

        IBoxTree Input { get; }

        OperationMode Mode { get; }
    }
}
