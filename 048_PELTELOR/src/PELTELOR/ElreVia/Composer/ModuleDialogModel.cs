/*
 * A view model for a dialog that picks a module from a repository tree to add as a toplevel module
 * or submodule, picks an existing module instance for a referencing slot, or updates an existing
 * instance. One of the three Reload overloads sets the mode through Action, builds the item tree
 * and raises change events. The view then reports name edits, selection changes and accept through
 * the View* methods. Selected paths are remembered for the session, per interface type and for
 * toplevel modules, so a later reload can reopen at the same place. Every event except Accepted
 * goes through CallViewEvent, which sets a flag that makes ViewChangedName ignore name edits
 * echoed back by the view.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    class ModuleDialogModel : IModuleDialogModel
    {
        /// <summary>
        /// Created on first access of Singleton; the constructor is public, so separate instances
        /// can still be created.
        /// </summary>
        static ModuleDialogModel s_single;
        
        public static ModuleDialogModel Singleton
        {
            get
            {
                if (null == s_single)
                {
                    s_single = new ModuleDialogModel();
                }
                return s_single;
            }
        }

        /// <summary>
        /// Starts in AddToplevel mode with no tree or selection; only the SelectableOnly filter is
        /// read from the stored user options.
        /// </summary>
        public ModuleDialogModel()
        {
            m_stName = "";
            m_bUserChangedName = false;
            m_stNameError = "";
            m_action = EModuleAction.AddToplevel;
            m_itemTree = null;
            m_itemSel = null;
            m_selPath = DPath.Empty;
            m_metaData = null;
            m_stInfoMsg = "";
            m_bDuringChange = false;
            m_bSlotFull = false;
            m_SelectionToplevelModule = null;
            m_SelectionSubModules = new Dictionary<IIECUserDefType, DPath>();
            m_SelectionReferences = new Dictionary<IIECUserDefType, DPath>();
            // get user profile dependent setting
            m_bSelectableOnly = UserOptions.ConfigModuleDlgSelectableOnly;
        }

        /// <summary>
        /// Prepares the dialog for adding a toplevel module: no owning instance and no slot, and
        /// the tree lists compatible modules with no interface type. m_slotObj is left as it was.
        /// </summary>
        public void Reload()
        {
            m_mio = null;
            m_slot = null;
            // Name is reset before Action, so CheckName runs once with the old action and again
            // from the Action setter with the new one.
            Name = "";
            if (null != m_SelectionToplevelModule)
                m_selPath = m_SelectionToplevelModule;
            Action = EModuleAction.AddToplevel;

            FillModuleItems(Common.PrimaryProject().Handle, CompileInfo.Singleton, null);

            // A toplevel addition has no slot, so it can never be full.
            m_bSlotFull = false;
            OnAcceptEnabledChanged();
            OnSelectableOnlyEnabledChanged();
            OnSelectableOnlyChanged();
        }

        /// <summary>
        /// Stores the choice in the user options as well as in the field. Events are only raised
        /// through the slot reload, and only if a slot object was loaded before.
        /// </summary>
        public void ViewChangeSelectableOnly(bool bSelectableOnly)
        {
            UserOptions.ConfigModuleDlgSelectableOnly = bSelectableOnly;
            m_bSelectableOnly = bSelectableOnly;
            if (null != m_slotObj)
                Reload(m_slotObj);
        }
        
        /// <summary>
        /// Sets up the add-submodule or reference mode for a slot, or an informational state when
        /// the slot has no declaration.
        /// </summary>
        public void Reload(IModuleSlotObject mso)
        {
            Name = "";
            
            m_slot = mso.Declaration;
            m_slotObj = mso;
            if (null == m_slot)
            {
                // non-modal opening in empty place
                m_mio = null;
                m_bSlotFull = false;
                InfoMsg = Strings.Dlg_Module_InfoMsgNonModal;
            }
            else
            {
                // A project handle of -1 leaves the method with no events, so the previous tree
                // and Action stay, but Name, m_slot and m_slotObj have already changed.
                if (-1 == m_slot.Type.Pos.ProjectHandle)
                    return;     // user-declared type is not known
                // The instance that owns the slot becomes m_mio, the owner under which
                // GetUniqueName checks new names.
                m_mio = OH.Resolve<IModuleInstanceObject>(OH.GetParent(mso));
                // Standard ownership means a new submodule is created in the slot; any other
                // ownership means an existing instance is referenced.
                if (ESlotOwnership.Standard == m_slot.Ownership)
                {
                    // add submodule
                    // Is there a submodule path stored in the current session for the type?
                    DPath dp;
                    // Restores the path last selected this session for the same slot type;
                    // otherwise the previous m_selPath stays.
                    if (m_SelectionSubModules.TryGetValue(m_slot.Type, out dp))
                        m_selPath = dp;
                    Action = EModuleAction.AddSubmodule;
                    FillModuleItems(mso.MetaObject.ProjectHandle, CompileInfo.Singleton, m_slot.Type);
                }
                else
                {
                    // reference other module
                    // Is there a reference path stored in the current session for the type?
                    DPath dp;
                    if (m_SelectionReferences.TryGetValue(m_slot.Type, out dp))
                        m_selPath = dp;
                    Action = EModuleAction.Reference;
                    FillModuleInstanceItems(mso);
                }
                // Accept is blocked if the slot is occupied, unless it is a single SlotOwner slot.
                // Example: occupied, SlotOwner, not multi-slot gives false && (false || false) =
                // not full.
                m_bSlotFull = !GenH.IsSlotFree(mso, m_slot) && ((ESlotOwnership.SlotOwner != mso.Declaration.Ownership) || OH.IsMultiSlot(mso));
            }
            OnAcceptEnabledChanged();
            OnSelectableOnlyEnabledChanged();
            OnSelectableOnlyChanged();
        }

        /// <summary>
        /// Sets up Update mode for an existing instance. The instance name is shown but cannot be
        /// edited, because NameEnabled is false in this mode.
        /// </summary>
        public void Reload(IModuleInstanceObject mio)
        {
            Name = "";
            m_bSlotFull = false;

            IModuleSlotObject mso = OH.HasParent(mio) ? OH.GetSlot(mio) : null;
            // The instance sits in a slot without a declaration. Only the info message is set;
            // Action and the tree are kept.
            if (null != mso && null == mso.Declaration)
            {
                m_mio = null;
                InfoMsg = Strings.Dlg_Module_InfoMsgNonModal;   // non-modal opening in root allowed
            }
            else
            {
                m_mio = mio;
                // With no parent slot, itfSlot stays null, so the tree is built without an
                // interface type.
                m_slot = (null != mso) ? mso.Declaration : null;
                if ((null != m_slot) && (-1 == m_slot.Type.Pos.ProjectHandle))
                    return;

                Action = EModuleAction.Update;

                IIECUserDefType itfSlot = (null != m_slot) ? m_slot.Type : null;
                IModule md = m_mio.MetaData;
                // Preselects the path of the instance's current module so the tree opens on it.
                if (null != md)
                    m_selPath = GetPathFromModule(md);

                FillModuleItems(mio.MetaObject.ProjectHandle, CompileInfo.Singleton, itfSlot);

                // Set after filling the tree. In Update mode CheckName clears any error, because
                // the name is not editable.
                Name = mio.InstanceName;
            }
            OnAcceptEnabledChanged();
            OnSelectableOnlyEnabledChanged();
            OnSelectableOnlyChanged();
        }

        /// <summary>
        /// Replaces the tree with modules compatible with itfType and drops the selection without
        /// running HandleChangedSelection. m_metaData keeps its old value, and Accept stays
        /// disabled until an item is picked.
        /// </summary>
        void FillModuleItems(int nProj, ICompileInfo ci, IIECUserDefType itfType)
        {
            IEnumerable<IModule> itCand = MDLH.CompatibleModules(ci, itfType);
            m_itemTree = new TreeOfModules(nProj, itCand, true, itfType);
            m_itemSel = null;
            if (Fun.IsEmpty(itCand))
                InfoMsg = Strings.Dlg_Module_InfoMsgNoModulesInRepository;
            else
                InfoMsg = Strings.Dlg_Module_InfoMsgNonModal;

            OnItemsChanged();
        }

        void FillModuleInstanceItems(IModuleSlotObject mso)
        {
            m_itemTree = new TreeOfInstances(mso);
            m_itemSel = null;
            InfoMsg = Strings.Dlg_Module_InfoMsgNonModal;

            OnItemsChanged();
        }

        /// <summary>
        /// The default branch only covers enum values other than the four listed.
        /// </summary>
        string Title
        {
            get
            {
                switch (m_action)
                {
                case EModuleAction.AddToplevel:
                case EModuleAction.AddSubmodule:
                    return Strings.Dlg_Module_Title_Add;
                case EModuleAction.Reference:
                    return Strings.Dlg_Module_Title_Reference;
                case EModuleAction.Update:
                    return Strings.Dlg_Module_Title_Update;
                default:
                    return "Internal error";
                }
            }
        }

        public string Name
        {
            get
            {
                return m_stName;
            }
            // A name set from code clears the user-edit flag, so a later selection may replace it
            // with a generated one. ViewChangedName ignores the NameChanged echo because of the
            // during-change flag.
            set
            {
                m_stName = value;
                m_bUserChangedName = false;
                OnNameChanged();
                CheckName();
            }
        }

        bool NameEnabled
        {
            get
            {
                return (Action == EModuleAction.AddToplevel) || (Action == EModuleAction.AddSubmodule);
            }
        }

        string NameError
        {
            get
            {
                return m_stNameError;
            }
            // AcceptEnabled depends on NameError, so both events are raised together.
            set
            {
                m_stNameError = value;
                OnNameErrorChanged();
                OnAcceptEnabledChanged();
            }
        }

        public EModuleAction Action
        {
            get
            {
                return m_action;
            }
            // Every view element that depends on the mode is refreshed, and the name is checked
            // again because its rules depend on the mode.
            set
            {
                m_action = value;
                OnActionChanged();
                OnTitleChanged();
                OnAcceptTextChanged();
                OnNameEnabledChanged();
                OnSelectableOnlyEnabledChanged();
                CheckName();
            }
        }

        /// <summary>
        /// A new snapshot is built on each read from the tree, the path to open at and the filter
        /// flag.
        /// </summary>
        DisplayItems DisplayItems
        {
            get
            {
                return new DisplayItems(m_itemTree, m_selPath,
                    SelectableOnly);
            }
        }

        public bool SelectableOnly
        {
            get
            {
                return m_bSelectableOnly;
            }
            // Unlike ViewChangeSelectableOnly, this does not store the value in the user options.
            set
            {
                m_bSelectableOnly = value;
                OnSelectableOnlyChanged();
            }
        }

        public bool SelectableOnlyEnabled
        {
            get
            {
                return Action == EModuleAction.Reference;
            }
        }

        ITreeItem SelectedItem
        {
            get
            {
                return m_itemSel;
            }
        }

        /// <summary>
        /// Turns the new tree item into a selection path, remembers that path for the session,
        /// rebuilds the metadata model and proposes an instance name.
        /// </summary>
        void HandleChangedSelection()
        {
            IModule md = null;
            if (m_itemSel is ModuleItem)
            {
                md = (m_itemSel as ModuleItem).Module;
                m_selPath = GetPathFromModule(md);

                // A non-toplevel module with an interface type is remembered under that type. A
                // module with ToplevelInfo becomes the toplevel path instead.
                if (((m_itemSel as ModuleItem).ItfType != null) &&
                    (md.ToplevelInfo == null))
                {
                    // save selection path for specific interface type for current session
                    m_SelectionSubModules[(m_itemSel as ModuleItem).ItfType] = m_selPath;
                }
                if (md.ToplevelInfo != null)
                {
                    // save selection path for toplevel modules for current session
                    m_SelectionToplevelModule = m_selPath;
                }
            }
            else if (m_itemSel is ModuleCategoryItem)
            {
                // For a category the category path itself is used, so the tree can reopen at that
                // folder.
                m_selPath = (m_itemSel as ModuleCategoryItem).Category;
                if ((m_itemSel as ModuleCategoryItem).ItfType != null)
                {
                    // save selection path for specific interface type for current session
                    m_SelectionSubModules[(m_itemSel as ModuleCategoryItem).ItfType] = m_selPath;
                }
            }
            else if (m_itemSel is ModuleInstanceItem)
            {
                // The path of a referenced instance is the home location of its toplevel module,
                // built with ':' separators, followed by the instance path. If the repository does
                // not have the module, the prefix is empty.
                IModuleInstanceObject mio = (m_itemSel as ModuleInstanceItem).Instance;
                IModuleInstance mi = GenH.GetToplevelInst(mio);

                IModule mdRef = ModuleRepository.Singleton.Find(mi.ModulePath);
                DPath dpLocation = (null != mdRef) ? new DPath(GenH.GetHomeLocationTL(mdRef, mi), ':') : DPath.Empty;
                m_selPath = dpLocation + GenH.GetInstancePath(mio);

                if ((m_itemSel as ModuleInstanceItem).SlotDecl.Type != null)
                {
                    // save selection path for specific interface type for current session
                    m_SelectionReferences[(m_itemSel as ModuleInstanceItem).SlotDecl.Type] = m_selPath;
                }
                // The metadata shown is that of the referenced instance's own module.
                md = ModuleRepository.Singleton.Find(mio.ModulePath);
            }
            if (null != md)
                m_metaData = new ModuleMetaDataModel(md);
            else
                m_metaData = null;
            OnMetaDataChanged();
            OnAcceptEnabledChanged();
            // UpdateName is called last, so the name is checked with the new selection in place.
            UpdateName();
        }

        /// <summary>
        /// Builds the category with '|' separators and the module name with ':' separators, then
        /// joins them into one path.
        /// </summary>
        static DPath GetPathFromModule(IModule md)
        {
            DPath dpCategory = new DPath(md.MetaData.Category, '|');
            return dpCategory + new DPath(md.ModuleName, ':');
        }

        /// <summary>
        /// The base name is taken, in this order, from the module metadata's default instance name,
        /// the slot declaration's default name, or the module name. Each is then made unique under
        /// the owner.
        /// </summary>
        string GetInstanceName(ModuleItem itSel)
        {
            IModule md = itSel.Module;
            IModuleMetaData2 md2 = null;
            if (md.MetaData != null)
            {
                md2 = md.MetaData as IModuleMetaData2;
                if (md2.DefaultInstName != string.Empty)
                {
                    return GetUniqueName(md2.DefaultInstName);
                }
            }

            IModuleSlotDecl2 slot2 = m_slot as IModuleSlotDecl2;
            if (slot2 != null && slot2.DefaultInstName != string.Empty)
            {
                return GetUniqueName(slot2.DefaultInstName);
            }

            return GetUniqueName(itSel.Module.ModuleName);
        }

        /// <summary>
        /// Only a selected module in an add mode gets a generated name, and only if the user has
        /// not typed a name.
        /// </summary>
        void UpdateName()
        {
            ModuleItem itSel = m_itemSel as ModuleItem;
            if (null != itSel && !m_bUserChangedName &&
                ((EModuleAction.AddToplevel == Action) || 
                 (EModuleAction.AddSubmodule == Action)))
            {
                Name = GetInstanceName(itSel);
            }
        }

        /// <summary>
        /// A name counts as unique when GetUniqueName returns it unchanged.
        /// </summary>
        bool IsNameUnique(string stBaseName)
        {
            return GetUniqueName(stBaseName) == stBaseName;
        }

        /// <summary>
        /// The owner is the object GUID of m_mio, or Guid.Empty for a new toplevel instance. In
        /// Reference and Update modes there is no owner and the base name is returned as is. The
        /// same happens when no primary project exists.
        /// </summary>
        string GetUniqueName(string stBaseName)
        {
            Guid? odOwnerId = null;
            if ((EModuleAction.AddToplevel == Action) || 
                (EModuleAction.AddSubmodule == Action))
            {
                if (null != m_mio)
                    odOwnerId = m_mio.MetaObject.ObjectGuid;
                else
                    // m_mio == null tests for new module instance as toplevel object
                    odOwnerId = Guid.Empty;
            }

            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
            if ((proj != null) && odOwnerId.HasValue)
                return OH.GetUniqueMIName(proj.Handle, odOwnerId.Value, stBaseName);
            else
                return stBaseName;
        }

        ModuleMetaDataModel MetaData
        {
            get
            {
                return m_metaData;
            }
            set
            {
                m_metaData = value;
                OnMetaDataChanged();
            }
        }

        string InfoMsg
        {
            get
            {
                return m_stInfoMsg;
            }
            set
            {
                // The event is only raised when the text really changes.
                if (value != m_stInfoMsg)
                {
                    m_stInfoMsg = value;
                    OnInfoMsgChanged();
                }
            }
        }

        string AcceptText
        {
            get
            {
                switch (m_action)
                {
                case EModuleAction.AddToplevel:
                case EModuleAction.AddSubmodule:
                    return Strings.Dlg_Module_Accept_Add;
                case EModuleAction.Reference:
                    return Strings.Dlg_Module_Accept_Reference;
                case EModuleAction.Update:
                    return Strings.Dlg_Module_Accept_Update;
                default:
                    return "Internal error";
                }
            }
        }

        /// <summary>
        /// Accept needs no name error, a selected item and a slot that is not full. A selected
        /// category counts as an item here too.
        /// </summary>
        bool AcceptEnabled
        {
            get
            {
                return (NameError == "") && (null != m_itemSel) && !m_bSlotFull;
            }
        }

        /// <summary>
        /// Input from the view while an event is being raised is ignored, so a programmatic Name
        /// update is not mistaken for typing. An empty entry clears the user-edit flag, so the next
        /// selection proposes a name again.
        /// </summary>
        public void ViewChangedName(string stNewName)
        {
            if (m_bDuringChange == false)
            {
                m_bUserChangedName = (stNewName != "");
                m_stName = stNewName;
                CheckName();
            }
        }

        /// <summary>
        /// AcceptEnabled is checked again here, so the view's button state is not relied on.
        /// </summary>
        public void ViewAccept()
        {
            if (AcceptEnabled) 
            {
                OnAccepted();
            }
        }

        /// <summary>
        /// Selecting the same item again is ignored, so the name and metadata are not regenerated.
        /// </summary>
        public void ViewChangedSelectedItem(ITreeItem item)
        {
            if (m_itemSel != item)
            {
                m_itemSel = item;
                HandleChangedSelection();
            }
        }

        void CheckName()
        {
            if (!NameEnabled)
            {
                NameError = "";
            }
            else if (!GenH.IsValidModuleName(Name))
            {
                NameError = Strings.Dlg_Module_Err_Name;
            }
            else if (!IsNameUnique(Name))
            {
                NameError = Strings.Dlg_Module_Err_NotUnique;
            }
            else
            {
                NameError = "";
            }
        }

        public event EventHandlerTT<string> TitleChanged;
        public event EventHandlerTT<string> NameChanged;
        public event EventHandlerTT<bool> NameEnabledChanged;
        public event EventHandlerTT<string> NameErrorChanged;
        public event EventHandlerTT<EModuleAction> ActionChanged;
        public event EventHandlerTT<DisplayItems> ItemsChanged;
        public event EventHandlerTT<ITreeItem> SelectedItemChanged;
        public event EventHandlerTT<string> AcceptTextChanged;
        public event EventHandlerTT<bool> AcceptEnabledChanged;
        public event EventHandlerTT<ModuleMetaDataModel> MetaDataChanged;
        public event EventHandlerTT<string> InfoMsgChanged;
        public event EventHandlerTT<bool> SelectableOnlyChanged;
        public event EventHandlerTT<bool> SelectableOnlyEnabledChanged;
        public event EventHandler Accepted;

        void OnSelectableOnlyChanged()
        {
            CallViewEvent(SelectableOnlyChanged, SelectableOnly);
        }
        void OnSelectableOnlyEnabledChanged()
        {
            CallViewEvent(SelectableOnlyEnabledChanged, SelectableOnlyEnabled);
        }

        void OnTitleChanged()
        {
            CallViewEvent(TitleChanged, Title);
        }

        void OnNameChanged()
        {
            CallViewEvent(NameChanged, Name);
        }

        void OnNameEnabledChanged()
        {
            CallViewEvent(NameEnabledChanged, NameEnabled);
        }

        void OnNameErrorChanged()
        {
            CallViewEvent(NameErrorChanged, NameError);
        }

        void OnActionChanged()
        {
            CallViewEvent(ActionChanged, Action);
        }

        void OnItemsChanged()
        {
            CallViewEvent(ItemsChanged, DisplayItems);
        }

        void OnSelectedItemChanged()
        {
            CallViewEvent(SelectedItemChanged, SelectedItem);
        }

        void OnAcceptTextChanged()
        {
            CallViewEvent(AcceptTextChanged, AcceptText);
        }

        void OnAcceptEnabledChanged()
        {
            CallViewEvent(AcceptEnabledChanged, AcceptEnabled);
        }

        void OnMetaDataChanged()
        {
            CallViewEvent(MetaDataChanged, MetaData);
        }

        void OnInfoMsgChanged()
        {
            CallViewEvent(InfoMsgChanged, InfoMsg);
        }

        /// <summary>
        /// The old flag value is saved and restored in finally, so nested calls keep the outer
        /// state and an exception from a handler cannot leave the flag set.
        /// </summary>
        void CallViewEvent<T>(EventHandlerTT<T> ev, T arg)
        {
            if (ev != null)
            {
                bool duringChange = m_bDuringChange;
                m_bDuringChange = true;
                try
                {
                    ev(this, new EventArgsT<T>(arg));
                }
                finally
                {
                    m_bDuringChange = duringChange;
                }
            }
        }

        /// <summary>
        /// Not routed through CallViewEvent, so name input during the Accepted handlers is not
        /// suppressed.
        /// </summary>
        void OnAccepted()
        {
            if (null != Accepted)
            {
                Accepted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null when a category or an instance is selected.
        /// </summary>
        public IModule SelectedModule
        {
            get
            {
                if (((null != m_itemSel) && (m_itemSel is ModuleItem)))
                    return (m_itemSel as ModuleItem).Module;

                return null;
            }
        }

        public IModuleInstanceObject SelectedModuleInstance
        {
            get
            {
                if (((null != m_itemSel) && (m_itemSel is ModuleInstanceItem)))
                    return (m_itemSel as ModuleInstanceItem).Instance;

                return null;
            }
        }

        string m_stName;
        /// <summary>
        /// True only after the user typed a non-empty name; it stops generated names from replacing
        /// the typed one.
        /// </summary>
        bool m_bUserChangedName;
        string m_stNameError;
        EModuleAction m_action;
        ITreeOfItems m_itemTree;
        ITreeItem m_itemSel;
        DPath m_selPath;
        ModuleMetaDataModel m_metaData;
        string m_stInfoMsg;
        /// <summary>
        /// True while a view event is being raised; ViewChangedName checks it.
        /// </summary>
        bool m_bDuringChange;
        /// <summary>
        /// The owning module instance for uniqueness checks; null means a new toplevel instance.
        /// </summary>
        IModuleInstanceObject m_mio;
        IModuleSlotDecl m_slot;
        IModuleSlotObject m_slotObj;
        bool m_bSlotFull;
        /// <summary>
        /// Session memory of selected paths: toplevel modules, submodules per slot type and
        /// references per slot type.
        /// </summary>
        DPath m_SelectionToplevelModule;
        IDictionary<IIECUserDefType, DPath> m_SelectionSubModules;
        IDictionary<IIECUserDefType, DPath> m_SelectionReferences;
        bool m_bSelectableOnly;
    }
}
