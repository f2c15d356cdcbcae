// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTree : INWLItem
    {
        IFlags Flags { get; }

        void Visit(IBoxTreeVisitor visitor);

        bool IsOperand();
    }
}
