// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RequiredIdentifier
    {
        public RequiredIdentifier(object identifier, object usingElement, bool arg2)
        {
        }
        public object Identifier { get; set; }

        public object UsingElement { get; set; }
    }
}
