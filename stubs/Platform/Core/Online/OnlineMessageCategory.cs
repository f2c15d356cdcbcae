// Stand-in for the platform's message category of the online messages.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineMessageCategory : IMessageCategory
    {
        public static readonly OnlineMessageCategory Singleton = new OnlineMessageCategory();

        public string Text
        {
            get { return "Online"; }
        }
    }
}
