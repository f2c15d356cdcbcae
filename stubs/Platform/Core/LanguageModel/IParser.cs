// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParser
    {
        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ParseTypeDeclaration();

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseOperand();

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement ParseStatement();
    }
}
