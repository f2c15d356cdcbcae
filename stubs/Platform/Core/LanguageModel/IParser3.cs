// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser3 : IParser2
    {
        ISignature ParseInterface();

        object ParseGlobalVarlist(string stName);

        IStatement ParseVariableDeclarationList();
    }
}
