// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CoreDumpCommandHelper
    {
        public static System.Version GetRuntimeVersion(object applicationGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
