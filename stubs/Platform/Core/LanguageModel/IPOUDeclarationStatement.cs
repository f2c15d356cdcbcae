// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPOUDeclarationStatement : PELTELOR.ElreVia.Core.LanguageModel.IStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ReturnType { get; set; }

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IVariableDeclarationListStatement> DeclarationLists { get; set; }

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> ImplementsList { get; set; }

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.IExpression> ExtendsList { get; set; }
    }
}
