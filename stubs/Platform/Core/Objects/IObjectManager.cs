// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        event ObjectAddingEventHandler ObjectAdding;

        event EventHandler<ObjectRenamedEventArgs> ObjectRenamed;

        IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

        IObjectFactoryManager ObjectFactoryManager { get; }

        event ObjectEventHandler ObjectAdded;

        event ObjectRemovedEventHandler ObjectRemoved;

        event EventHandler<ObjectModifiedEventArgs> ObjectModified;

        event EventHandler<ProjectSavingEventArgs> ProjectSaving;

        event EventHandler<ObjectRenamingEventArgs> ObjectRenaming;

        event ObjectCancelEventHandler ObjectRemoving;

        event ObjectMovedEventHandler ObjectMoved;

        event ProjectLoadedEventHandler ProjectLoaded;

        event ProjectClosedEventHandler ProjectClosed;

        event EventHandler<ObjectCancelEventArgs> ObjectModificationRequested;

        IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid);

        IMetaObjectStub GetMetaObjectStub(int handle, Guid guidApp);

        IStructuredView GetStructuredView(int handle, Guid gUID_DEVICES_STRUCTUREDVIEW);

        void SetObject(IMetaObject metaObj, bool changed, object editor);

        IMetaObject GetObjectToModify(int projectHandle, Guid guid);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        bool IsLoadProjectFinished(object handle, out int nOpenStatus);

        Guid AddObject(int projectHandle, Guid gdApplicationForTrendRecording, Guid gdTrendRecordingManager, object objParent, string sVisuTrendRecording, int idx);

        Guid[] GetAllObjects(int nProj);

        bool ExistsProject(object handle);

        string GetDottedFullName(int projectHandle, Guid objectGuid);

        string GetFullName(int nProjectHandle, Guid objectGuid);

        void FinishLoadProject(object handle);

        IMetaObject GetObjectToModify(IMetaObject mo);

        IUndoManager GetUndoManager(int projectHandle);

        void RenameObject(object projectHandle, object objectGuid, string appsName);

        void SetObject(IMetaObject moToModify, bool modified);

        string GetUniqueName(int handle, Guid parent, Guid gUID_VARDECLOBJECT, string stProposal, ref Guid refObjGuid);

        bool IsObjectToModify(IMetaObject m_metaObject);

        Guid[] GetAllObjects(int projectHandle, object gvlName);

        void RemoveObject(int projectHandle, Guid objectGuid);

        IEnumerable<Guid> GetUnserializableTypes(object handle, Profile lProfile);

        void PutAuxiliaryFileEntry(int projectHandle, string arg1, ChunkedMemoryStream stream);

        void EnableX509ProjectEncryption(int hPrj, IList<X509Certificate2> x509CircleOfTrust);

        IList<X509Certificate2> GetX509CircleOfTrust(int hPrj);
        object GetLastChange(int projectHandle);

        void GetAuxiliaryFileEntry(int projectHandle, string projectHashAuxiliaryFileName, MemoryStream auxiliaryFileStream);

        bool ExistsAuxiliaryFileEntry(int projectHandle, string projectHashAuxiliaryFileName);
    }
}
