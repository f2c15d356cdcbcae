// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter5 : ICodeAdapter4
    {
        byte[] GetStringBytes(object arg0, TypeClass tc, bool motorolaByteOrder, int stringConstantAlignment);
    }
}
