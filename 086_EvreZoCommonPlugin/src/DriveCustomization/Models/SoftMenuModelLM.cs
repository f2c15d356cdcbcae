/*
 * Generates IEC structured text for a drive customization's soft menu tree: global constant
 * declarations for the root menus and submenus, the calls that register the root menus, and the
 * struct types those declarations need. The constructor picks the root menus from IsCustomTopMenu.
 * It then walks SoftMenusLinkedList to collect the top-level menus under each root into usedMenus,
 * and recursively every descendant that has children into usedChildMenus. VarGlobalSection reads
 * those dictionaries and writes one SOFT_MENU_OF_MENUS_n variable per root and one typed variable
 * per collected submenu, creating a sized DUT type for each size it writes. InitialisationSection
 * relies on the IsEmpty flags set during collection, so only roots with at least one listed entry
 * are registered.
 */
using EvreZo.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using EvreZo.Common.Plugin.DriveCustomization.Common;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// The menu dictionaries are filled only in the constructor, so later changes to
    /// SoftMenusLinkedList do not reach usedMenus or usedChildMenus. VarGlobalSection does read the
    /// list again to size each root.
    /// </summary>
    public class SoftMenuModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        EvreZo.Common.SoftParameters.IDriveCustomization driveCustomization;
        private bool FW1V9FeatureSupport;
        /// <summary>
        /// Holds the top-level menus of every root, keyed by VarGlobalName, '_' and the validity
        /// number; for example, menu 'speed' with validity 4 gets the key 'speed_4'. The key is
        /// also the ADR target written into the root's Menu_List.
        /// </summary>
        private Dictionary<string, UsedMenu> usedMenus = new Dictionary<string, UsedMenu>();
        /// <summary>
        /// Holds only menus that have children, keyed by GetFriendlyKeyName; CreateSoftMenu
        /// declares one variable per key.
        /// </summary>
        private Dictionary<string, UsedMenu> usedChildMenus = new Dictionary<string, UsedMenu>();
        /// <summary>
        /// Holds one entry per non-empty root, keyed by CodeName, with a SoftMenuNew built from the
        /// root type; it is exposed through UsedRootMenus.
        /// </summary>
        private Dictionary<string, UsedMenu> usedRootMenus = new Dictionary<string, UsedMenu>();
        /// <summary>
        /// Maps each root type to its generated variable name and its visible title; both output
        /// sections iterate it.
        /// </summary>
        private Dictionary<SoftMenuType, MenuNameWrapper> rootMenuNames = new Dictionary<SoftMenuType, MenuNameWrapper>();

        public Dictionary<string, UsedMenu> UsedChildMenus
        {
            get
            {
                return usedChildMenus;
            }
        }

        public Dictionary<string, UsedMenu> UsedRootMenus
        {
            get
            {
                return usedRootMenus;
            }
        }

        /// <summary>
        /// The root names must be filled before PopulateUsedMenus, because that method only looks
        /// for menus whose NodeType is a key here.
        /// </summary>
        public SoftMenuModelLM(EvreZo.Common.SoftParameters.IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.FW1V9FeatureSupport = FW1V9FeatureSupport;
            InitializeRootMenuNameDictionary();
            PopulateUsedMenus();
        }

        /// <summary>
        /// A custom top menu gives two roots (top menu and wizard); otherwise there are five. The
        /// wizard root has the same CodeName in both cases.
        /// </summary>
        private void InitializeRootMenuNameDictionary()
        {
            rootMenuNames.Clear();
            if (driveCustomization.IsCustomTopMenu)
            {
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_TOP_MENU, new MenuNameWrapper { CodeName = "root_top_menu", VisibleName = "Root Top Menu" });
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_WIZARD_APPLICATION, new MenuNameWrapper { CodeName = "wizard_menu", VisibleName = "Wizard" });
            }
            else
            {
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_ADVANCED_SETUP_APPLICATION, new MenuNameWrapper { CodeName = "advanced_setup_application_menu", VisibleName = "Application Setup" });
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_ADVANCED_MONITOR_APPLICATION, new MenuNameWrapper { CodeName = "advanced_monitor_application_menu", VisibleName = "Advanced Monitor" });
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_SETUP, new MenuNameWrapper { CodeName = "setup_menu", VisibleName = "Setup" });
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_MONITOR, new MenuNameWrapper { CodeName = "monitor_menu", VisibleName = "Monitor" });
                rootMenuNames.Add(SoftMenuType.SOFT_MENU_ROOT_WIZARD_APPLICATION, new MenuNameWrapper { CodeName = "wizard_menu", VisibleName = "Wizard" });
            }
        }

        private void PopulateUsedMenus()
        {
            usedMenus.Clear();
            usedChildMenus.Clear();
            foreach (KeyValuePair<SoftMenuType, MenuNameWrapper> rootMenu in rootMenuNames)
            {
                // Menus are taken in Index order, so when two menus share a key, the one with the
                // lower Index is kept.
                foreach (ISoftMenuNew1 menu in driveCustomization.SoftMenusLinkedList.Where(m => m.NodeType == rootMenu.Key).OrderBy(ob => ob.Index).ToList())
                {
                    // For example, VarGlobalName 'accel' with validity number 2 gives 'accel_2'.
                    string varGlobalName = menu.VarGlobalName + "_" + menu.SoftValidityRule.ValidityNumber.ToString();
                    if (!usedMenus.ContainsKey(varGlobalName))
                    {
                        usedMenus.Add(varGlobalName, new UsedMenu() { Menu = menu, MenuType = rootMenu.Key });
                    }

                    // A root becomes non-empty only if one of its menus has children or is a
                    // parameter with tag 1352, 1188, 1311 or 1270. Other leaf parameters do not
                    // count.
                    if (menu.Children.Count > 0)
                    {
                        rootMenu.Value.IsEmpty = false;
                    }
                    else if (menu.IsParameter && new List<string>() { "1352", "1188", "1311", "1270" }.Contains(menu.ParameterTag.ToString()))
                    {
                        rootMenu.Value.IsEmpty = false;
                    }

                }
                if (!rootMenu.Value.IsEmpty)
                {
                    // Add throws on a duplicate CodeName; the code names are distinct within each
                    // branch of InitializeRootMenuNameDictionary.
                    usedRootMenus.Add(rootMenu.Value.CodeName, new UsedMenu() { Menu = new SoftMenuNew(rootMenu.Key), MenuType = rootMenu.Key });
                }
            }
            // The recursion runs after all roots are processed, and it passes down the root type
            // stored with each entry.
            foreach (KeyValuePair<string, UsedMenu> usedMenu in usedMenus)
            {
                GetMenuChildren(usedMenu.Value.Menu, usedMenu.Value.MenuType);
            }
        }

        /// <summary>
        /// Walks depth first and records a node only if it has children and its key is new. It
        /// still descends into an already seen node, so a shared subtree is walked again but not
        /// recorded twice. Each child must implement ISoftMenuNew1, or the cast throws.
        /// </summary>
        private void GetMenuChildren(ISoftMenuNew1 childMenu, SoftMenuType softMenuType)
        {
            string namehash = childMenu.GetFriendlyKeyName();
            if (!usedChildMenus.ContainsKey(namehash))
            {
                if (childMenu.Children.Count > 0)
                {
                    usedChildMenus.Add(namehash, new UsedMenu() { Menu = childMenu, MenuType = softMenuType });
                }
            }
            foreach (ISoftMenuNew menu in childMenu.Children)
            {
                GetMenuChildren((ISoftMenuNew1)menu, softMenuType);
            }
        }

        public override void VarGlobalSection(StringBuilder sb)
        {
            // With no menu list, no global section is written at all.
            if (driveCustomization.SoftMenusLinkedList == null)
            {
                return;
            }
            sb.AppendLine();
            sb.AppendLine("\t\t(* SoftMenus *)");
            sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");
            foreach (KeyValuePair<SoftMenuType, MenuNameWrapper> rootMenu in rootMenuNames)
            {
                // i counts every menu of this root type in the current list, including ones
                // skipped in usedMenus and ones that produce no entry, so Menu_List can have
                // unused slots; the type has i+1 slots.
                int i = 0;
                foreach (ISoftMenuNew ob in driveCustomization.SoftMenusLinkedList.Where(m => m.NodeType == rootMenu.Key).OrderBy(ob => ob.Index).ToList())
                {
                    i++;
                }
                sb.AppendLine(tab2 + "{attribute 'hide'}");
                if (i > 0)
                {
                    CreateSoftMenuDUT(i);
                    sb.AppendLine(tab2 + rootMenu.Value.CodeName + " : SOFT_MENU_OF_MENUS_" + i.ToString() + " :=");
                }
                else
                {
                    // An empty root is still declared, with an empty list and the size-1 type.
                    CreateSoftMenuDUT(1);
                    sb.AppendLine(tab2 + rootMenu.Value.CodeName + " : SOFT_MENU_OF_MENUS_1" + " :=");
                }
                sb.AppendLine(tab2 + "(");
                sb.AppendLine(tab3 + "Name := '" + ReplaceSpecialCharacters(rootMenu.Value.VisibleName) + "',");
                sb.AppendLine(tab3 + "Validity := 0,");
                sb.AppendLine(tab3 + "View_Level := 0" + ",");
                sb.AppendLine(tab3 + "Menu_List := ");
                sb.AppendLine(tab3 + "[  ");
                bool hasChildren = false;
                // Only entries collected under this root type are listed.
                foreach (KeyValuePair<string, UsedMenu> usedMenu in usedMenus)
                {
                    if (usedMenu.Value.MenuType != rootMenu.Key)
                    {
                        continue;
                    }
                    ISoftMenuNew1 menu = usedMenu.Value.Menu;
                    string namehash = usedMenu.Key;
                    if (menu.Children.Count > 0)
                    {
                        if (menu.Children[0].IsParameter)
                        {
                            // A first child with tag 1352, 1188, 1311 or 1270 is treated as a menu of menus,
                            // so the pointer field matches the type CreateSoftMenu picks for that
                            // menu.
                            if (menu.Children[0].ParameterTag == 1352 || menu.Children[0].ParameterTag == 1188 || menu.Children[0].ParameterTag == 1311 || menu.Children[0].ParameterTag == 1270)
                            {
                                sb.Append(tab4 + "(pt_Menu_of_Menus\t\t:= ADR(" + namehash + " ))," + "\r\n");
                            }
                            else
                            {
                                sb.Append(tab4 + "(pt_Menu_of_Parameters\t\t:= ADR(" + namehash + " ))," + "\r\n");
                            }
                        }
                        else
                        {
                            sb.Append(tab4 + "(pt_Menu_of_Menus\t\t:= ADR(" + namehash + " ))," + "\r\n");
                        }
                        rootMenu.Value.IsEmpty = false;
                        hasChildren = true;
                    }
                    else if (menu.IsParameter && new List<string>() { "1352", "1188", "1311", "1270" }.Contains(menu.ParameterTag.ToString()))
                    {
                        sb.Append(tab4 + "(Array_ParameterId\t\t:= " + menu.ParameterTag.ToString() + " ),\r\n");
                        rootMenu.Value.IsEmpty = false;
                        hasChildren = true;
                    }
                }
                if (hasChildren)
                {
                    // Each entry ends with Append of "),", then "\r\n", so removing 3 characters
                    // drops the last comma and line break; for example, "ADR(a_1 ))," + "\r\n"
                    // becomes "ADR(a_1 ))" before AppendLine.
                    sb.Remove(sb.Length - 3, 3);
                    sb.AppendLine();
                }
                sb.AppendLine(tab3 + "]");
                sb.AppendLine(tab2 + ");");
            }

            // Submenu variables are written after all roots, inside the same VAR_GLOBAL block.
            foreach (KeyValuePair<string, UsedMenu> usedMenu in UsedChildMenus)
            {
                CreateSoftMenu(usedMenu.Value.Menu, usedMenu.Key, sb, usedMenu.Value.MenuType);
            }
            sb.AppendLine("\t\tEND_VAR");
        }

        /// <summary>
        /// Writes nothing for a menu without children. The type follows the first child only: a
        /// parameter without one of the four tags gives a menu of parameters, and anything else
        /// gives a menu of menus.
        /// </summary>
        private void CreateSoftMenu(ISoftMenuNew1 childMenu, string namehash, StringBuilder sb, SoftMenuType softMenuType)
        {
            if (childMenu.Children.Count > 0)
            {
                sb.AppendLine(tab2 + "{attribute 'hide'}");
                if (childMenu.Children[0].IsParameter && !(new List<string>() { "1352", "1188", "1311", "1270" }.Contains(childMenu.Children[0].ParameterTag.ToString())))
                {
                    CreateSoftMenuOfParametersDUT(childMenu.Children.Count);
                    sb.AppendLine(tab2 + namehash + " : SOFT_MENU_OF_PARAMETERS_" + childMenu.Children.Count.ToString() + " :=");
                    sb.AppendLine(tab2 + "(");
                    sb.AppendLine(tab3 + "Name := '" + ReplaceSpecialCharacters(childMenu.Name) + "',");
                    sb.AppendLine(tab3 + "Validity := " + childMenu.SoftValidityRule.ValidityNumber.ToString() + ",");
                    // childMenu must implement IHasViewLevel; the cast otherwise throws
                    // InvalidCastException.
                    int viewlevel = (int)((IHasViewLevel)childMenu).ViewLevel;
                    sb.AppendLine(tab3 + "View_Level := " + viewlevel + ",");
                    sb.AppendLine(tab3 + "Parameter_List := ");
                    sb.AppendLine(tab3 + "[");
                    if (childMenu.Children.Count > 0)
                    {
                        foreach (ISoftMenuNew menu in childMenu.Children)
                        {
                            // Every child's tag is listed, and the list ends with 0. Three
                            // children fill ARRAY[0..3] as tag, tag, tag, 0.
                            sb.Append(tab4 + menu.ParameterTag.ToString() + ",\r\n");
                        }
                        sb.AppendLine(tab4 + "0");
                    }
                    sb.AppendLine(tab3 + "]");
                    sb.AppendLine(tab2 + ");");
                }
                else
                {
                    CreateSoftMenuDUT(childMenu.Children.Count);
                    sb.AppendLine(tab2 + namehash + " : SOFT_MENU_OF_MENUS_" + childMenu.Children.Count.ToString() + " :=");
                    sb.AppendLine(tab2 + "(");
                    sb.AppendLine(tab3 + "Name := '" + ReplaceSpecialCharacters(childMenu.Name) + "',");
                    sb.AppendLine(tab3 + "Validity := " + childMenu.SoftValidityRule.ValidityNumber.ToString() + ",");
                    int viewlevel = (int)((IHasViewLevel)childMenu).ViewLevel;
                    sb.AppendLine(tab3 + "View_Level := " + viewlevel + ",");
                    sb.AppendLine(tab3 + "Menu_List := ");
                    sb.AppendLine(tab3 + "[  ");
                    bool hasChildren = false;
                    foreach (ISoftMenuNew menus in childMenu.Children)
                    {
                        // namehash is reused for each child's ADR name, built the same way as the
                        // keys of usedMenus; the variable's own name has already been written
                        // above.
                        namehash = menus.VarGlobalName + "_" + menus.SoftValidityRule.ValidityNumber.ToString();
                        if (menus.Children.Count > 0)
                        {
                            if (menus.Children[0].IsParameter)
                            {
                                if (menus.Children[0].ParameterTag == 1352 || menus.Children[0].ParameterTag == 1188 || menus.Children[0].ParameterTag == 1311 || menus.Children[0].ParameterTag == 1270)
                                {
                                    sb.Append(tab4 + "(pt_Menu_of_Menus\t\t:= ADR(" + namehash + " ))," + "\r\n");
                                }
                                else
                                {
                                    sb.Append(tab4 + "(pt_Menu_of_Parameters\t\t:= ADR(" + namehash + " ))," + "\r\n");
                                }
                            }
                            else
                            {
                                sb.Append(tab4 + "(pt_Menu_of_Menus\t\t:= ADR(" + namehash + " ))," + "\r\n");
                            }
                            hasChildren = true;
                        }
                        else if (menus.IsParameter && new List<string>() { "1352", "1188", "1311", "1270" }.Contains(menus.ParameterTag.ToString()))
                        {
                            sb.Append(tab4 + "(Array_ParameterId\t\t:= " + menus.ParameterTag.ToString() + " ),\r\n");
                            hasChildren = true;
                        }
                    }
                    if (hasChildren)
                    {
                        // Same trailing-comma removal as in VarGlobalSection: the 3 characters are
                        // the comma and the "\r\n".
                        sb.Remove(sb.Length - 3, 3);
                        sb.AppendLine();
                    }
                    sb.AppendLine(tab3 + "]");
                    sb.AppendLine(tab2 + ");");
                }
            }
        }

        /// <summary>
        /// Depends on IsEmpty, which PopulateUsedMenus sets in the constructor and VarGlobalSection
        /// sets again under the same conditions.
        /// </summary>
        public override void InitialisationSection(StringBuilder sb)
        {
            foreach (KeyValuePair<SoftMenuType, MenuNameWrapper> rootMenu in rootMenuNames)
            {
                if (!rootMenu.Value.IsEmpty)
                {
                    // For example, the Setup root emits
                    // Soft_Menu_Add_Menu_of_Menus(ADR(setup_menu),SOFT_MENU_ROOT_SETUP); the enum
                    // name comes from ToString.
                    sb.AppendLine("\t\tSoft_Menu_Add_Menu_of_Menus(ADR(" + rootMenu.Value.CodeName + ")," + rootMenu.Key.ToString() + ");");
                }
            }
            sb.AppendLine();
        }

        /// <summary>
        /// Any exception inside is swallowed, so the declaration text is still written even if no
        /// type was created. This includes the null reference raised when TypesFolderNode returns
        /// null.
        /// </summary>
        private void CreateSoftMenuDUT(int numMenuItems)
        {
            try
            {
                ISVNode2 plugIn = TypesFolderNode;
                string name = "SOFT_MENU_OF_MENUS_" + numMenuItems.ToString();
                ISVNode2 existingDut = null;
                // A same-named node reported in the folder above the types folder is removed, so
                // the type lives only in the types folder.
                if (ElreviaObjectHelper.NodeNamePresent(name, plugIn.Parent as ISVNode2, out existingDut) && existingDut != null)
                {
                    existingDut.Remove();
                }
                // The type is created only if neither folder still reports it, so repeated calls
                // with the same size create it once.
                if (!ElreviaObjectHelper.NodeNamePresent(name, plugIn) && !ElreviaObjectHelper.NodeNamePresent(name, plugIn.Parent as ISVNode2))
                {
                    IDUTObject DUT = ComponentManager.Singleton.CreateInstance<IDUTObject>(ElreviaObjectHelper.GUID_DUTOBJECT);
                    string interfaceText = "STRUCT\r\n Name : STRING[20]; (* Menu Name *)\r\n";
                    interfaceText += " View_Level : USINT;(* ViewLevel 0-OPERATOR,1-TECHNICIAN,2-ENGINEER *)\r\n";
                    interfaceText += " Validity : WORD := SOFT_MENU_VALIDITY_APPLICATION_ALL; (* when seen *)\r\n";
                    // The array bound is the item count itself, so 4 items give ARRAY[0..4] with
                    // five slots.
                    interfaceText += " Menu_List : ARRAY[0.." + numMenuItems + "] OF SOFT_MENU_ITEM; (* list of sub-menus *)\r\n";
                    interfaceText += "END_STRUCT";
                    ((ITextVarDeclObject)DUT.Interface).TextDocument.Text = "{attribute 'qualified_only'}" + "\r\n" + "TYPE " + name + " :\r\n" + interfaceText + "\r\nEND_TYPE\r\n";
                    // Passing -1 as the last argument is a value of the AddObject API and is not
                    // explained here.
                    plugIn.AddObject(Guid.NewGuid(), DUT, name, -1);
                }
            }
            catch { }
        }

        /// <summary>
        /// Follows the same remove, check and create steps as CreateSoftMenuDUT, and also swallows
        /// every exception.
        /// </summary>
        private void CreateSoftMenuOfParametersDUT(int numParameters)
        {
            try
            {
                ISVNode2 plugIn = TypesFolderNode;
                string name = "SOFT_MENU_OF_PARAMETERS_" + numParameters.ToString();
                ISVNode2 existingMenu = null;
                if (ElreviaObjectHelper.NodeNamePresent(name, plugIn.Parent as ISVNode2, out existingMenu) && existingMenu != null)
                {
                    existingMenu.Remove();
                }
                if (!ElreviaObjectHelper.NodeNamePresent(name, plugIn) && !ElreviaObjectHelper.NodeNamePresent(name, plugIn.Parent as ISVNode2))
                {
                    IDUTObject DUT = ComponentManager.Singleton.CreateInstance<IDUTObject>(ElreviaObjectHelper.GUID_DUTOBJECT);
                    string interfaceText = "STRUCT\r\n Name : STRING[20]; (* Menu Name *)\r\n";
                    interfaceText += " View_Level : USINT;(* ViewLevel 0-OPERATOR,1-TECHNICIAN,2-ENGINEER *)\r\n";
                    interfaceText += " Validity : WORD := SOFT_MENU_VALIDITY_APPLICATION_ALL; (* when seen *)\r\n";
                    // The extra slot holds the 0 terminator that CreateSoftMenu appends after the
                    // tags.
                    interfaceText += " Parameter_List : ARRAY[0.." + numParameters + "] OF UINT; (* ParameterIds *)\r\n";
                    interfaceText += "END_STRUCT";
                    ((ITextVarDeclObject)DUT.Interface).TextDocument.Text = "{attribute 'qualified_only'}" + "\r\n" + "TYPE " + name + " :\r\n" + interfaceText + "\r\nEND_TYPE\r\n";
                    plugIn.AddObject(Guid.NewGuid(), DUT, name, -1);
                }
            }
            catch { }
        }

        /// <summary>
        /// Each read calls CreateChildFolder for the drive customization folder under the owning
        /// application and then for its types folder, both in the primary project.
        /// </summary>
        private ISVNode2 TypesFolderNode
        {
            get
            {
                if (driveCustomization.MetaObject != null)
                {
                    int handle = Engine.Projects.PrimaryProject.Handle;
                    Guid appGuid = ElreviaObjectHelper.GetParentApplicationObject(driveCustomization.MetaObject).ApplicationGuid;
                    ISVNode2 dcNameFolder = ElreviaObjectHelper.CreateChildFolder(appGuid, DriveCustomizationFactory.DRIVECUSTOMIZATION_FOLDERNAME, handle);
                    ISVNode2 typesFolder = ElreviaObjectHelper.CreateChildFolder(dcNameFolder.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATIONTYPES_FOLDERNAME, handle);
                    return typesFolder;
                }
                // Without a MetaObject there is no application to hang folders on, so callers
                // receive null.
                return null;
            }
        }
    }

    /// <summary>
    /// Describes one root menu: CodeName is the generated variable name, and VisibleName goes into
    /// its Name field after ReplaceSpecialCharacters.
    /// </summary>
    public class MenuNameWrapper
    {
        public string CodeName { get; set; }
        public string VisibleName { get; set; }
        /// <summary>
        /// Starts true and is cleared once the root gets at least one listed entry;
        /// InitialisationSection registers only roots where it is false.
        /// </summary>
        public bool IsEmpty { get; set; }

        public MenuNameWrapper()
        {
            IsEmpty = true;
        }
    }

    /// <summary>
    /// Pairs a collected menu with the root type it was found under; GetMenuChildren passes that
    /// type to every descendant.
    /// </summary>
    public class UsedMenu
    {
        public ISoftMenuNew1 Menu { get; set; }
        public SoftMenuType MenuType { get; set; }
    }
}
