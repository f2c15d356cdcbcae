// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EtherCATMessageCategory
    {
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory Instance { get; set; }
    }
}
