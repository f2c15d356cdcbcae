// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCLocalizer
    {
        string GetLocalizedString(string id);
    }
}
