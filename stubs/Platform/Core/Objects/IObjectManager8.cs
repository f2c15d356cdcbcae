// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager8 : IObjectManager7
    {
        event ObjectCancelEventHandler ObjectRemoving;

        event ObjectEventHandler ObjectModifying;

        event ObjectAddingEventHandler ObjectAdding;

        event ObjectEventHandler ObjectAdded;

        IObjectFactoryManager ObjectFactoryManager { get; }

        event ObjectModifiedEventHandler ObjectModified;

        IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

        event ObjectRemovedEventHandler ObjectRemoved;

        event EventHandler<ProjectClosingEventArgs> ProjectClosing;

        event EventHandler<ProjectSavingEventArgs> ProjectSaving;

        event EventHandler<ProjectLoadFinishedEventArgs> ProjectLoadFinished;

        event ObjectMovedEventHandler ObjectMoved;

        event ObjectRenamedEventHandler ObjectRenamed;

        event ObjectCancelEventHandler ObjectModificationRequested;

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid gdObj);

        void SetObject(IMetaObject mo, bool bEditorDirtyStatus, object e);

        bool IsObjectToModify(IMetaObject mo);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        bool ExistsObject(int iProjectHandle, Guid globalTextListObject);

        Guid[] GetAllObjects(int iProjectHandle);

        Guid[] GetAllObjects(int handle, string stObjectName);

        void FinishLoadProject(int handle);

        bool ExistsProject(int projectHandle);

        Guid AddObject(int nProj, Guid gdParent, Guid gdNewDev, object newDev, string name, int arg5);

        IMetaObject GetObjectToModify(IMetaObject metaObject);

        IProjectStructure GetProjectStructure(int handle);

        IStructuredView GetStructuredView(int iProjectHandle, Guid structuredViewGuid);

        string GetFullName(int nProjectHandle, Guid objectGuid);

        IUndoManager GetUndoManager(int nProjectHandle);

        void RenameObject(int projectHandle, Guid folderId, string newFolderName);

        void SetObject(IMetaObject obj, bool objChanged);

        void PutAuxiliaryFileEntry(object handle, string arg1, ChunkedMemoryStream auxFileEntryStream);

        void GetAuxiliaryFileEntry(object handle, string arg1, ChunkedMemoryStream auxFileEntryStream);

        bool ExistsAuxiliaryFileEntry(object handle, string arg1);

        bool IsLoadProjectFinished(object handle, out object timestamp);

        void RemoveObject(int nProj, Guid gdObj);

        void RemoveObjectWithoutParentCheck(int projectHandle, Guid objectGuid);
    }
}
