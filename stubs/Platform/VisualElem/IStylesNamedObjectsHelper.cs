// Stand-in for the platform's visualization styles (declared from what its callers use): the
// identifier under which generated code reads a named style object (a style color).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IStylesNamedObjectsHelper
    {
        IExpression2 GetNamedObjectIdentifier(ILanguageModelBuilder lmbuilder, object position, string stCanonicalName, bool bQualified);
    }
}
