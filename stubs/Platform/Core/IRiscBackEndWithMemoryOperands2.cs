// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndWithMemoryOperands2 : PELTELOR.ElreVia.Core.IRiscBackEndWithMemoryOperands
    {
        void CodeRegisterMemoryOperatorEx(object code, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, ref PELTELOR.ElreVia.Core.IRegister reg, PELTELOR.ElreVia.Core.LanguageModel.IExpression opMem);

        bool IsMemoryOperand(object arg0, object arg1, object code);
    }
}
