// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        event PELTELOR.ElreVia.Core.Objects.ObjectAddingEventHandler ObjectAdding;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventArgs> ObjectRenamed;

        PELTELOR.ElreVia.Core.IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

        PELTELOR.ElreVia.Core.Objects.IObjectFactoryManager ObjectFactoryManager { get; }

        event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectAdded;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs> ObjectRemoved;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs> ObjectModified;

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectSavingEventArgs> ProjectSaving;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRenamingEventArgs> ObjectRenaming;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectCancelEventArgs> ObjectRemoving;

        event PELTELOR.ElreVia.Core.Objects.ObjectMovedEventHandler ObjectMoved;

        event PELTELOR.ElreVia.Core.ProjectLoadedEventHandler ProjectLoaded;

        event PELTELOR.ElreVia.Core.ProjectClosedEventHandler ProjectClosed;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectCancelEventArgs> ObjectModificationRequested;

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int projectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int handle, System.Guid guidApp);

        PELTELOR.ElreVia.Core.Objects.IStructuredView GetStructuredView(int handle, System.Guid gUID_DEVICES_STRUCTUREDVIEW);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObj, bool changed, object editor);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int projectHandle, System.Guid guid);

        bool ExistsObject(int nProjectHandle, System.Guid objectGuid);

        bool IsLoadProjectFinished(object handle, out int nOpenStatus);

        System.Guid AddObject(int projectHandle, System.Guid gdApplicationForTrendRecording, System.Guid gdTrendRecordingManager, object objParent, string sVisuTrendRecording, int idx);

        System.Guid[] GetAllObjects(int nProj);

        bool ExistsProject(object handle);

        string GetDottedFullName(int projectHandle, System.Guid objectGuid);

        string GetFullName(int nProjectHandle, System.Guid objectGuid);

        void FinishLoadProject(object handle);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

        PELTELOR.ElreVia.Core.Objects.IUndoManager GetUndoManager(int projectHandle);

        void RenameObject(object projectHandle, object objectGuid, string appsName);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject moToModify, bool modified);

        string GetUniqueName(int handle, System.Guid parent, System.Guid gUID_VARDECLOBJECT, string stProposal, ref System.Guid refObjGuid);

        bool IsObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject m_metaObject);

        System.Guid[] GetAllObjects(int projectHandle, object gvlName);

        void RemoveObject(int projectHandle, System.Guid objectGuid);

        System.Collections.Generic.IEnumerable<System.Guid> GetUnserializableTypes(object handle, PELTELOR.ElreVia.Core.Components.Profile lProfile);

        void PutAuxiliaryFileEntry(int projectHandle, string arg1, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream stream);

        void EnableX509ProjectEncryption(int hPrj, System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> x509CircleOfTrust);

        System.Collections.Generic.IList<System.Security.Cryptography.X509Certificates.X509Certificate2> GetX509CircleOfTrust(int hPrj);
        object GetLastChange(int projectHandle);

        void GetAuxiliaryFileEntry(int projectHandle, string projectHashAuxiliaryFileName, System.IO.MemoryStream auxiliaryFileStream);

        bool ExistsAuxiliaryFileEntry(int projectHandle, string projectHashAuxiliaryFileName);
    }
}
