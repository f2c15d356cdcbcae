// Stand-in for the platform's EtherCAT global variables (declared from what its callers use): the
// language model of an application's EtherCAT variables and the check that its task configuration
// calls the EtherCAT bus task. The stand-in keeps no such task configuration: it finds no task
// configuration or bus task, and its checks leave the project as it is.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.EthercatModularDevice
{
    public class ETCGlobalVariable
    {
        private readonly Guid _applicationGuid;

        public static IMetaObject GetTaskConfig(Guid objectGuid, out Guid refobjectGuid)
        {
            refobjectGuid = Guid.Empty;
            return null;
        }

        public static Guid GetBusTask(IDeviceObject2 arg0)
        {
            return Guid.Empty;
        }

        public ETCGlobalVariable()
        {
        }

        public ETCGlobalVariable(Guid applicationGuid)
        {
            _applicationGuid = applicationGuid;
        }

        public Guid ApplicationGuid
        {
            get { return _applicationGuid; }
        }

        public void RemoveTaskCalls(int iProjectHandle, Guid objectGuid, IMetaObjectStub arg2)
        {
        }

        public void CheckTaskconfig(bool arg0, Guid objectGuid)
        {
        }

        public void CheckTaskconfig(bool arg0, string stCycleTime, Guid deviceGuid)
        {
        }
    }
}
