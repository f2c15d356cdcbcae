// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class UpdateManager
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance()
        {
            throw new NotImplementedException();
        }
    }
}
