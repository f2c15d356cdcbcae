// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntrySyn2 : PELTELOR.ElreVia.Utilities.IEntrySyn
    {
        PELTELOR.ElreVia.Composer.IMTokenComment Comment { get; }
    }
}
