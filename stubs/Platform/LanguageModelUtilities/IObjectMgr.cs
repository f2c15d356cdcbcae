// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IObjectMgr
    {
        PELTELOR.ElreVia.Core.Objects.IObjectFactoryManager ObjectFactoryManager { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.ProjectSavedEventArgs> ProjectSaved;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectRenamedEventArgs> ObjectRenamed;

        event PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler ObjectRemoved;

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int projectHandle, System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int projectHandle, System.Guid parentObjectGuid);

        object GetUniqueName(int projectHandle, System.Guid parentObjectGuid, System.Guid gUID_TEXTLISTENUMERATIONNAMESPACE, string name, out System.Guid guidConflictingObject);

        System.Guid[] GetAllObjects(int projectHandle);

        bool ExistsObject(int projectHandle, System.Guid objectGuid);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject moRecipe, bool arg1, PELTELOR.ElreVia.Core.Objects.IEditor editor);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int nProjectHandle, System.Guid guidRD);

        System.Guid AddObject(int nProjectHandle, System.Guid guidRM, System.Guid arg2, PELTELOR.ElreVia.Core.Objects.IObject recipeDefinitionObject, string arg4, int arg5);

        PELTELOR.ElreVia.Core.Objects.IUndoManager GetUndoManager(int nProjectHandle);

        System.DateTime GetLastChange(int arg0);

        PELTELOR.ElreVia.Core.Objects.IStructuredView GetStructuredView(int effectiveProjectHandle, System.Guid structuredViewGuid);

        string GetFullName(int handle, System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

        void FinishLoadProject(int handle);

        void GetAuxiliaryFileEntry(int handle, string entryKey, PELTELOR.ElreVia.Utilities.ChunkedMemoryStream stream);

        System.Collections.Generic.IEnumerable<string> GetAuxiliaryFileEntries(int handle);

        bool ExistsAuxiliaryFileEntry(int handle, string arg1);
    }
}
