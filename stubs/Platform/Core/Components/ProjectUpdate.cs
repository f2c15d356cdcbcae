// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ProjectUpdate
    {
        public static void AddBeforeUpdateDeviceAction(int arg0, string arg1, Action<int, Guid> fixCpuParameters)
        {
            throw new NotImplementedException();
        }
    }
}
