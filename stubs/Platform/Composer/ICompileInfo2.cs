// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface ICompileInfo2 : PELTELOR.ElreVia.Composer.ICompileInfo
    {
        bool IsConstantExpression(PELTELOR.ElreVia.Composer.IDecl dclFB, string stInitialValueIEC);
    }
}
