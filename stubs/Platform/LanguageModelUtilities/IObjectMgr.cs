// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IObjectMgr
    {
        IObjectFactoryManager ObjectFactoryManager { get; }

        event EventHandler<ProjectSavedEventArgs> ProjectSaved;

        event EventHandler<ObjectRenamedEventArgs> ObjectRenamed;

        event ObjectRemovedEventHandler ObjectRemoved;

        IMetaObject GetObjectToRead(int projectHandle, Guid parentObjectGuid);

        IMetaObjectStub GetMetaObjectStub(int projectHandle, Guid parentObjectGuid);

        object GetUniqueName(int projectHandle, Guid parentObjectGuid, Guid namespaceGuid, string name, out Guid guidConflictingObject);

        Guid[] GetAllObjects(int projectHandle);

        bool ExistsObject(int projectHandle, Guid objectGuid);

        void SetObject(IMetaObject moRecipe, bool bCommit, IEditor editor);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid guidRD);

        Guid AddObject(int nProjectHandle, Guid guidRM, Guid objectGuid, IObject recipeDefinitionObject, string stName, int nIndex);

        IUndoManager GetUndoManager(int nProjectHandle);

        DateTime GetLastChange(int projectHandle);

        IStructuredView GetStructuredView(int effectiveProjectHandle, Guid structuredViewGuid);

        string GetFullName(int handle, Guid applicationGuid);

        IMetaObject GetObjectToModify(IMetaObject mo);

        void FinishLoadProject(int handle);

        void GetAuxiliaryFileEntry(int handle, string entryKey, ChunkedMemoryStream stream);

        IEnumerable<string> GetAuxiliaryFileEntries(int handle);

        bool ExistsAuxiliaryFileEntry(int handle, string arg1);
    }
}
