// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd5 : IRiscBackEnd4
    {
        int StringConstantAlignment { get; }

        void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest);
    }
}
