// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeclSpec
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.ISecSpec> SecSpecs { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.IExtensionDeclCreator> DeclCreators { get; }

        bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);
    }
}
