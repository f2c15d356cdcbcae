// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMgrHelper
    {
        public static object FindObject<T>(int projectHandle, System.Action<object> arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
