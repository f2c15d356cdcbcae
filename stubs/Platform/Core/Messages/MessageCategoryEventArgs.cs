// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessageCategoryEventArgs : System.EventArgs
    {
        public object Category { get; set; }
    }
}
