// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeParallel : INWLItem
    {
        IEnumerable Trees { get; }

        IInput Input { get; }

        OperationMode Mode { get; }
    }
}
