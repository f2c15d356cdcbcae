// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTree : PELTELOR.ElreVia.NWLObject.INWLItem
    {
        PELTELOR.ElreVia.Core.Objects.IFlags Flags { get; }

        long Id { get; }

        void Visit(object arg0);

        bool IsOperand();
    }
}
