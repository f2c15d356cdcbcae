// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IMDeclSyn2 : PELTELOR.ElreVia.Utilities.IMDeclSyn
    {
        PELTELOR.ElreVia.Composer.IMTokenComment Comment { get; }
    }
}
