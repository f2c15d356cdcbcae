// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem4 : PELTELOR.ElreVia.Core.LanguageModel.ILibManItem3
    {
        System.Exception TryLoad(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);

        System.Collections.Generic.Dictionary<string, PELTELOR.ElreVia.Core.LanguageModel.IExpression> GetParameterValues(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx);
    }
}
