// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities
    {
        PELTELOR.ElreVia.LanguageModelUtilities.IAddressInfoCreator CreateAddressInfoCreator();

        PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseAndTypifyExpression(System.Guid gdApp, string stExp, int arg2, out System.Collections.Generic.IEnumerable<object> messages);
    }
}
