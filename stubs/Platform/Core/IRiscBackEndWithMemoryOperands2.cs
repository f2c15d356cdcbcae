// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndWithMemoryOperands2 : IRiscBackEndWithMemoryOperands
    {
        void CodeRegisterMemoryOperatorEx(object code, TypeClass tc, ref IRegister reg, IExpression opMem);

        bool IsMemoryOperand(object arg0, object arg1, object code);
    }
}
