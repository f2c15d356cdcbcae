// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Messages
{
    public class Sercos3MessageCategory
    {
        public static IMessageCategory Instance { get; set; }
    }
}
