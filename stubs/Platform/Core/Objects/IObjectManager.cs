// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Holds the objects of the open projects. The engine's projects hand their storage on to it
    /// (CreateProject, LoadProject, SaveProject, CloseProject); everything else is the object work
    /// the parts call.
    /// </summary>
    public interface IObjectManager
    {
        #region Projects (called by the engine)

        /// <summary>Opens an empty project under the engine's handle.</summary>
        void CreateProject(int nProjectHandle);

        /// <summary>Opens a project under the engine's handle and reads its objects from the stream.</summary>
        void LoadProject(int nProjectHandle, Stream stream, string stStreamName);

        /// <summary>Writes the project's objects to the stream.</summary>
        void SaveProject(int nProjectHandle, Stream stream, string stStreamName);

        void CloseProject(int nProjectHandle);

        bool ExistsProject(int nProjectHandle);

        /// <summary>Whether the project changed since it was created, loaded or saved.</summary>
        bool IsProjectDirty(int nProjectHandle);

        #endregion

        #region Events

        event ObjectAddingEventHandler ObjectAdding;

        event ObjectEventHandler ObjectAdded;

        event ObjectRenamingEventHandler ObjectRenaming;

        event ObjectRenamedEventHandler ObjectRenamed;

        event ObjectCancelEventHandler ObjectRemoving;

        event ObjectRemovedEventHandler ObjectRemoved;

        event ObjectMovingEventHandler ObjectMoving;

        event ObjectMovedEventHandler ObjectMoved;

        event ObjectCancelEventHandler ObjectModificationRequested;

        event ObjectEventHandler ObjectModifying;

        event ObjectModifiedEventHandler ObjectModified;

        event ObjectEventHandler ObjectLoaded;

        event ObjectPropertyModifyingEventHandler ObjectPropertyModifying;

        event EventHandler<ObjectPropertyEventArgs> ObjectPropertyModified;

        event ProjectLoadedEventHandler ProjectLoaded;

        event ProjectLoadFinishedEventHandler ProjectLoadFinished;

        event EventHandler<ProjectSavingEventArgs> ProjectSaving;

        event EventHandler<ProjectSavedEventArgs> ProjectSaved;

        event ProjectClosingEventHandler ProjectClosing;

        event ProjectClosedEventHandler ProjectClosed;

        #endregion

        IObjectFactoryManager ObjectFactoryManager { get; }

        IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

        #region Objects

        Guid[] GetAllObjects(int nProjectHandle);

        /// <summary>The objects of that name (case ignored).</summary>
        Guid[] GetAllObjects(int nProjectHandle, string stName);

        /// <summary>The objects whose names, with those of their parents, end in the path.</summary>
        Guid[] GetAllObjects(int nProjectHandle, string[] namePath);

        int GetObjectCount(int nProjectHandle);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        /// <summary>A copy of the object to change and hand back by SetObject.</summary>
        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(IMetaObject metaObject);

        bool IsObjectToModify(IMetaObject metaObject);

        /// <summary>Stores the changed copy (bCommit) or gives it up; editor tells who changed it.</summary>
        void SetObject(IMetaObject metaObject, bool bCommit, object editor);

        void SetObject(IMetaObject metaObject, bool bCommit);

        bool IsObjectLoaded(int nProjectHandle, Guid objectGuid);

        Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

        void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName);

        void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex);

        void RemoveObject(int nProjectHandle, Guid objectGuid);

        void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid);

        string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid);

        /// <summary>The names from the top down to the object.</summary>
        string[] GetObjectNamePath(int nProjectHandle, Guid objectGuid);

        string GetFullName(int nProjectHandle, Guid objectGuid);

        string GetDottedFullName(int nProjectHandle, Guid objectGuid);

        IUndoManager GetUndoManager(int nProjectHandle);

        IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid);

        IProjectStructure GetProjectStructure(int nProjectHandle);

        DateTime GetLastChange(int nProjectHandle);

        #endregion

        #region Loading

        void FinishLoadProject(int nProjectHandle);

        bool IsLoadProjectFinished(int nProjectHandle, out int nObjectsRemaining);

        #endregion

        #region Auxiliary files

        string[] GetAuxiliaryFileEntries(int nProjectHandle);

        bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

        void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream writableStream);

        /// <summary>Stores the stream's contents under the name; a null stream removes the entry.</summary>
        void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream readableStream);

        #endregion

        #region Storage profile and encryption

        bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName);

        void ForceUpgradeStorageProfile(int nProjectHandle);

        bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid);

        IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile);

        void EnableEncryption(int nProjectHandle, string stPassword);

        void DisableEncryption(int nProjectHandle);

        string GetEncryptionPassword(int nProjectHandle);

        IDongleEncryption GetDongleEncryption(int nProjectHandle);

        void EnableX509ProjectEncryption(int nProjectHandle, IList<X509Certificate2> x509CircleOfTrust);

        IList<X509Certificate2> GetX509CircleOfTrust(int nProjectHandle);

        #endregion
    }
}
