// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager12 : IObjectManager11
    {
        event ProjectLoadFinishedEventHandler ProjectLoadFinished;

        event ObjectRenamedEventHandler ObjectRenamed;

        event ObjectAddingEventHandler ObjectAdding;

        event ObjectEventHandler ObjectAdded;

        event ObjectRemovedEventHandler ObjectRemoved;

        event ObjectModifiedEventHandler ObjectModified;

        object GetUndoManager(int iPrimaryProjectHandle);

        void SetObject(IMetaObject metaObject, bool bCommit);

        IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid);

        void SetObject(IMetaObject device, bool bDone, object arg2);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid appGuid);

        object GetAllObjects(int iProjectHandle);

        void ForceUpgradeStorageProfile(int nProjectHandle);

        bool GetProfile(int nProjectHandle, out Profile primaryProfile, out string sStorageProfile);

        bool ExistsObject(int iProjectHandle, Guid guidObject);

        Guid AddObject(int nProjectHandle, object objectGuid, Guid arg2, IDeviceObject childDevice, string sName, int i);

        void RenameObject(int nProjectHandle, Guid objectGuid, string sName);

        IMetaObject GetObjectToModify(object metaObject);

        Guid[] GetAllObjects(int nProjectHandle, string stIdentifier);

        bool IsLoadProjectFinished(object handle, out int iCompileID);
    }
}
