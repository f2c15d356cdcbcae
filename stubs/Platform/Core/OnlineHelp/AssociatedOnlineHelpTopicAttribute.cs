// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class AssociatedOnlineHelpTopicAttribute : System.Attribute
    {
        public AssociatedOnlineHelpTopicAttribute(string arg0)
        {
        }
        public object Url { get; set; }
    }
}
