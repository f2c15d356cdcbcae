// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class UnknownObject
    {
        public UnknownObject()
        {
        }

        public UnknownObject(System.Exception ex)
        {
        }
    }
}
