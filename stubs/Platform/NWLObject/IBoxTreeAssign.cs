// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeAssign : INWLItem
    {
        PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; }

        IRValue RValue { get; }

        IFlags Flags { get; }
    }
}
