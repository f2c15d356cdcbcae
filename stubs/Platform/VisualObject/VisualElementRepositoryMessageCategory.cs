// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualElementRepositoryMessageCategory
    {
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory Singleton { get; set; }
    }
}
