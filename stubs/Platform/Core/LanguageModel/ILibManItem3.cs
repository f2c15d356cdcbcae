// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibManItem3 : PELTELOR.ElreVia.Core.ILibManItem2
    {
        long Id { get; }

        System.Collections.Generic.Dictionary<string, PELTELOR.ElreVia.Core.LanguageModel.IExpression> GetParameterValues();
    }
}
