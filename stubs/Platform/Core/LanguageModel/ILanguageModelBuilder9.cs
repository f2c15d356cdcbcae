// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder9 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder8
    {
        void SetType(object andExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType typeBool);

        PELTELOR.ElreVia.Core.LanguageModel.IOperatorExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator aND, PELTELOR.ElreVia.Core.LanguageModel.IExpression expUserCondition, PELTELOR.ElreVia.Core.LanguageModel.IExpression instExpression);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateOperatorExpression(object arg0, PELTELOR.ElreVia.Core.LanguageModel.Operator symbolicAccess, PELTELOR.ElreVia.Core.LanguageModel.IExpression strippedPath);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression CreateThisExpression(object arg0);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression(object condition, bool arg1);
    }
}
