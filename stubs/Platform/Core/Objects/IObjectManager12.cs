// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager12 : PELTELOR.ElreVia.Core.IObjectManager11
    {
        event PELTELOR.ElreVia.Core.ProjectLoadFinishedEventHandler ProjectLoadFinished;

        event PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventHandler ObjectRenamed;

        event PELTELOR.ElreVia.Core.Objects.ObjectAddingEventHandler ObjectAdding;

        event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectAdded;

        event PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler ObjectRemoved;

        event PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler ObjectModified;

        object GetUndoManager(int iPrimaryProjectHandle);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, bool bCommit);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int projectHandle, System.Guid objectGuid);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject device, bool bDone, object arg2);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int nProjectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int projectHandle, System.Guid appGuid);

        object GetAllObjects(int iProjectHandle);

        void ForceUpgradeStorageProfile(int nProjectHandle);

        bool GetProfile(int nProjectHandle, out PELTELOR.ElreVia.Core.Components.Profile primaryProfile, out string sStorageProfile);

        bool ExistsObject(int iProjectHandle, System.Guid guidObject);

        System.Guid AddObject(int nProjectHandle, object objectGuid, System.Guid arg2, PELTELOR.ElreVia.DeviceObject.IDeviceObject childDevice, string sName, int i);

        void RenameObject(int nProjectHandle, System.Guid objectGuid, string sName);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(object metaObject);

        System.Guid[] GetAllObjects(int nProjectHandle, string stIdentifier);

        bool IsLoadProjectFinished(object handle, out int iCompileID);
    }
}
