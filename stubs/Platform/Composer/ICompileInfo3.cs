// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface ICompileInfo3 : ICompileInfo2
    {
        System.Collections.Generic.IEnumerable<string> EnumConstants(PELTELOR.ElreVia.Composer.IDecl dclCalling, string stType);
    }
}
