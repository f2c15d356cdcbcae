// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ProjectUpdate
    {
        public static void AddBeforeUpdateDeviceAction(int arg0, string arg1, System.Action<int, System.Guid> fixCpuParameters)
        {
            throw new System.NotImplementedException();
        }
    }
}
