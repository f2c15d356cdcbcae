// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeAssign : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; }

        PELTELOR.ElreVia.NWLObject.IRValue RValue { get; }

        long Id { get; }

        PELTELOR.ElreVia.Core.Objects.IFlags Flags { get; }
    }
}
