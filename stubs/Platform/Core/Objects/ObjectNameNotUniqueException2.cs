// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNameNotUniqueException2 : System.Exception
    {
        public ObjectNameNotUniqueException2(int handle, System.Guid objectGuid, System.Guid subObjectGuid, string stName)
        {
        }
    }
}
