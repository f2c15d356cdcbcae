/*
 * Converts a flat list of old menus, linked by ParentId, into a list of new menus, then adds a
 * fixed set of standard menus and moves some converted menus under them. Each old root menu gives
 * one new node for every SoftMenuType value that its validity accepts for at least one application
 * number from 0 to 15, and that node gets a copy of the root's whole old subtree. The counter
 * newId is shared by PopulateNewMenus and AttachChildren. PopulateNewMenus sets the counter, so it
 * must run before the recursive copy. The standard menus use fixed ids from 10000 to 10010.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    class LegacyMenuConverter
    {
        /// <summary>
        /// Source list of old menus. Only roots and their descendants reached through ParentId are
        /// converted.
        /// </summary>
        ObservableCollection<ISoftMenu> softMenusLinkedListOLD;
        /// <summary>
        /// Next id to hand out. AttachChildren advances it before each child, and PopulateNewMenus
        /// advances it after each root copy.
        /// </summary>
        int newId;
        /// <summary>
        /// When this is 1, validity numbers of 32767 or less are cleared to 0 during conversion.
        /// </summary>
        int applicationCount;

        public LegacyMenuConverter(ObservableCollection<ISoftMenu> softMenusLinkedListOLD, int applicationCount)
        {
            this.softMenusLinkedListOLD = softMenusLinkedListOLD;
            this.applicationCount = applicationCount;
        }
        /// <summary>
        /// Appends to the given list and does not clear it first. If the old list is null, nothing
        /// is added, not even the standard menus.
        /// </summary>
        internal void PopulateNewMenus(ObservableCollection<ISoftMenuNew> softMenusLinkedListNEW)
        {
            if (softMenusLinkedListOLD != null)
            {
                // New ids start above the highest old id so that converted menus never reuse an
                // old id. An empty old list starts the ids at 0.
                newId = softMenusLinkedListOLD.Select(m => m.Id).DefaultIfEmpty(-1).Max() + 1;

                foreach (ISoftMenu sm in softMenusLinkedListOLD)
                {
                    if (sm.ParentId == -1) // root only
                    {
                        Type type = typeof(EvreZo.Common.SoftParameters.SoftMenuType);
                        // The value of each public static field of SoftMenuType is tried as a node
                        // type for the current root.
                        FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);

                        foreach (FieldInfo field in fields)
                        {
                            SoftMenuType newNodeType = (SoftMenuType)field.GetValue(null);

                            for (int app = 0; app < 16; app++)
                            {
                                // The validity object must implement ISoftMenuValidity1, or the
                                // cast throws. The break below leaves only the application loop,
                                // so the next SoftMenuType is still tried, and one root can
                                // produce several nodes.
                                if (((ISoftMenuValidity1)sm.SoftMenuValidity).IsValid(newNodeType, app))
                                {
                                    // The ids are captured before AttachChildren runs, because it
                                    // advances newId for each child it adds.
                                    int parentId = this.newId;
                                    int childId = sm.Id;
                                    ISoftMenuNew n = new SoftMenuNew(sm, this.newId, ViewLevel.OPERATOR);

                                    // A type that is missing from the mask dictionary gives 0.
                                    ushort val = (ushort)(sm.SoftMenuValidity.ValidityMaskDictionary.ContainsKey(newNodeType) ? sm.SoftMenuValidity.ValidityMaskDictionary[newNodeType] : 0);
                                    
                                    // With a single application, only values with the top bit set
                                    // survive. For example, 5 becomes 0, while 40000 is kept.
                                    if(val <= 32767 && applicationCount == 1)
                                    {
                                        val = 0;
                                    }

                                    n.SoftValidityRule.ValidityNumber = val;
                                    n.NodeType = newNodeType;

                                    softMenusLinkedListNEW.Add(n);

                                    AttachChildren(softMenusLinkedListNEW, parentId, childId);

                                    // This increment steps past the last id used in the subtree.
                                    // For example, if the highest old id is 5, the root gets 6,
                                    // its two children get 7 and 8, and the next root starts at 9.
                                    this.newId++;
                                    break;
                                }
                            }
                        }
                    }
                }

                CreateStandardMenuScaffolding(softMenusLinkedListNEW);

                // Runs over every node in the list, including nodes that were already there and
                // copied children. Any node whose NodeType matches is moved under the standard
                // menu with that id.
                foreach (ISoftMenuNew m in softMenusLinkedListNEW)
                {
                    if (m.NodeType == SoftMenuType.CustomTopMenu)
                    {
                        m.ParentId = 10000;
                    }

                    if (m.NodeType == SoftMenuType.GKPWizard)
                    {
                        m.ParentId = 10003;
                    }

                    if (m.NodeType == SoftMenuType.ControlScreen)
                    {
                        m.ParentId = 10004;
                    }

                    if (m.NodeType == SoftMenuType.QuickMonitorGroup)
                    {
                        m.ParentId = 10006;
                    }

                    if (m.NodeType == SoftMenuType.MonitorGroup)
                    {
                        m.ParentId = 10007;
                    }

                    if (m.NodeType == SoftMenuType.ParameterList)
                    {
                        m.ParentId = 10010;
                    }
                }
            }

        }

        /// <summary>
        /// Static, so it can be used without converting anything. It appends eleven nodes with ids
        /// 10000 to 10010. Only 10003 and 10004 (under 10002) and 10006 and 10007 (under 10005) get
        /// a ParentId set here.
        /// </summary>
        public static void CreateStandardMenuScaffolding(ObservableCollection<ISoftMenuNew> softMenusLinkedListNEW)
        {
            ISoftMenuNew topMenu = new SoftMenuNew("Custom TopMenu", 10000, ViewLevel.OPERATOR); // custom anchor
            softMenusLinkedListNEW.Add(topMenu);

            ISoftMenuNew controlScreenMenu = new SoftMenuNew("Control Screen", 10001, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(controlScreenMenu);

            // setup standard top level menu
            ISoftMenuNew setupMenu = new SoftMenuNew("Setup", 10002, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(setupMenu);

            // quickSetup standard menu
            ISoftMenuNew quickSetupMenu = new SoftMenuNew("Quick Setup", 10003, ViewLevel.OPERATOR);
            quickSetupMenu.ParentId = 10002;
            softMenusLinkedListNEW.Add(quickSetupMenu);

            // application standard menu
            ISoftMenuNew appMenu = new SoftMenuNew("Application", 10004, ViewLevel.OPERATOR);
            appMenu.ParentId = 10002;
            softMenusLinkedListNEW.Add(appMenu);

            // monitor standard top level menu
            ISoftMenuNew monitorMenu = new SoftMenuNew("Monitor", 10005, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(monitorMenu);

            // quickMonitor standard menu
            ISoftMenuNew quickMonitorMenu = new SoftMenuNew("Quick Monitor", 10006, ViewLevel.OPERATOR);
            quickMonitorMenu.ParentId = 10005;
            softMenusLinkedListNEW.Add(quickMonitorMenu);

            // application standard menu
            ISoftMenuNew monAppMenu = new SoftMenuNew("Application", 10007, ViewLevel.OPERATOR);
            monAppMenu.ParentId = 10005;
            softMenusLinkedListNEW.Add(monAppMenu);

            // favourites
            ISoftMenuNew favMenu = new SoftMenuNew("Favourites", 10008, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(favMenu);

            // all parameters
            ISoftMenuNew allParametersMenu = new SoftMenuNew("Parameters", 10009, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(allParametersMenu);

            // gkp wizard
            ISoftMenuNew gkpWizard = new SoftMenuNew("GKP Wizard", 10010, ViewLevel.OPERATOR);
            softMenusLinkedListNEW.Add(gkpWizard);
        }

        /// <summary>
        /// Depth-first copy of every old menu whose ParentId equals oldMenuParentId, which is the
        /// old id of the node being expanded. The copies go under newParentId, and their own
        /// children follow immediately after them in the list.
        /// </summary>
        private void AttachChildren(ObservableCollection<ISoftMenuNew> softMenusLinkedListNEW, int newParentId, int oldMenuParentId)
        {
            List<ISoftMenu> softMenuChildren = softMenusLinkedListOLD.Where(m => m.ParentId == oldMenuParentId).ToList();

            foreach (ISoftMenu child in softMenuChildren)
            {
                // The counter is advanced before use, so the first child gets the id after its
                // parent.
                newId++;
                ISoftMenuNew menuNew = new SoftMenuNew(child, newId, ViewLevel.OPERATOR);

                menuNew.ParentId = newParentId;
                softMenusLinkedListNEW.Add(menuNew);
                AttachChildren(softMenusLinkedListNEW, newId, child.Id);
            }
        }
    }
}
