// Stand-in for the platform: the default online help topic (URL "file.chm::/topic.htm") of a plug-in.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
    public class AssociatedOnlineHelpDefaultTopicAttribute : System.Attribute
    {
        public AssociatedOnlineHelpDefaultTopicAttribute(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
