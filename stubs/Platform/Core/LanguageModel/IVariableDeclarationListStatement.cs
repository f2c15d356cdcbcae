// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableDeclarationListStatement : PELTELOR.ElreVia.Core.LanguageModel.IStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.VarFlag Flags { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IVariableDeclarationStatement> Declarations { get; }
    }
}
