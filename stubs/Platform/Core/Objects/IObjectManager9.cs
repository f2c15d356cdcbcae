// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager9 : PELTELOR.ElreVia.Core.Objects.IObjectManager8
    {
        event PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler ObjectRemoved;

        event PELTELOR.ElreVia.Core.Objects.ObjectEventHandler ObjectAdded;

        object ProjectConverterFactoryManager { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int projectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int projectHandle, System.Guid objectGuid);

        System.Collections.Generic.IEnumerable<System.Guid> GetAllObjects(int projectHandle);

        bool IsObjectLoaded(object projectHandle, object objectGuid);

        bool ExistsProject(int projectHandle);

        bool ExistsObject(int handle, System.Guid appObjectGuid);

        PELTELOR.ElreVia.Core.Objects.IStructuredView GetStructuredView(int nProjectHandle, object gUID_SVPOUS);

        void FinishLoadProject(object handle);

        void GetAuxiliaryFileEntry(object handle, string entryKey, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream stream);

        System.Collections.Generic.IEnumerable<string> GetAuxiliaryFileEntries(object handle);

        bool ExistsAuxiliaryFileEntry(object handle, string bROWSER_CACHE_ID);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject objectToModify, bool bResult, object arg2);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int iProjectHandle, System.Guid guidLibMan);
    }
}
