// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleParamDecl2 : PELTELOR.ElreVia.Composer.IModuleParamDecl
    {
        System.Collections.Generic.IList<string> Modifiers { get; }
    }
}
