// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter5 : ICodeAdapter4
    {
        byte[] GetStringBytes(string st, TypeClass tc, bool bMotorolaByteOrder, int nStringConstantAlignment);
    }
}
