// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualElementRepositoryMessageCategory
    {
        public static IMessageCategory Singleton { get; set; }
    }
}
