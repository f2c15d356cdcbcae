// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IHasAssociatedOnlineHelpTopic2 : PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
    {
        System.Collections.Generic.IEnumerable<string> GetOnlineHelpUrls();
    }
}
