/*
 * Models one node of an editable menu tree, which is either a submenu or a parameter entry, with
 * its stored fields tagged for attribute-driven storage and duplication. Tree and UI state
 * (children, parent, expansion, visibility) is marked XmlIgnore and is kept beside the stored
 * data. A parameter node resolves its data element lazily through a provider that must be assigned
 * first, and that lookup also rewrites Name. Visibility of a menu node is derived from its
 * children by InitializeVisibility, so children need their state settled before their parent is
 * initialized. Edits go through a lazily created EditableObjectImpl.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{725FCB3A-E17A-4CEB-BA23-523627E520A7}")]
    [StorageVersion("3.5.1.0")]
    public class SoftMenu : GenericObject2, ISoftMenu, IHasMacroId, INotifyPropertyChanged, IMenuItem, IEditableObjectCustom, IHasIsVisibleProperty
    {

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("MacroId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int MacroId
        {
            get;
            set;
        }

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int Id
        {
            get;
            set;
        }

        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("SoftMenuGuid")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public Guid SoftMenuGuid
        {
            get;
            set;
        }

        private string name;
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                // Raises PropertyChanged so bound views refresh; the DataElementNode getter also
                // writes this property, so a read of that getter can fire this event.
                OnPropertyChanged("Name");
            }
        }

        private int index = 0;
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        [DefaultSerialization("ParentId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public int? ParentId
        {
            get;
            set;
        }

        [DefaultSerialization("IsParameter")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public bool IsParameter
        {
            get;
            set;
        }

        [DefaultSerialization("ValuePointer")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string ValuePointer
        {
            get;
            set;
        }


        [DefaultSerialization("ParameterTag")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public int ParameterTag
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as a ready instance with the validity mask enabled, so IsValid and ValidityRuleId
        /// work without an explicit assignment.
        /// </summary>
        private ISoftMenuValidity softMenuValidity = new SoftMenuValidity()
        {
            EnableValidityMask = true
        };

        /// <summary>
        /// Duplicated shallowly, unlike the other stored members, which use Deep; XmlIgnore keeps
        /// it out of XmlSerializer output while DefaultSerialization still marks it for the
        /// attribute-based storage.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("SoftMenuValidity")]
        [StorageVersion("3.5.1.0")]
        [XmlIgnore]
        public ISoftMenuValidity SoftMenuValidity
        {
            get
            {
                return softMenuValidity;
            }
            set
            {
                softMenuValidity = value;
                OnPropertyChanged("SoftMenuValidity");
            }
        }

        /// <summary>
        /// Separate from SoftMenuValidity.ValidityMaskDictionary; ValidityRuleId reads only the
        /// dictionary held by SoftMenuValidity.
        /// </summary>
        public SerializableDictionary<SoftMenuType, ushort> ValidityMaskDictionary
        {
            get; set;
        }

        [XmlIgnore]
        public string VarGlobalName
        {
            get
            {
                // Always derived from Id, e.g. Id 7 gives "GlobalForMenu_7"; the setter discards
                // any assigned value.
                return string.Format("GlobalForMenu_{0}", Id);
            }
            set { }
        }

        [XmlIgnore]
        public bool MarkedForDeletion
        {
            get; set;
        }

        private IParameterSetProvider parameterSetProvider;
        [XmlIgnore]
        public IParameterSetProvider ParameterSetProvider
        {
            // Write-only; the change is announced as DataElementNode so bindings re-read it, but a
            // node already resolved and cached is not looked up again with the new provider.
            set
            {
                parameterSetProvider = value;
                OnPropertyChanged("DataElementNode");
            }
        }

        private bool isExpanded = false;
        [XmlIgnore]
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        private ISoftMenu parentMenu = null;
        [XmlIgnore]
        public ISoftMenu ParentMenu
        {
            get
            {
                return parentMenu;
            }
            set
            {
                // Unlike most other setters here, this one raises no PropertyChanged.
                parentMenu = value;
            }
        }

        public bool IsValid(SoftMenuType softMenuType, int applicationMacroId)
        {
            // Delegates to the validity object, which judges the menu type together with the
            // application macro.
            return SoftMenuValidity.IsValid(softMenuType, applicationMacroId);
        }

        public bool IsValid(int applicationMacroId)
        {
            // Plain identity check: valid only when the application macro id equals this node's
            // MacroId.
            return MacroId == applicationMacroId;
        }

        public SoftMenu()
        {

        }




        #region IEditableObject

        EditableObjectImpl editableObject;

        /// <summary>
        /// Created on first use so that nodes that are never edited never allocate the helper;
        /// BeginEdit, CancelEdit, EndEdit and HasChanges all share this one instance.
        /// </summary>
        EditableObjectImpl EditableObject
        {
            get
            {
                if (editableObject == null)
                {
                    editableObject = new EditableObjectImpl(this);
                }

                return editableObject;
            }
        }
        public void BeginEdit()
        {
            EditableObject.BeginEdit();
        }

        public void CancelEdit()
        {
            EditableObject.CancelEdit();
        }

        public void EndEdit()
        {
            EditableObject.EndEdit();
        }

        public bool HasChanges
        {
            get
            {
                return EditableObject.HasChanges();
            }
        }

        #endregion


        IDataElementNode dataElementNode;
        [XmlIgnore]
        public IDataElementNode DataElementNode
        {
            get
            {
                // Resolves at most once successfully: with no provider it returns null and tries
                // again on a later read; when the lookup returns null the field stays null, so
                // every read repeats the lookup and resets Name.
                if (dataElementNode == null)
                {
                    if (parameterSetProvider != null)
                    {
                        this.dataElementNode = parameterSetProvider.GetDataElement(ParameterTag);
                        if (null != this.dataElementNode)
                        {
                            // Side effect of a getter: the parameter's visible name replaces the
                            // stored Name and raises PropertyChanged.
                            this.Name = this.dataElementNode.VisibleName;
                        }
                        else
                        {
                            // With ParameterTag 42 this sets Name to "Cannot find Parameter 42".
                            this.Name = "Cannot find Parameter " + ParameterTag;
                        }
                  
                    }
                }

                return dataElementNode;
            }
            set
            {
            }
        }

        /// <summary>
        /// Holds submenu nodes; InitializeVisibility casts each entry to SoftMenu, so any other
        /// ISoftMenu implementation placed here makes that cast throw InvalidCastException.
        /// </summary>
        ObservableCollection<ISoftMenu> menuChildren = new ObservableCollection<ISoftMenu>();
        [XmlIgnore]
        public ObservableCollection<ISoftMenu> MenuChildren
        {
            get
            {
                return menuChildren;
            }
        }

        /// <summary>
        /// Holds parameter nodes and is subject to the same SoftMenu cast in InitializeVisibility.
        /// </summary>
        ObservableCollection<ISoftMenu> parameterChildren = new ObservableCollection<ISoftMenu>();
        [XmlIgnore]
        public ObservableCollection<ISoftMenu> ParameterChildren
        {
            get
            {
                return parameterChildren;
            }
        }


        public ObservableCollection<IMacro> ApplicationMacros
        {
            set
            {
                // Write-only; forwarded straight to the current validity object.
                SoftMenuValidity.ApplicationMacros = value;
            }
        }

        SoftMenuType softMenuType = SoftMenuType.Menu;
        public SoftMenuType SoftMenuType
        {
            get
            {
                return softMenuType;
            }
            set
            {
                softMenuType = value;
            }
        }

        public long ParameterId
        {
            get
            {
                // Widens ParameterTag to long, so it always equals the tag.
                return ParameterTag;
            }
        }

        /// <summary>
        /// -1 means no rule id has been assigned; ValidityRuleId then returns null.
        /// </summary>
        int validityId = -1;
        public int ValidityId
        {
            get
            {
                return validityId;
            }
            set
            {
                validityId = value;
            }
        }

        [XmlIgnore]
        public int? ValidityRuleId
        {
            get
            {
                // The mask entry wins when one exists: its low five bits give the id (0 to 31) and
                // 0 is mapped to 1, e.g. mask 0x23 gives 3 and mask 0x20 gives 0 and so 1. Only
                // without such an entry does ValidityId apply, with -1 giving null.
                if (SoftMenuValidity != null && SoftMenuValidity.ValidityMaskDictionary != null
                    && SoftMenuValidity.ValidityMaskDictionary.ContainsKey(SoftMenuType.ValidityRule))
                {
                    int newId = SoftMenuValidity.ValidityMaskDictionary[SoftMenuType.ValidityRule] & 0x001F;
                    if (newId == 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return newId;
                    }
                }
                else if (ValidityId == -1)
                {
                    return null;
                }
                else
                {
                    return ValidityId;
                }
            }
        }

        bool validityRuleValid;
        // indication of whether or not the rule that this validity references is valid
        public bool ValidityRuleValid
        {
            get { return validityRuleValid; }
            set
            {
                // Set from outside this class; nothing here computes it.
                validityRuleValid = value;
                OnPropertyChanged("ValidityRuleValid");
            }
        }

        public void SetValidityRuleId(int validityRuleId)
        {
            throw new NotSupportedException();
        }

        bool isVisible = true;
        [XmlIgnore]
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// For a menu node, visibility becomes true when any submenu is currently visible or any
        /// parameter child has a resolved, visible data element, and false otherwise, including
        /// when there are no children at all. Submenus are read as currently stored, so they should
        /// be initialized first, bottom-up.
        /// </summary>
        internal void InitializeVisibility()
        {
            // do not touch visibility of parameters, they are already logically set
            if (IsParameter == false)
            {
                bool visible = false;
                if (MenuChildren.Count > 0)
                {
                    foreach (SoftMenu amenu in MenuChildren)
                    {
                        if (amenu.IsVisible == true)
                        {
                            visible = true;
                        }
                    }
                }

                foreach (SoftMenu aparameter in ParameterChildren)
                {
                    // a parameter is visible if the DataElementNode is not null and if the data element node is visible
                    // if the data element node is null, then it has not yet been initialized and the IsVisible later will be set
                    if (aparameter.DataElementNode != null)
                    {
                        if (aparameter.DataElementNode.IsVisible == true)
                        {
                            visible = true;
                        }
                    }
                }

                IsVisible = visible;
            }
        }

        [field: NonSerializedAttribute]
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Only raises the event when at least one handler is attached; the name passed in is
            // sent as is, without checking it against the actual properties.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Any access throws NotSupportedException; use MenuChildren and ParameterChildren, which
        /// are typed as ISoftMenu.
        /// </summary>
        [XmlIgnore]
        public List<IMenuItem> Children
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        [XmlIgnore]
        ObservableCollection<IMenuItem> IMenuItem.MenuChildren
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        [XmlIgnore]
        ObservableCollection<IMenuItem> IMenuItem.ParameterChildren
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always returns the same fixed text, and the setter discards any value.
        /// </summary>
        public string SoftMenuEntryPoint
        {
            // SoftMenus do not have an Entry Point
            get
            {
                return "SoftMenu. SoftMenuEntryPoints are not defined";
            }
            set
            {
            }
        }

        [XmlIgnore]
        public long Identifier
        {
            get
            {
                // Offsets Id by 9999 and widens the sum to long, e.g. Id 5 gives 10004.
                return (long)(9999 + Id);
            }
        }
    }
}
