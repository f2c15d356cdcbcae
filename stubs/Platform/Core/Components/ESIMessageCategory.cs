// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ESIMessageCategory
    {
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory Instance { get; set; }
    }
}
