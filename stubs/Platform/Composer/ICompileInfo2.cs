// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface ICompileInfo2 : ICompileInfo
    {
        bool IsConstantExpression(IDecl dclFB, string stInitialValueIEC);
    }
}
