// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntrySpec2 : PELTELOR.ElreVia.Composer.IEntrySpec
    {
        string GetOnlineHelpUrl();
    }
}
