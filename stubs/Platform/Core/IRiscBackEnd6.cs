// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd6 : PELTELOR.ElreVia.Core.IRiscBackEnd5
    {
        void CodeExtendRegister(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister reg);

        PELTELOR.ElreVia.Core.IRegister GenerateExternalFunctionCall(PELTELOR.ElreVia.Core.LanguageModel.ICallExpression call, PELTELOR.ElreVia.Core.LanguageModel.ISignature signToCall, PELTELOR.ElreVia.Core.LanguageModel.IExpression expCallTarget);
    }
}
