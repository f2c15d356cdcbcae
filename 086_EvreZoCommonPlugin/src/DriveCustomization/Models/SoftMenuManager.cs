/*
 * Keeps a soft-menu tree and a flat list of the same menus in step. The flat list comes from the
 * drive customization; its entries whose ParentId is -1 become the tree's roots, in Index order.
 * Edits to the tree (add, delete, parameter changes) are written back to the flat list by walking
 * the tree depth first, which also resets each node's Index and ParentId. The flat list is shared
 * with the drive customization, so edits made here change that collection.
 */
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class SoftMenuManager : IDisposable
    {
        /// <summary>
        /// Top-level menus of the tree; children hang off each node's Children collection.
        /// </summary>
        private ObservableCollection<ISoftMenuNew> hierarchicalMenuAllApplications;
        /// <summary>
        /// Flat list of every menu, the collection returned by
        /// driveCustomization.SoftMenusLinkedList, so clearing or adding here changes the drive
        /// customization's list.
        /// </summary>
        private ObservableCollection<ISoftMenuNew> softMenusLinkedList;
        private IDriveCustomization1 driveCustomization;
        /// <summary>
        /// Given to parameter menus that are added under a parent.
        /// </summary>
        IParameterSetProvider parameterSetProvider;
        public ObservableCollection<ISoftMenuNew> HierarchicalMenuAllApplications { get => hierarchicalMenuAllApplications; }

        bool disposed = false;

        /// <summary>
        /// Builds the tree at once, so the tree is ready as soon as the constructor returns.
        /// </summary>
        public SoftMenuManager(IDriveCustomization1 driveCustomization, IParameterSetProvider deviceParameterSetProvider)
        {
            this.driveCustomization = driveCustomization;
            this.parameterSetProvider = deviceParameterSetProvider;

            Initialize();
        }

        public void Initialize()
        {
            // If this is null, the tree stays empty and every later call that touches the flat
            // list will throw.
            softMenusLinkedList = driveCustomization.SoftMenusLinkedList;
            hierarchicalMenuAllApplications = new ObservableCollection<ISoftMenuNew>();

            CreateTopLevelMenuAllApplicationsFromLinkedList();
        }

        private void CreateTopLevelMenuAllApplicationsFromLinkedList()
        {
            if (softMenusLinkedList != null)
            {
                HierarchicalMenuAllApplications.Clear();

                // Roots are menus with ParentId -1, ordered by their stored Index.
                var softMenu = softMenusLinkedList.Where(m => m.ParentId == -1).OrderBy(m => m.Index);

                foreach (var s in softMenu)
                {
                    // Called with each root's Id before that root is added to the tree.
                    driveCustomization.RebuildMenuHierarchyForParent(s.Id);
                    HierarchicalMenuAllApplications.Add(s);
                }
            }
        }

        /// <summary>
        /// Flattens the tree in depth-first pre-order and renumbers it as it goes. For roots A and
        /// B, where A has children C and D, the list becomes A, C, D, B with Index values A=0, C=0,
        /// D=1, B=1. An empty tree leaves the flat list untouched.
        /// </summary>
        public void UpdateLinkedListFromSoftMenu()
        {
            if (HierarchicalMenuAllApplications.Count > 0)
            {
                softMenusLinkedList.Clear();
                int count = 0;
                foreach (var s in HierarchicalMenuAllApplications)
                {
                    // Roots keep their ParentId; only their Index is reset.
                    s.Index = count;
                    softMenusLinkedList.Add(s);
                    count++;
                    UpdateLinkedListFromMenuStructure(s);
                }
            }
        }

        private void UpdateLinkedListFromMenuStructure(ISoftMenuNew parentMenu)
        {
            int childrenindex = 0;
            foreach (var s in parentMenu.Children)
            {
                s.ParentId = parentMenu.Id;
                s.Index = childrenindex;
                softMenusLinkedList.Add(s);
                // Node type follows the immediate parent's Id, so a grandchild of a special parent
                // gets MAIN again.
                SetNodeType(parentMenu.Id, s);
                childrenindex++;
                UpdateLinkedListFromMenuStructure(s);
            }
        }

        internal void FilterByApplication(ushort applicationNo)
        {
            foreach (var h in HierarchicalMenuAllApplications)
            {
                h.FilterByApplicationNo(applicationNo);
            }
        }

        /// <summary>
        /// New Ids are one more than the highest Id below 10000. For Ids 1, 3 and 10000 the new Id
        /// is 4. The new Index is one more than the highest Index among existing menus with the
        /// same parentId, or 0 if there are none. The menu is returned but not added to the list.
        /// </summary>
        public ISoftMenuNew NewSoftMenu(int parentId, ushort validityMask = 0, ViewLevel viewLevel = ViewLevel.ENGINEER)
        {
            int newId = 1;
            int newIndex = 0;
            ISoftMenuNew newMenu;

            if (softMenusLinkedList.Count > 0)
            {
                var userMenus = softMenusLinkedList.Where(m => m.Id < 10000 );
                if (userMenus.Count() > 0)
                {
                    var id = softMenusLinkedList.Where(m => m.Id < 10000).OrderBy(ob => ob.Id).ToList().Max(f => f.Id);
                    newId = id + 1;
                }

                if (softMenusLinkedList.Where(p => p.ParentId == parentId).Count() > 0)
                {
                    var index = softMenusLinkedList.Where(p => p.ParentId == parentId).OrderBy(ob => ob.Id).ToList().Max(f => f.Index);
                    newIndex = index + 1;
                }
            }

            newMenu = new SoftMenuNew(newId, newIndex, parentId, driveCustomization.ApplicationMacros, validityMask, viewLevel);
            SetNodeType(parentId, newMenu);
            return newMenu;
        }

        /// <summary>
        /// Starts from MAIN and overrides it only when parentId is one of the listed values.
        /// </summary>
        private void SetNodeType(int parentId, ISoftMenuNew newSoftMenu)
        {
            newSoftMenu.NodeType = SoftMenuType.MAIN;

            switch (parentId)
            {
                case 10000:
                    newSoftMenu.NodeType = SoftMenuType.DRIVE_CONF;
                    break;
                case 10003:
                    newSoftMenu.NodeType = SoftMenuType.DRIVE_OPE;
                    break;
                case 10004:
                    newSoftMenu.NodeType = SoftMenuType.DRIVE_GUI;
                    break;
                case 10006:
                    newSoftMenu.NodeType = SoftMenuType.MOTOR;
                    break;
                case 10007:
                    newSoftMenu.NodeType = SoftMenuType.OPTION;
                    break;
                case 10010:
                    newSoftMenu.NodeType = SoftMenuType.FB;
                    break;
            }
        }

/// <summary>
/// An id that is null or not in the flat list makes the menu a top-level menu.
/// </summary>
public void AddMenu(int? parentMenuId, ISoftMenuNew softMenuToAdd)
        {
            ISoftMenuNew parentMenu = null;

            if (parentMenuId != null)
                parentMenu = softMenusLinkedList.Where(m => m.Id == parentMenuId).FirstOrDefault();

            AddMenu(parentMenu, softMenuToAdd);
        }

        public void AddMenu(ISoftMenuNew parentMenu, ISoftMenuNew softMenuToAdd)
        {
            // A top-level add leaves the menu's ParentId as it was.
            if (parentMenu != null)
            {
                softMenuToAdd.ParentId = parentMenu.Id;
                parentMenu.Children.Add(softMenuToAdd);
                if (softMenuToAdd.IsParameter)
                {
                    softMenuToAdd.ParameterSetProvider = parameterSetProvider;
                }

                parentMenu.IsExpanded = true;
            }
            else
            {
                this.HierarchicalMenuAllApplications.Add(softMenuToAdd);
            }

            // The Contains check stops a menu that is already listed from being added twice.
            if (!softMenusLinkedList.Contains(softMenuToAdd))
                softMenusLinkedList.Add(softMenuToAdd);
        }

        internal void ClearItems()
        {
            if (HierarchicalMenuAllApplications != null)
                HierarchicalMenuAllApplications.Clear();

            softMenusLinkedList.Clear();
        }

        /// <summary>
        /// Removes the menu from its parent's Children, or from the top level when its parent is
        /// not in the flat list. The flat list is not changed here; callers rebuild it afterwards.
        /// </summary>
        public void DeleteMenu(ISoftMenuNew softMenuToDelete)
        {
            ISoftMenuNew parentMenu = softMenusLinkedList.Where(m => m.Id == softMenuToDelete.ParentId).FirstOrDefault();

            if (parentMenu != null)
            {
                if (parentMenu.Children.Contains(softMenuToDelete))
                    parentMenu.Children.Remove(softMenuToDelete);
            }
            else
            {
                if (HierarchicalMenuAllApplications.Contains(softMenuToDelete))
                    HierarchicalMenuAllApplications.Remove(softMenuToDelete);
            }

            Type parentMenusEnum = typeof(SoftMenuType);
            System.Reflection.FieldInfo[] fields = parentMenusEnum.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.FieldInfo field in fields)
            {
                SoftMenuType menuType = (SoftMenuType)field.GetValue(null);
            }
        }

        /// <summary>
        /// Deletes every menu linked to the parameter's tag, then rebuilds the flat list from what
        /// is left of the tree.
        /// </summary>
        internal void DeleteSoftMenusForParameter(ISoftParameter selectedParameterToDelete)
        {
            var listOfSoftMenusToDelete = softMenusLinkedList.Where(m => m.IsParameter && m.ParameterTag == selectedParameterToDelete.Tag);
            foreach (var menuToDelete in listOfSoftMenusToDelete)
            {
                DeleteMenu(menuToDelete);
            }
            // UpdateLinkedListFromSoftMenu skips an empty tree, so the flat list has to be cleared
            // here.
            if (HierarchicalMenuAllApplications.Count == 0)
                softMenusLinkedList.Clear();
            UpdateLinkedListFromSoftMenu();
        }

        /// <summary>
        /// Menus are matched by the old tag, then given the parameter's new name and tag. The tree
        /// is then rebuilt from the flat list.
        /// </summary>
        internal void UpdateSoftMenuForSoftParameter(ISoftParameter softParameterToUpdate, long originalTag)
        {
            var listOfSoftMenusToUpdate = softMenusLinkedList.Where(m => m.IsParameter && m.ParameterTag == originalTag);
            foreach (var menuToUpdate in listOfSoftMenusToUpdate)
            {
                menuToUpdate.Name = softParameterToUpdate.Name;
                menuToUpdate.ParameterTag = (int)softParameterToUpdate.Tag;
            }
            CreateTopLevelMenuAllApplicationsFromLinkedList();
        }

        /// <summary>
        /// Only drops the reference to the parameter set provider; the disposed flag makes later
        /// calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    parameterSetProvider = null;
                    disposed = true;
                }
            }
        }
    }
}
