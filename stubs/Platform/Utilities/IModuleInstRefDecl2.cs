// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstRefDecl2 : PELTELOR.ElreVia.Utilities.IModuleInstRefDecl
    {
        System.Collections.Generic.IList<string> Modifiers { get; }
    }
}
