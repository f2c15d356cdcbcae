// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder9 : ILanguageModelBuilder8
    {
        void SetType(object andExpression, ICompiledType typeBool);

        IExpression CreateThisExpression(object arg0);

        IExpression ParseExpression(object condition, bool arg1);
    }
}
