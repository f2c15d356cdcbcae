// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.EthercatModularDevice
{
    public class ETCGlobalVariable
    {
        public static PELTELOR.ElreVia.Core.Objects.IMetaObject GetTaskConfig(System.Guid objectGuid, out System.Guid refobjectGuid)
        {
            throw new System.NotImplementedException();
        }

        public static System.Guid GetBusTask(PELTELOR.ElreVia.DeviceObject.IDeviceObject2 arg0)
        {
            throw new System.NotImplementedException();
        }

        public ETCGlobalVariable()
        {
        }

        public ETCGlobalVariable(object applicationGuid)
        {
        }
        public void RemoveTaskCalls(int iProjectHandle, System.Guid objectGuid, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub arg2)
        {
            throw new System.NotImplementedException();
        }

        public void CheckTaskconfig(bool arg0, object objectGuid)
        {
            throw new System.NotImplementedException();
        }
    }
}
