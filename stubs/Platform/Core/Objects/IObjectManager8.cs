// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager8 : PELTELOR.ElreVia.Core.Objects.IObjectManager7
    {
        event PELTELOR.ElreVia.Core.Objects.ObjectCancelEventHandler ObjectRemoving;

        event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectModifying;

        event PELTELOR.ElreVia.Core.Objects.ObjectAddingEventHandler ObjectAdding;

        event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectAdded;

        PELTELOR.ElreVia.Core.Objects.IObjectFactoryManager ObjectFactoryManager { get; }

        event PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler ObjectModified;

        PELTELOR.ElreVia.Core.IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

        event PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler ObjectRemoved;

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectClosingEventArgs> ProjectClosing;

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectSavingEventArgs> ProjectSaving;

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectLoadFinishedEventArgs> ProjectLoadFinished;

        event PELTELOR.ElreVia.Core.Objects.ObjectMovedEventHandler ObjectMoved;

        event PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventHandler ObjectRenamed;

        event PELTELOR.ElreVia.Core.Objects.ObjectCancelEventHandler ObjectModificationRequested;

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int nProjectHandle, System.Guid gdObj);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject mo, bool bEditorDirtyStatus, object e);

        bool IsObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int nProjectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int nProjectHandle, System.Guid objectGuid);

        bool ExistsObject(int iProjectHandle, System.Guid globalTextListObject);

        System.Guid[] GetAllObjects(int iProjectHandle);

        System.Guid[] GetAllObjects(int handle, string stObjectName);

        void FinishLoadProject(int handle);

        bool ExistsProject(int projectHandle);

        System.Guid AddObject(int nProj, System.Guid gdParent, System.Guid gdNewDev, object newDev, string name, int arg5);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);

        PELTELOR.ElreVia.Core.Objects.IProjectStructure GetProjectStructure(int handle);

        PELTELOR.ElreVia.Core.Objects.IStructuredView GetStructuredView(int iProjectHandle, System.Guid structuredViewGuid);

        string GetFullName(int nProjectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IUndoManager GetUndoManager(int nProjectHandle);

        void RenameObject(int projectHandle, System.Guid folderId, string newFolderName);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject obj, bool objChanged);

        void PutAuxiliaryFileEntry(object handle, string arg1, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream auxFileEntryStream);

        void GetAuxiliaryFileEntry(object handle, string arg1, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream auxFileEntryStream);

        bool ExistsAuxiliaryFileEntry(object handle, string arg1);

        bool IsLoadProjectFinished(object handle, out object timestamp);

        void RemoveObject(int nProj, System.Guid gdObj);

        void RemoveObjectWithoutParentCheck(int projectHandle, System.Guid objectGuid);
    }
}
