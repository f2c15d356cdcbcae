// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.EthercatModularDevice
{
    public class ETCGlobalVariable
    {
        public static IMetaObject GetTaskConfig(Guid objectGuid, out Guid refobjectGuid)
        {
            throw new NotImplementedException();
        }

        public static Guid GetBusTask(IDeviceObject2 arg0)
        {
            throw new NotImplementedException();
        }

        public ETCGlobalVariable()
        {
        }

        public ETCGlobalVariable(object applicationGuid)
        {
        }
        public void RemoveTaskCalls(int iProjectHandle, Guid objectGuid, IMetaObjectStub arg2)
        {
            throw new NotImplementedException();
        }

        public void CheckTaskconfig(bool arg0, object objectGuid)
        {
            throw new NotImplementedException();
        }

        public void CheckTaskconfig(bool arg0, string stCycleTime, Guid deviceGuid)
        {
            throw new NotImplementedException();
        }
    }
}
