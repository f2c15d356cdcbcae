// Stand-in for the platform's message category of the online messages.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Online
{
    // The message view tells categories apart by their type guid.
    [TypeGuid("{AE7DEB8A-04FF-4F9C-8844-6FE72EB67F0B}")]
    public class OnlineMessageCategory : IMessageCategory
    {
        public static readonly OnlineMessageCategory Singleton = new OnlineMessageCategory();

        public string Text
        {
            get { return "Online"; }
        }
    }
}
