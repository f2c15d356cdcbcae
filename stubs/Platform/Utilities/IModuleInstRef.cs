// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstRef
    {
        string DeclId { get; }

        System.Collections.Generic.IList<string> Instances { get; }
    }
}
