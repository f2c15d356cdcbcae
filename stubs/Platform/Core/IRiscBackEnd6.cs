// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd6 : IRiscBackEnd5
    {
        void CodeExtendRegister(TypeClass tc, IRegister Reg);

        IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget);
    }
}
