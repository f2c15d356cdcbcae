// Stand-in for the platform: the online help topic (URL "file.chm::/topic.htm") of a class.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class AssociatedOnlineHelpTopicAttribute : System.Attribute
    {
        public AssociatedOnlineHelpTopicAttribute(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
