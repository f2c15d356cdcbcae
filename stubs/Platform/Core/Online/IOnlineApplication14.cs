// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication14 : PELTELOR.ElreVia.Core.Online.IOnlineApplication13
    {
        PELTELOR.ElreVia.Core.IApplicationContent ReadApplicationContent();
    }
}
