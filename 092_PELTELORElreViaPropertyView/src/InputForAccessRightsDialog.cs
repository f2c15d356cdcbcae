/*
 * Builds the list of user groups shown by the access-rights dialogs and overlays the settings a
 * node already holds. Entries are either property entries with an access right or hotkey entries
 * with an operable flag. GetVisuUserManagementObject first looks for a user management under the
 * nearest application object. Otherwise it falls back to project options, which name either a
 * manager object or a comma-separated list of group names. GetUserManagementSettings turns the
 * groups into default entries, and GetGroupsAndRights merges the stored values and sets the error
 * flag. NoUserMgmtConfigured and ShowErrorProvider are only meaningful after a GetEntries call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualPaintCommands;


namespace PELTELOR.ElreVia.PropertyView
{
    [TypeGuid("{A73CC1AF-193D-4757-815E-01562EF43E94}")]
    public class InputForAccessRightsDialog : IInputHelperAccessRightsDialog,IInputHelperAccessRightsDialog2
    {
        /// <summary>
        /// Groups and rights currently stored in the property cell; null or an empty list means the
        /// cell has no rights yet.
        /// </summary>
        ArrayList _nodeDataProperty;
        /// <summary>
        /// Hotkey counterpart of the property data; it starts as an empty list when
        /// InitializeForHotkeys is not called.
        /// </summary>
        List<IVisuAccessRightHotkeyInfo> _nodeDateHotkey = new List<IVisuAccessRightHotkeyInfo>();
        /// <summary>
        /// Set only when GetVisuUserManagementObject finds a manager object with a user management;
        /// GetUserManagementSettings reads the groups from it.
        /// </summary>
        IVisuUserManagement _userMgmt;
        Guid _parentGuid;
        /// <summary>
        /// Set when no application object ancestor was found and the project options were used;
        /// only then does GetGroupsAndRights compare stored entries with the groups.
        /// </summary>
        bool _bExternalVisu;
        /// <summary>
        /// Set when the options supplied a plain name list; the lookup result then holds strings
        /// instead of info objects.
        /// </summary>
        bool bOnlyGroupNameList;
        /// <summary>
        /// Set on every path that ends without usable groups or configuration; callers such as
        /// AccessRightsEditor then skip the dialog.
        /// </summary>
        bool bNoUserMgmtConfigured;
        bool _bForPropView = true; //Is true if opened from Property View else from Hotkey View
        /// <summary>
        /// Raised when stored entries for an options-based configuration do not match the current
        /// groups.
        /// </summary>
        bool bShowErrorProvider;
        /// <summary>
        /// The result lists are filled by GetGroupsAndRights and not cleared, so a second
        /// GetEntries call on the same instance appends another full set.
        /// </summary>
        List<IVisuAccessRightHotkeyInfo> _retListHotkey = new List<IVisuAccessRightHotkeyInfo>();
        ArrayList _retListProperty = new ArrayList();

        public InputForAccessRightsDialog() { }

        public InputForAccessRightsDialog(ArrayList nodeGroupsAndRights, Guid ParentGuid, bool FromPropView)
        {
            _nodeDataProperty = nodeGroupsAndRights;
            _parentGuid = ParentGuid;
            _bForPropView = FromPropView;
        }

        /// <summary>
        /// Supplies hotkey data after the parameterless constructor; the property list stays as it
        /// was.
        /// </summary>
        public void InitializeForHotkeys(List<IVisuAccessRightHotkeyInfo> nodeGroupsAndRights, Guid ParentGuid, bool FromPropView)
        {
            _nodeDateHotkey = nodeGroupsAndRights;
            _parentGuid = ParentGuid;
            _bForPropView = FromPropView;

        }

        public bool NoUserMgmtConfigured
        {
            get { return bNoUserMgmtConfigured; }
        }

        public bool ShowErrorProvider
        {
            get { return bShowErrorProvider; }
        }

        /// <summary>
        /// Runs the whole lookup and merge, then returns the hotkey list; in property mode this
        /// list stays empty.
        /// </summary>
        public List<IVisuAccessRightHotkeyInfo> GetEntriesForHotkeyDialog()
        {
            GetGroupsAndRights();
            return _retListHotkey;
        }

        public ArrayList GetEntriesForPropertyDialog()
        {
            // Same as the hotkey variant, but returns the property list, which stays empty in
            // hotkey mode.
            GetGroupsAndRights();
            return _retListProperty;
        }

        /// <summary>
        /// User Mgmt is exists to Use
        /// </summary>
        /// <param name="ParentGuid"></param>
        /// <returns>true, if User Mgmt was found</returns>
        public bool UserMgmtExistsToUse(Guid ParentGuid)
        {
            // Overwrites the stored parent Guid and runs the lookup with messages turned off. A
            // name list from the options makes the lookup return false, but it still counts as
            // available through bOnlyGroupNameList.
            _parentGuid = ParentGuid;
            ArrayList result = new ArrayList();
            if (GetVisuUserManagementObject(out result, false))
            {
                return true;
            }
            else
            {
                if (bOnlyGroupNameList)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Merges the stored entries of the active mode into the configured groups and fills the
        /// matching result list. In name-list mode, groups are matched by name; otherwise they are
        /// matched by GroupId.
        /// </summary>
        private void GetGroupsAndRights()
        {
            // Holds IVisuAccessRightInfo or IVisuAccessRightHotkeyInfo objects normally, and plain
            // strings when bOnlyGroupNameList is set; an empty list simply yields no entries.
            ArrayList allUserGroups = GetUserManagementSettings();

            // Counts the configured groups that found a stored entry with the same GroupId; it
            // feeds the mismatch test below.
            int found = 0;
            if (!bOnlyGroupNameList)
            {
                if (_bForPropView)
                {
                    // Each configured group object is updated in place and added. For example,
                    // with groups 1, 2, 3 and stored entries for 1 and 3, groups 1 and 3 take the
                    // stored rights, group 2 stays ReadOnly, and found ends at 2.
                    foreach (IVisuAccessRightInfo visuAccessRightInfo in allUserGroups)
                    {
                        if (_nodeDataProperty != null && _nodeDataProperty.Count > 0) //true if user mgmt already exists for this visu
                        {
                            foreach (IVisuAccessRightInfo actualVisuAccessRightInfo in _nodeDataProperty)
                            {
                                if (actualVisuAccessRightInfo.GroupId == visuAccessRightInfo.GroupId)
                                {
                                    // Only the first stored entry with a matching GroupId is used,
                                    // because of the break.
                                    visuAccessRightInfo.AccessRight = actualVisuAccessRightInfo.AccessRight;
                                    found++;
                                    break;
                                }
                            }

                        }
                        _retListProperty.Add(visuAccessRightInfo);
                    }
                }
                else
                {
                    foreach (IVisuAccessRightHotkeyInfo visuAccessRightInfo in allUserGroups)
                    {
                        if (_nodeDateHotkey != null && _nodeDateHotkey.Count > 0) //true if user mgmt already exists for this visu
                        {
                            foreach (IVisuAccessRightHotkeyInfo actualVisuAccessRightInfo in _nodeDateHotkey)
                            {
                                if (actualVisuAccessRightInfo.GroupId == visuAccessRightInfo.GroupId)
                                {
                                    visuAccessRightInfo.IsOperable = actualVisuAccessRightInfo.IsOperable;
                                    found++;
                                    break;
                                }
                            }

                        }
                        _retListHotkey.Add(visuAccessRightInfo);
                    }
                }
                // A mismatch is checked only for an options-based configuration, and the result
                // list is already filled when the flag is set. For example, 3 groups against 2
                // stored entries sets ShowErrorProvider.
                if (_bExternalVisu)
                {
                    if (_bForPropView)
                    {
                        // A null or empty stored list never sets the flag, so a cell without
                        // rights yet is not treated as a mismatch.
                        if (_nodeDataProperty != null && ((allUserGroups.Count != _nodeDataProperty.Count) || (found != allUserGroups.Count)))
                        {
                            if (_nodeDataProperty.Count > 0)
                            {
                                bShowErrorProvider = true;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Same rule for hotkeys: a different count, or fewer matches than groups,
                        // flags an error only when stored entries exist.
                        if ((allUserGroups.Count != _nodeDateHotkey.Count) || (found != allUserGroups.Count))
                        {
                            if (_nodeDateHotkey.Count > 0)
                            {
                                bShowErrorProvider = true;
                                return;
                            }
                        }
                    }
                }
                return;
            }
            else
            {
                // Names have no ids, so in name-list mode only the counts are compared. The flag
                // is set before the entries are built, and the loop below still runs.
                if (_bExternalVisu)
                {
                    if (_bForPropView)
                    {
                        if (_nodeDataProperty != null && allUserGroups.Count != _nodeDataProperty.Count)
                        {
                            if (_nodeDataProperty.Count > 0)
                            {
                                bShowErrorProvider = true;
                            }
                        }
                    }
                    else
                    {
                        if (allUserGroups.Count != _nodeDateHotkey.Count)
                        {
                            if (_nodeDateHotkey.Count > 0)
                            {
                                bShowErrorProvider = true;
                            }
                        }
                    }
                }
                // Each name becomes a new entry with GroupId -1 and a default of ReadOnly or
                // operable. A stored entry with the same GroupName overrides that default, and the
                // first match wins.
                foreach (string entry in allUserGroups)
                {
                    if (_bForPropView)
                    {
                        IVisuAccessRightInfo tmp = APEnvironment.CreateVisuAccessRightInfo();
                        tmp.GroupName = entry;
                        tmp.GroupId = -1;
                        tmp.AccessRight = VisuAccessRightType.ReadOnly;
                        if (_nodeDataProperty != null && _nodeDataProperty.Count > 0) //true if user mgmt already exists for this visu
                        {
                            foreach (IVisuAccessRightInfo actualVisuAccessRightInfo in _nodeDataProperty)
                            {
                                if (actualVisuAccessRightInfo.GroupName == entry)
                                {
                                    tmp.AccessRight = actualVisuAccessRightInfo.AccessRight;
                                    break;
                                }

                            }

                        }
                        _retListProperty.Add(tmp);
                    }
                    else
                    {
                        IVisuAccessRightHotkeyInfo tmp = APEnvironment.CreateVisuAccessRightHotkeyInfo();
                        tmp.GroupName = entry;
                        tmp.GroupId = -1;
                        tmp.IsOperable = true;

                        if (_nodeDateHotkey != null && _nodeDateHotkey.Count > 0) //true if user mgmt already exists for this visu
                        {
                            foreach (IVisuAccessRightHotkeyInfo actualVisuAccessRightInfo in _nodeDateHotkey)
                            {
                                if (actualVisuAccessRightInfo.GroupName == entry)
                                {
                                    tmp.IsOperable = actualVisuAccessRightInfo.IsOperable;
                                    break;
                                }

                            }
                        }
                        _retListHotkey.Add(tmp);
                    }
                }
            }
        }

        /// <summary>
        /// Get usermanagement settings. At first the virtual visu manager object is searched. Second the external visu manager is searched.
        /// </summary>
        /// <returns></returns>
        private ArrayList GetUserManagementSettings()
        {
            // retList is replaced by the lookup's result. When no user management object was
            // found, it is returned unchanged: either empty, or holding the name list from the
            // options.
            ArrayList retList = new ArrayList();
            if (!GetVisuUserManagementObject(out retList, true))
            {
                return retList;
            }
            // A null or empty group array counts as no groups configured and shows an information
            // message.
            IVisuGroup[] allGroups = _userMgmt.GetGroups().GetAll();
            if (allGroups != null && allGroups.Length > 0)
            {
                foreach (IVisuGroup group in allGroups)
                {
                    // Every group starts with the default ReadOnly right or as operable;
                    // GetGroupsAndRights later overlays the stored values.
                    if (_bForPropView)
                    {
                        IVisuAccessRightInfo tmp = APEnvironment.CreateVisuAccessRightInfo();
                        tmp.GroupName = group.Name;
                        tmp.GroupId = group.Id;
                        tmp.AccessRight = VisuAccessRightType.ReadOnly;
                        retList.Add(tmp);
                    }
                    else
                    {
                        IVisuAccessRightHotkeyInfo tmp = APEnvironment.CreateVisuAccessRightHotkeyInfo();
                        tmp.GroupName = group.Name;
                        tmp.GroupId = group.Id;
                        tmp.IsOperable = true;
                        retList.Add(tmp);
                    }
                }
            }
            else
            {
                bNoUserMgmtConfigured = true;
                APEnvironment.MessageService.Information(Strings.UserMgmt_NoGroups, "PropertyView_InputForAccessRightsDialog");
            }

            return retList;
        }

        /// <summary>
        /// Returns true only when a user management was found and stored in _userMgmt. A name list
        /// from the options leaves the result false but fills result and sets bOnlyGroupNameList.
        /// </summary>
        private bool GetVisuUserManagementObject(out ArrayList result, bool bShowWarningDialog)
        {
            result = new ArrayList();
            bool bMgmtExists = false;
            bool bVirtualVisu = false;
            // Stays -1 when there is no primary project, and the object lookups below then run
            // with that handle.
            int handle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            IMetaObject metaObject = null;

            if (APEnvironment.ObjectMgr.ExistsObject(handle, _parentGuid))
            {

                metaObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, _parentGuid);

                // Walks up the parent chain until it reaches an application object or an object
                // whose parent Guid is empty.
                while (!(metaObject.Object is IApplicationObject) && metaObject.ParentObjectGuid != Guid.Empty)
                {
                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, metaObject.ParentObjectGuid);
                };
                // if parent is a application object, it must be a virtual Visu. only virtual Visu can throw events (never external Visu)
                if (metaObject.Object is IApplicationObject)
                {
                    bVirtualVisu = true;
                }
            }
            // Searches the children of the application object. The first manager object that
            // yields a user management wins, and the loop stops there.
            if (bVirtualVisu)
            {

                IMetaObjectStub visu = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, metaObject.ObjectGuid);

                if (visu.SubObjectGuids != null)
                {
                    int count = visu.SubObjectGuids.GetLength(0);
                    for (int i = 0; i < count; ++i)
                    {

                        metaObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, visu.SubObjectGuids[i]);

                        IVisualManagerObject5 ManagerObject5 = metaObject.Object as IVisualManagerObject5;
                        if (ManagerObject5 != null)
                        {
                            IVisuUserManagement visuUsermanagement;
                            IUtilitiesVisuUserMgmt _utilVisuUserMgmt = APEnvironment.CreateUtilitiesVisuUserMgmt();
                            // When the remote settings check returns false, the manager's own user
                            // management is used; when it returns true, the one it returned is
                            // used.
                            if (!_utilVisuUserMgmt.CheckRemoteUserMgmtsSettings(ManagerObject5, out visuUsermanagement))
                            {
                                if (ManagerObject5.VisuUserMgmt != null)
                                { //we found a user manager. 
                                    _userMgmt = ManagerObject5.VisuUserMgmt;
                                    bMgmtExists = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (visuUsermanagement != null)
                                {
                                    _userMgmt = visuUsermanagement;
                                    bMgmtExists = true;
                                    break;
                                }
                            }
                        }
                    }
                    // This check runs only when the application object has child Guids. Without
                    // them the method returns false and leaves bNoUserMgmtConfigured unset.
                    if (!bMgmtExists) //we have no user manager.
                    {
                        bNoUserMgmtConfigured = true;
                        if (bShowWarningDialog)
                            APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                    }
                }

            }
            // if visu was not found or it is a external visu we use Usermgmt from project (if one exist)
            else
            {
                // Without an application object ancestor, the project-wide options decide where
                // the groups come from.
                _bExternalVisu = true;
                POULibUserMgmtUsage visuUsermgmnUsage = OptionsHelperAccessRights.POULibUserMgmtUsage;
                switch (visuUsermgmnUsage)
                {
                    case POULibUserMgmtUsage.None:
                        bNoUserMgmtConfigured = true;
                        if (bShowWarningDialog)
                            APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                        break;
                    case POULibUserMgmtUsage.Automatic:
                        // Automatic mode takes a manager Guid from the options; if that object
                        // does not exist, the method returns false at once.
                        Guid userMgmtManagerObjectGuid = OptionsHelperAccessRights.POULibUserMgmtManagerGuid;
                        if (!APEnvironment.ObjectMgr.ExistsObject(handle, userMgmtManagerObjectGuid))
                        {
                            bNoUserMgmtConfigured = true;
                            if (bShowWarningDialog)
                                APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                            return false;
                        }
                        IVisualManagerObject5 ManagerObject50;
                        // A non-empty Guid must point to an IVisualManagerObject5, because the
                        // cast below throws otherwise; an empty Guid falls back to the name list,
                        // parsed as in Specify mode.
                        if (userMgmtManagerObjectGuid != Guid.Empty)
                        {
                            
                            ManagerObject50 = (IVisualManagerObject5)APEnvironment.ObjectMgr.GetObjectToRead(handle, userMgmtManagerObjectGuid).Object;
                            _userMgmt = ManagerObject50.VisuUserMgmt;
                            if (_userMgmt != null)
                                bMgmtExists = true;
                            else
                            {
                                bNoUserMgmtConfigured = true;
                                if (bShowWarningDialog)
                                    APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                            }
                        }
                        else
                        {
                            string userManagerlist = OptionsHelperAccessRights.POULibUserMgmtUsageSpecify;
                            if (userManagerlist != string.Empty && userManagerlist != null)
                            {
                                // SortedList.Add throws ArgumentException on a key it already
                                // holds, so repeated names are dropped with case-sensitive
                                // comparison. For example, "Admin, Service ,Admin" gives Admin,
                                // Service, None.
                                SortedList<string, int> doubleProof = new SortedList<string, int>(); //used to proof double group Names
                                string[] list = userManagerlist.Split(',');
                                bool bOkay;
                                bool bAddNone = true;
                                for (int i = 0; i < list.Length; i++)
                                {
                                    bOkay = true;
                                    string tmpEntyAct = list[i].Trim();
                                    if (tmpEntyAct.Equals("None", StringComparison.OrdinalIgnoreCase))
                                        bAddNone = false;
                                    try
                                    {
                                        doubleProof.Add(tmpEntyAct, 0);
                                    }
                                    catch (ArgumentException)
                                    {
                                        bOkay = false;
                                    }
                                    if (bOkay)
                                        result.Add(tmpEntyAct);
                                }
                                // "None" is appended unless the list already contains it in any
                                // letter case.
                                if (bAddNone)
                                    result.Add("None");
                                // Name-list mode returns false even with names present; callers
                                // check bOnlyGroupNameList to treat the names as usable.
                                bOnlyGroupNameList = true;
                            }
                            else
                            {
                                bNoUserMgmtConfigured = true;
                                if (bShowWarningDialog)
                                    APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                            }

                        }
                        break;
                    // Specify mode parses the option's comma-separated names exactly as the
                    // Automatic fallback does.
                    case POULibUserMgmtUsage.Specify:
                        string tmpUserList = OptionsHelperAccessRights.POULibUserMgmtUsageSpecify;
                        if (tmpUserList != string.Empty && tmpUserList != null)
                        {
                            SortedList<string, int> doubleProof = new SortedList<string, int>(); //used to proof double group Names
                            string[] tmpUserListAct = tmpUserList.Split(',');
                            bool bOkay;
                            bool bAddNone = true;
                            for (int i = 0; i < tmpUserListAct.Length; i++)
                            {
                                bOkay = true;
                                string tmpEntyAct = tmpUserListAct[i].Trim();
                                if (tmpEntyAct.Equals("None", StringComparison.OrdinalIgnoreCase))
                                    bAddNone = false;
                                try
                                {
                                    doubleProof.Add(tmpEntyAct, 0);
                                }
                                catch (ArgumentException)
                                {
                                    bOkay = false;
                                }
                                if (bOkay)
                                    result.Add(tmpEntyAct);
                            }
                            if (bAddNone)
                                result.Add("None");
                            bOnlyGroupNameList = true;
                        }
                        else
                        {
                            bNoUserMgmtConfigured = true;
                            if (bShowWarningDialog)
                                APEnvironment.MessageService.Information(Strings.UserMgmt_NoConfig, "PropertyView_InputForAccessRightsDialog");
                        }
                        break;
                    // Any other option value leaves every flag unset and returns false with an
                    // empty result.
                    default:
                        break;
                }

            }
            return bMgmtExists;
        }
    }
}
