// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Attribute
{
    public class IntPlusGuid
    {
        public IntPlusGuid(object projectHandle, object objectGuid)
        {
        }
    }
}
