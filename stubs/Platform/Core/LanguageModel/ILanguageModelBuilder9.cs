// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder9 : ILanguageModelBuilder8
    {
        void SetType(object andExpression, ICompiledType typeBool);

        IOperatorExpression CreateOperatorExpression(object arg0, Operator aND, IExpression expUserCondition, IExpression instExpression);

        IExpression CreateOperatorExpression(object arg0, Operator symbolicAccess, IExpression strippedPath);

        IExpression CreateThisExpression(object arg0);

        ICompiledType CreateSimpleType(TypeClass arg0);

        IExpression ParseExpression(object condition, bool arg1);
    }
}
