// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICodeAdapter5 : PELTELOR.ElreVia.Core.ICodeAdapter4
    {
        byte[] GetStringBytes(object arg0, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, bool motorolaByteOrder, int stringConstantAlignment);
    }
}
