// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public interface INWLItemVisitor
    {
        void Visit(INWLImplementationObject impl);

        void Visit(INetwork inw);

        void Visit(IILStatement il);

        void Visit(IOperand op);
    }
}
