// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDeclSpec
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.ISecSpec> SecSpecs { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IExtensionDeclCreator> DeclCreators { get; }

        object Check { get; }
    }
}
