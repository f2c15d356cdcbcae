/*
 * Creates, finds, renames and moves folder objects in a project's structure. Folders are looked up
 * in two ways: by exact name across all folder objects in the project, or by name among the child
 * nodes of one parent. Creation and lookup return project structure nodes, so a found folder can
 * be passed straight to MoveObjectToFolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Extensions;
using CodeBase.Guids;

namespace CodeBase.Helper
{
    public static class FolderHelper
    {
        public static IPSNode CreateFolder(int projectHandle, Guid parentObj, string folderName)
        {
            Guid objId = Guid.NewGuid();
            // The new folder is added under the parent's node with a new Guid, so an existing
            // folder with the same name is not reused here. GetFolderNode performs that check
            // first.
            IPSNode applicationNode = AP.GetProjectStructure(projectHandle).FindNode(parentObj, true);

            IFolderObject newFolderObject =
                ComponentManager.Singleton.CreateInstance<IFolderObject>(ObjectGuids.FolderObjectGuid);
            return applicationNode.AddNode(objId, (IObject)newFolderObject, folderName, -1);
        }

        public static void UpdateFolderName(int projectHandle, Guid folderId, string newFolderName)
        {
            AP.ObjectMgr.RenameObject(projectHandle, folderId, newFolderName);
        }
        
        public static IFolderObject GetFolder(int projectHandle, string folderName)
        {
            return GetFolder(SystemInstances.ObjectMgr.GetAllObjects<IFolderObject>(projectHandle), folderName);
        }

        public static IFolderObject GetFolder(int projectHandle, Guid folderId)
        {
            return AP.ObjectMgr.GetObjectToRead(projectHandle, folderId).Object as IFolderObject;
        }

        public static IPSNode GetFolderNode(int projectHandle, Guid parentObj, string folderName, bool isCreateIfNotExist)
        {
            // Only the nodes returned for this parent are searched, and the name comparison is
            // ordinal and case-sensitive.
            IPSNode node = AP.GetProjectStructure(projectHandle)
                .FindNode(parentObj, true)
                .GetNodes()
                .Where(n => n.IsFolder && n.GetName(true) == folderName)
                .FirstOrDefault();

            // A folder is created only when none matched and the caller asked for it. Otherwise
            // null is returned.
            if (node == null && isCreateIfNotExist)
            {
                node = CreateFolder(projectHandle, parentObj, folderName);
            }

            return node;
        }
        
        /// <summary>
        /// The node of the first folder anywhere in the project with this exact name, or null.
        /// </summary>
        public static IPSNode FindFolder(int projectHandle, string folderName)
        {
            // The name lookup gives a folder object, and its meta object's Guid is then used to
            // find the matching structure node.
            IFolderObject folder = GetFolder(projectHandle, folderName);
            return folder == null ? null : AP.GetProjectStructure(projectHandle).FindNode(((IObject)folder).MetaObject.ObjectGuid, true);
        }

        /// <summary>
        /// Moves the object into the folder, after the folder's other children.
        /// </summary>
        public static void MoveObjectToFolder(int projectHandle, Guid objectGuid, IPSNode folderNode)
        {
            AP.ObjectMgr.MoveObject(projectHandle, objectGuid, folderNode.ObjectGuid, -1);
        }

        private static IFolderObject GetFolder(IEnumerable<IFolderObject> folders, string folderName)
        {
            // The name is matched ordinally against the meta object name, and the first match in
            // the enumeration order wins.
            IFolderObject folderObject = folders.FirstOrDefault(folder => ((IObject)folder).MetaObject.Name == folderName);
            return folderObject;
        }
    }
}
