// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISimpleAdditionalCrossReferenceProvider
    {
        IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences();
    }
}
