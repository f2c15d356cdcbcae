// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscFrontEnd
    {
        void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister reg1, IRegister reg2, ref IRegister regDest);

        void CodeMinMax(Operator op, TypeClass tc, IRegister reg1, IRegister reg2);

        void CodeStringCompare(Operator op, TypeClass tc, IRegister reg1, IRegister reg2, ref IRegister regDest);

        IRiscCompiledCode CreateDefaultCompiledCode();

        IRegisterManager CreateDefaultRegisterManager();
    }
}
