// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd5 : PELTELOR.ElreVia.Core.IRiscBackEnd4
    {
        int StringConstantAlignment { get; }

        void CodeLoadStringByteArray(string st, byte[] bytes, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, PELTELOR.ElreVia.Core.IRegister RegDest);
    }
}
