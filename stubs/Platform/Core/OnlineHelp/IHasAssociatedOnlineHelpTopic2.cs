// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IHasAssociatedOnlineHelpTopic2 : IHasAssociatedOnlineHelpTopic
    {
        IEnumerable<string> GetOnlineHelpUrls();
    }
}
