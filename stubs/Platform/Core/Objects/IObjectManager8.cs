// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager8 : IObjectManager7
    {

        event ObjectEventHandler ObjectModifying;

        Guid[] GetAllObjects(int handle, string stObjectName);

        void FinishLoadProject(int handle);

        bool ExistsProject(int projectHandle);

        IProjectStructure GetProjectStructure(int handle);

        void RenameObject(int projectHandle, Guid folderId, string newFolderName);

        void PutAuxiliaryFileEntry(object handle, string arg1, ChunkedMemoryStream auxFileEntryStream);

        void GetAuxiliaryFileEntry(object handle, string arg1, ChunkedMemoryStream auxFileEntryStream);

        bool ExistsAuxiliaryFileEntry(object handle, string arg1);

        bool IsLoadProjectFinished(object handle, out object timestamp);
    }
}
