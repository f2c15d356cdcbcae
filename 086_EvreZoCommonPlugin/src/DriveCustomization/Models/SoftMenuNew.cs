/*
 * Models one node of an editable soft menu tree, either a menu or a parameter entry, with its
 * children, a validity rule that decides in which applications it is shown, and change
 * notifications for bound views. FilterByApplicationNo stores an application number, passes it
 * down to each child, and then raises ShowSoftMenu and ShowSoftMenuOpaquely so views read
 * visibility again. A ValidityNumber change on a subscribed rule runs the same filter. When a
 * parameter set provider is given, reading DataElementNode resolves ParameterTag and overwrites
 * Name as a side effect. MenuSignature is a CRC-32 over the name and the tags of the direct
 * parameter children.
 */
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{8C0A171A-AE32-4C4F-8C62-BD8E19A8B0F0}")]
    [StorageVersion("3.5.6.0", null, null)]
    public class SoftMenuNew : GenericObject2, ISoftMenuNew1, ISoftMenuNew, INotifyPropertyChanged, IEditableObjectCustom, IDisposable, IDiagramToolBoxItem, IHasViewLevel
    {
        #region Init
        private string name;
        private int index;
        private bool isExpanded;
        /// <summary>
        /// Manual visibility switch written through the ShowSoftMenu setter; it starts true so
        /// that, until it is cleared, visibility depends only on the validity rule.
        /// </summary>
        private bool isValid = true;

        private bool isSelected;
        
        /// <summary>
        /// Application number last given to FilterByApplicationNo, 0 until then; ShowSoftMenu,
        /// ShowSoftMenuOpaquely and ApplyFilter all pass this value on.
        /// </summary>
        private int currentApplicationNoFilter;
        private ISoftValidity softValidityRule;

        /// <summary>
        /// Direct child nodes; the filter and the signature walk only this level, and the filter
        /// reaches deeper levels because each child forwards it to its own children.
        /// </summary>
        private ObservableCollection<ISoftMenuNew> children = new ObservableCollection<ISoftMenuNew>();
        private IParameterSetProvider parameterSetProvider;

        /// <summary>
        /// Result of the last provider lookup; with no provider set, the DataElementNode getter
        /// returns this value as it stands, which is null unless an earlier lookup filled it.
        /// </summary>
        private IDataElementNode dataElementNode;
        private SoftMenuType nodeType = SoftMenuType.NONE;

        private ViewLevel viewLevel = ViewLevel.OPERATOR;
        #endregion
        #region Public Properties
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public int Id { get; set; }

        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        [DefaultSerialization("IsExpanded")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set {
                isExpanded = value; 
                OnPropertyChanged("IsExpanded");
            }
        }

        [DefaultSerialization("IsParameter")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public bool IsParameter { get; set; }

        public bool IsStringUsed { get; set; }
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DefaultSerialization("OldId")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public int OldId { get; set; }

        [DefaultSerialization("NodeType")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public SoftMenuType NodeType
        {
            get { return nodeType; }
            set
            {
                nodeType = value;
                OnPropertyChanged("NodeType");
            }
        }

        [DefaultSerialization("ParameterTag")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public int ParameterTag { get; set; }

        /// <summary>
        /// Gets or sets the parent id.
        /// </summary>
        /// <value>The parent id.</value>
        [DefaultSerialization("ParentId")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        public int ParentId { get; set; }

        [DefaultSerialization("SoftMenuGuid")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.1.0", null, null)]
        public Guid SoftMenuGuid { get; set; }

        #region Validity Rule
        [DefaultSerialization("SoftValidityRule")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0", null, null)]
        [XmlIgnore]
        public ISoftValidity SoftValidityRule
        {
            get
            {
                // Lazily creates a rule so SoftValidityMask, ShowSoftMenu and the other readers
                // never get null; a rule created here has no handler attached, so its
                // ValidityNumber changes do not run ApplyFilter until a rule is assigned through
                // the setter.
                if (softValidityRule == null)
                {
                    softValidityRule = new SoftValidityRule();
                }
                return softValidityRule;
            }
            set
            {
                softValidityRule = value;
                if (softValidityRule != null)
                {
                    // Removing before adding keeps a single subscription when the same rule
                    // instance is assigned again, so one ValidityNumber change runs ApplyFilter
                    // only once.
                    softValidityRule.PropertyChanged -= softValidityRule_PropertyChanged;
                    softValidityRule.PropertyChanged += softValidityRule_PropertyChanged;
                }

            }
        }

        /// <summary>
        /// Pass-through to the rule's ValidityNumber; on a subscribed rule that reports the change
        /// as "ValidityNumber", a write here leads to a re-filter of this subtree and a
        /// SoftValidityMask notification.
        /// </summary>
        public ushort SoftValidityMask
        {
            get { return SoftValidityRule.ValidityNumber; }
            set { SoftValidityRule.ValidityNumber = value; }
        }

        private void softValidityRule_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a ValidityNumber change can alter visibility, so other rule properties are
            // ignored; the filter re-evaluates this node and its descendants with the stored
            // application number.
            if (e.PropertyName == "ValidityNumber")
            {
                ApplyFilter();
                OnPropertyChanged("SoftValidityMask");
            }
        }
        #endregion
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [DefaultSerialization("ViewLevel")]
        [StorageVersion("3.5.6.0", null, null)]
        public ViewLevel ViewLevel
        {
            get { return viewLevel; }
            set
            {
                viewLevel = value;
                OnPropertyChanged("ViewLevel");
            }
        }

        #endregion

        #region ISoftMenuNew Properties
        [XmlIgnore]
        public ObservableCollection<ISoftMenuNew> Children
        {
            get { return children; }
        }

        [XmlIgnore]
        public IDataElementNode DataElementNode
        {
            get
            {
                // The lookup is repeated on every read while a provider is set, so Name follows
                // the provider's visible name and raises a Name notification each time; a tag that
                // is not found, e.g. 57, gives Name "Cannot find Parameter 57" and a null result.
                if (parameterSetProvider != null)
                {
                    dataElementNode = parameterSetProvider.GetDataElement(ParameterTag);
                    if(dataElementNode != null)
                    {
                        Name = dataElementNode.VisibleName;
                    }
                    else
                    {
                        Name = "Cannot find Parameter " + ParameterTag;
                    }
                }

                return dataElementNode;

            }

            // Assigned values are discarded; the node comes only from ParameterTag through the
            // provider.
            set
            {
            }
        }

        [XmlIgnore]
        public bool IsSelected
        {
            get { return isSelected; }

            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        [XmlIgnore]
        public IParameterSetProvider ParameterSetProvider
        {
            set
            {
                // Raising DataElementNode makes bound views read the getter again, which runs the
                // lookup against the new provider and refreshes Name.
                parameterSetProvider = value;
                OnPropertyChanged("DataElementNode");
            }
        }

        /// <summary>
        /// Gets the SoftMenu you see in the drive
        /// </summary>
        /// <value>The show SoftMenu volatile.</value>
        [XmlIgnore]
        public bool ShowSoftMenu
        {
            get
            {
                // Shown only when the rule accepts the current application number (second argument
                // false) and the manual switch is still true; either failing hides the node.
                return SoftValidityRule.IsValid(currentApplicationNoFilter, false) && isValid;
            }
            set
            {
                isValid = value;
                OnPropertyChanged("ShowSoftMenu");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether soft menu is enabled or not in current loaded application
        /// </summary>
        /// <value>The show SoftMenu opaquely.</value>
        [XmlIgnore]
        public bool ShowSoftMenuOpaquely
        {
            get
            {
                // Ids of 10000 and above, which include the fixed root ids 100001–100006,
                // parameter nodes, and rules with ValidityNumber 0 are always opaque; e.g. a Setup
                // root (Id 100004) stays opaque whatever the application filter.
                if (Id >= 10000 || IsParameter || SoftValidityRule.ValidityNumber == 0)
                    return true;

                // Otherwise the rule decides, here with true as second argument, where
                // ShowSoftMenu passes false.
                return SoftValidityRule.IsValid(currentApplicationNoFilter, true);
            }
        }


        [XmlIgnore]
        public ToolBoxItemType ToolBoxItemType
        {
            get;
            set;
        }

        [XmlIgnore]
        public string VarGlobalName
        {
            get
            {
                // e.g. Id 42 gives "GlobalForMenu_42"; GetFriendlyKeyName builds on this value.
                return "GlobalForMenu_" + Id;
            }
        }

        #endregion

        /// <summary>
        /// Explicit parameterless constructor is required for cloning to work. The 4-args constructor in particular makes it 
        /// fail
        /// </summary>
        public SoftMenuNew()
        {
            // Assigning through the setter subscribes to the rule, so later mask changes re-filter
            // this node.
            SoftValidityRule = new SoftValidityRule();
            SoftValidityRule.ValidityNumber = SoftValidityMask;
        }

        public SoftMenuNew(ISoftMenu oldMenu, int? newId = null,ViewLevel viewLevel = ViewLevel.OPERATOR)
        {
            // A given newId replaces the source id while OldId keeps it, so the old-to-new mapping
            // survives; a null source ParentId becomes -1, the value the other constructors give
            // top-level nodes.
            Id = !newId.HasValue ? oldMenu.Id : newId.Value;
            OldId = oldMenu.Id;

            Index = oldMenu.Index;
            IsExpanded = oldMenu.IsExpanded;
            IsParameter = oldMenu.IsParameter;
            Name = oldMenu.Name;
            ParameterTag = oldMenu.ParameterTag;
            ParentId = oldMenu.ParentId.HasValue ? oldMenu.ParentId.Value : -1;
            SoftMenuGuid = oldMenu.SoftMenuGuid;
            SoftValidityRule = new SoftValidityRule();
            // The field is set directly, so no ViewLevel notification is raised during
            // construction.
            this.viewLevel = viewLevel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftMenuNew"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="nextIndex">The next index.</param>
        /// <param name="parentId">The parent id.</param>
        public SoftMenuNew(int id, int nextIndex, int parentId, ObservableCollection<IMacro> macros, ushort validityMask, ViewLevel viewLevel = ViewLevel.OPERATOR)
        {
            Id = id;
            Index = nextIndex;
            ParentId = parentId;
            // Default name built from the id, e.g. id 7 gives "Menu7".
            Name = "Menu" + id;
            
            SoftMenuGuid = Guid.NewGuid();
            SoftValidityMask = validityMask;
            // The fresh rule starts without the mask, so the mask is written to it again after
            // assignment; with the rule now subscribed, that write can run ApplyFilter.
            SoftValidityRule = new SoftValidityRule();
            SoftValidityRule.ValidityNumber = validityMask;
            this.viewLevel = viewLevel;
        }

        public SoftMenuNew(string name, int id, ViewLevel viewLevel = ViewLevel.OPERATOR)
        {
            Id = id;
            ParentId = -1;
            Name = name;
            SoftMenuGuid = Guid.NewGuid();
            SoftValidityRule = new SoftValidityRule();
            IsExpanded = true;
            IsParameter = false;
            this.viewLevel = viewLevel;
        }

        public SoftMenuNew(SoftMenuType softMenutype)
        {
            NodeType = softMenutype;
            // Each root type gets a fixed id in 100001–100006 and ParentId -1, so root ids are
            // equal across instances; any other type leaves Id, ParentId and Name at their
            // defaults.
            switch (softMenutype)
            {
                case SoftMenuType.SOFT_MENU_ROOT_TOP_MENU:
                    ParentId = -1;
                    Id = 100001;
                    Name = "Root Top Menu";
                    IsParameter = false;
                    break;

                case SoftMenuType.SOFT_MENU_ROOT_ADVANCED_SETUP_APPLICATION:
                    ParentId = -1;
                    Id = 100002;
                    Name = "Application Setup";
                    IsParameter = false;
                    break;
                case SoftMenuType.SOFT_MENU_ROOT_ADVANCED_MONITOR_APPLICATION:
                    ParentId = -1;
                    Id = 100003;
                    Name = "Advanced Monitor";
                    IsParameter = false;
                    break;
                case SoftMenuType.SOFT_MENU_ROOT_SETUP:
                    ParentId = -1;
                    Id = 100004;
                    Name = "Setup";
                    IsParameter = false;
                    break;
                case SoftMenuType.SOFT_MENU_ROOT_MONITOR:
                    ParentId = -1;
                    Id = 100005;
                    Name = "Monitor";
                    IsParameter = false;
                    break;
                case SoftMenuType.SOFT_MENU_ROOT_WIZARD_APPLICATION:
                    ParentId = -1;
                    Id = 100006;
                    Name = "Wizard";
                    IsParameter = false;
                    break;
                default:
                    break;
            }
        }

        public void FilterByApplicationNo(int applicationNo)
        {
            // The number is kept so that a later ValidityNumber change can re-filter with it.
            currentApplicationNoFilter = applicationNo;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // The call goes through the ISoftMenuNew interface, so each descendant receives the
            // same application number before this node raises its own notifications.
            foreach (ISoftMenuNew child in Children)
            {
                child.FilterByApplicationNo(currentApplicationNoFilter);
            }
            OnPropertyChanged("ShowSoftMenu");
            OnPropertyChanged("ShowSoftMenuOpaquely");
        }

        #region IEditableObject 

        private EditableObjectImpl editableObject;
        /// <summary>
        /// Created on first use around this node, so BeginEdit, CancelEdit, EndEdit and HasChanges
        /// all work on one helper instance.
        /// </summary>
        private EditableObjectImpl EditableObject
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
            get { return EditableObject.HasChanges(); }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Any exception while detaching or disposing is swallowed, so Dispose never throws;
            // that includes the cast failing when the rule does not implement IDisposable.
            try
            {
                softValidityRule.PropertyChanged -= softValidityRule_PropertyChanged;
                ((IDisposable)SoftValidityRule).Dispose();
            }
            catch
            {
            }
        }

        public string GetFriendlyKeyName()
        {
            if (SoftValidityRule != null)
            {
                // e.g. Id 42 with ValidityNumber 5 gives "GlobalForMenu_42_5".
                return VarGlobalName + "_" + SoftValidityRule.ValidityNumber;
            }
            else
            {
                return VarGlobalName + "_0";
            }
        }

        public override string ToString()
        {
            return Name + " " + NodeType.ToString();
        }

        public uint MenuSignature
        {
            get
            {
                // Computed on every read rather than cached, so it follows the current Name and
                // children.
                return CalculateSignature();
            }
        }

        protected uint CalculateSignature()
        {
            // The buffer is the UTF-8 name followed by each direct parameter child's ParameterTag
            // converted with BitConverter, in Children order; renaming or reordering parameter
            // children changes the result, while non-parameter children have no effect.
            List<byte> bytes = new List<byte>();
            bytes.AddRange(Encoding.UTF8.GetBytes(Name));
            foreach (var child in Children)
            {
                if (child.IsParameter)
                {
                    bytes.AddRange(BitConverter.GetBytes(child.ParameterTag));
                }
            }
            return CalculateSignatureUsingCrc32(bytes.ToArray());
        }

        protected uint CalculateSignatureUsingCrc32(byte[] bytes)
        {
            // The whole buffer is fed in one call after a reset, and the checksum value is cast to
            // uint.
            Crc32 crc32 = new Crc32();
            crc32.Reset();
            crc32.Update(bytes);
            return (uint)crc32.Value;
        }
    }
}
