/*
 * Holds one drive customization repository as a stored object: flags and observable collections of
 * soft parameters, enums, unit selectors, menus, diagram items, macros and languages. After
 * loading, AfterDeserialize converts legacy menus into the flat linked-list form when that list is
 * missing, trims stored strings to fixed byte limits, and then rebuilds each menu's Children from
 * the ParentId links. Assigning MetaObject removes generated nodes from the drive customization
 * folder of the primary project. GetLanguageModel sets a firmware feature flag from the device
 * version before delegating, and Dispose releases the provider and disposes every menu.
 */
using System.Windows.Data;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common.SoftParameters;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization
{
    /// <summary>
    /// Fields marked DefaultSerialization are stored under the given names; bool flags use deep
    /// duplication while the collections use shallow duplication.
    /// </summary>
    [TypeGuid("{D4FEBBEF-8D83-46F2-A6E7-30D72974C7E9}")]
    [StorageVersion("3.5.6.0")]
    public class DriveCustomization : GenericObject2, IDriveCustomization1
    {
        /// <summary>
        /// Created in the constructor and exposed read-only through UniqueIdGenerator.
        /// </summary>
        private IUniqueIdGenerator _idGen;
        /// <summary>
        /// Set only through MetaObject, whose setter also runs the folder cleanup; Device uses its
        /// ObjectGuid for lookup.
        /// </summary>
        private IMetaObject metaObject;
        /// <summary>
        /// Not stored (the property is XmlIgnore); RebuildMenuHierarchyForParent copies its current
        /// value into parameter menus, and Dispose clears it.
        /// </summary>
        private IParameterSetProvider parameterSetProvider;

        /// <summary>
        /// Exposed under the name ApplyApplicationRuleValidity.
        /// </summary>
        [DefaultSerialization("applyApplicationValidityFilter"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool applyApplicationValidityFilter;

        [DefaultSerialization("isGridVisible"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool isGridVisible;

        [DefaultSerialization("isPanMode"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool isPanMode;

        [DefaultSerialization("isSnapToGrid"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool isSnapToGrid;

        [DefaultSerialization("softParameterEnums"), StorageVersion("3.5.1.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ISoftParameterEnum> softParameterEnums;

        [DefaultSerialization("softParameters"), StorageVersion("3.5.1.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ISoftParameter> softParameters;

        /// <summary>
        /// Legacy menu form; the constructor sets it to an empty collection, and it is read only as
        /// input to LegacyMenuConverter.
        /// </summary>
        [DefaultSerialization("softMenusInternal"), StorageVersion("3.5.1.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ISoftMenu> softMenusInternal;

        /// <summary>
        /// Flat menu list whose tree is given by ParentId (-1 for roots) and Index; a null value
        /// after loading is what triggers legacy conversion in AfterDeserialize.
        /// </summary>
        [DefaultSerialization("softMenusLinkedList"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ISoftMenuNew> softMenusLinkedList;

        [DefaultSerialization("diagramItemsInternal"), StorageVersion("3.5.1.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<IDiagramItem> diagramItemsInternal;

        [DefaultSerialization("applicationMacros"), StorageVersion("3.5.1.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<IMacro> applicationMacros;

        #region IDriveCustomization Members

        /// <summary>
        /// Like the other collection getters here, this creates an empty collection on first
        /// access, so callers never receive null.
        /// </summary>
        public ObservableCollection<IMacro> ApplicationMacros
        {
            get
            {
                if (applicationMacros == null)
                {
                    applicationMacros = new ObservableCollection<IMacro>();
                }
                return applicationMacros;
            }
        }

        public bool ApplyApplicationRuleValidity
        {
            get { return applyApplicationValidityFilter; }
            set
            {
                applyApplicationValidityFilter = value;
            }
        }

        public ObservableCollection<IDiagramItem> DiagramItems
        {
            get
            {
                if (diagramItemsInternal == null)
                {
                    diagramItemsInternal = new ObservableCollection<IDiagramItem>();
                }
                return diagramItemsInternal;
            }
        }

        [DefaultSerialization("enableMultiLanguages"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool enableMultiLanguages;

        /// <summary>
        /// Reports true whatever enableMultiLanguages holds; that field is neither read nor written
        /// in this class.
        /// </summary>
        public bool EnableMultiLanguages
        {
            get { return true; }
            set { }                // not supported
        }

        [DefaultSerialization("isCustomTopMenu"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool isCustomTopMenu;

        public bool IsCustomTopMenu
        {
            get { return isCustomTopMenu; }
            set { isCustomTopMenu = value; }
        }

        [DefaultSerialization("isCustomGkpWizard"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Deep)]
        private bool isCustomGkpWizard;

        public bool IsCustomGkpWizard
        {
            get { return isCustomGkpWizard; }
            set { isCustomGkpWizard = value; }
        }

        public bool IsGridVisible
        {
            get
            {
                return isGridVisible;
            }
            set
            {
                isGridVisible = value;
            }
        }

        public bool IsSnapToGrid
        {
            get
            {
                return isSnapToGrid;
            }
            set
            {
                isSnapToGrid = value;
            }
        }

        public bool IsPanMode
        {
            get
            {
                return isPanMode;
            }
            set
            {
                isPanMode = value;
            }
        }

        [DefaultSerialization("languages"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ILanguage> languages;

        public ObservableCollection<ILanguage> Languages
        {
            get
            {
                if (languages == null)
                {
                    languages = new ObservableCollection<ILanguage>();
                }

                return languages;
            }
        }

        /// <summary>
        /// Must be assigned before RebuildMenuHierarchy runs for parameter menus to receive it,
        /// since the rebuild copies the value at that moment.
        /// </summary>
        [XmlIgnore]
        public IParameterSetProvider ParameterSetProvider
        {
            get { return parameterSetProvider; }
            set { parameterSetProvider = value; }
        }

        public ObservableCollection<ISoftMenuNew> SoftMenusLinkedList
        {
            get
            {
                if (softMenusLinkedList == null)
                {
                    softMenusLinkedList = new ObservableCollection<ISoftMenuNew>();
                }
                return softMenusLinkedList;
            }
        }

        public ObservableCollection<ISoftParameterEnum> SoftParameterEnums
        {
            get
            {
                if (softParameterEnums == null)
                {
                    softParameterEnums = new ObservableCollection<ISoftParameterEnum>();
                }

                return softParameterEnums;
            }
        }

        public ObservableCollection<ISoftParameter> SoftParameters
        {
            get
            {
                if (softParameters == null)
                {
                    softParameters = new ObservableCollection<ISoftParameter>();
                }

                return softParameters;
            }
        }

        [DefaultSerialization("softParameterUnitSelectors"), StorageVersion("3.5.6.0"), DefaultDuplication(DuplicationMethod.Shallow)]
        private ObservableCollection<ISoftParameterUnitSelector> softParameterUnitSelectors;

        public ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors
        {
            get
            {
                if (softParameterUnitSelectors == null)
                {
                    softParameterUnitSelectors = new ObservableCollection<ISoftParameterUnitSelector>();
                }
                return softParameterUnitSelectors;
            }
        }

        #endregion

    #region ISoftParameterRepository Members

        private CollectionViewSource diagramItemsCVS;
        private CollectionViewSource applicationMenuCVS;

        /// <summary>
        /// Created once, bound to whichever DiagramItems instance exists at first access.
        /// </summary>
        public CollectionViewSource DiagramItemsCVS
        {
            get { return diagramItemsCVS ?? (diagramItemsCVS = new CollectionViewSource { Source = DiagramItems }); }
        }

        /// <summary>
        /// Reading this before AfterDeserialize makes SoftMenusLinkedList create an empty list, so
        /// the null check in ConvertOldMenusToNewMenusIfRequired would then skip legacy conversion.
        /// </summary>
        public CollectionViewSource ApplicationMenuCVS
        {
            get { return applicationMenuCVS ?? (applicationMenuCVS = new CollectionViewSource { Source = SoftMenusLinkedList }); }
        }

        /// <summary>Numbers the application macros in their order, from 0.</summary>
        public void ReIndexMacros()
        {
            // Index matches list position, e.g. three macros get 0, 1 and 2; call again after
            // reordering or removing macros.
            for (int i = 0; i < ApplicationMacros.Count; i++)
                ApplicationMacros[i].Index = i;
        }

        public IMacro SelectedMacro { get; set; }

        public IDataElementNode SelectedMacroParameter { get; set; }

        public event EventHandler DriveCustomizationChanged;

        private LanguageModelProvider languageModelProvider = null;
        private IDeviceObject device = null;

        /// <summary>
        /// Only softMenusInternal is created here; the other collections come from deserialization
        /// or lazily from their getters.
        /// </summary>
        public DriveCustomization()
        {
            _idGen = new LocalUniqueIdGenerator();
            languageModelProvider = new LanguageModelProvider(this);
            softMenusInternal = new ObservableCollection<ISoftMenu>();
        }

#region IObject Members

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Only a parent implementing IApplicationObject is accepted; null gives false.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject != null && typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parentObject.GetType()))
            {
                return true;
            }
            return false;
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// Reports 0 for any parent and children.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0; // everything is ok
        }

        /// <summary>
        /// Returns null.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public void HandleRenamed()
        {
        }

        public IMetaObject MetaObject
        {
            get { return metaObject; }
            set
            {
                metaObject = value;
                // Every assignment, even of the same value, runs the cleanup, which reads the
                // engine's primary project.
                CleanUpDriveCustomizationFolder();
            }
        }

        public Guid Namespace
        {
            get { return DriveCustomizationFactory.SOFTPARAMETERREPOSITORY_NAMESPACE; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

#endregion

        /// <summary>
        /// Order matters: base restore first, then conversion so softMenusLinkedList exists and
        /// strings are trimmed, then the rebuild, which enumerates that list.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            // Run our rebuild code to bring forward old repos
            ConvertOldMenusToNewMenusIfRequired();
            RebuildMenuHierarchy();
        }

        public override void BeforeSerialize()
        {
            base.BeforeSerialize();
        }

        /// <summary>
        /// Rebuilds the menu hierarchy from the serialized repository into the Non-Serialized collection of Soft Menu class
        /// </summary>
        public void RebuildMenuHierarchy()
        {
            // Flag the alias parameter
            ISoftParameter2 aliasParameter = softParameters.Where(p => p.Tag == 1900L).FirstOrDefault() as ISoftParameter2;
            // The first soft parameter with Tag 1900 is flagged only if it implements
            // ISoftParameter2; softParameters is read through the field, so it must already be
            // non-null here.
            if (aliasParameter != null)
            {
                aliasParameter.IsAliasParameter = true;
            }

            // Get the root menus
            IOrderedEnumerable<ISoftMenuNew> rootMenus =  from m in softMenusLinkedList
                                                          where ((m.ParentId == -1))
                                                          orderby m.Index
                                                          select m;

            // Loop over the root menus and recursively build the hierarchy to populate ISoftMenuNew.Children
            foreach (ISoftMenuNew rootMenu in rootMenus)
            {
                // Roots come in Index order and each subtree is rebuilt in turn, e.g. menu A (Id
                // 1, ParentId -1) with B (Id 2, ParentId 1, Index 0) and parameter P (Id 3,
                // ParentId 1, Index 1) ends with A.Children = [B, P], P holding the provider, and
                // B recursed into with no children found.
                RebuildMenuHierarchyForParent(rootMenu.Id);
            }
        }

        /// <summary>
        /// Recursively rebuilds the menu hierarchy from the serialized repository into the Non-Serialized collection of Soft Menu class for each parent menu.
        /// </summary>
        /// <param name="menuId"></param>
        public void RebuildMenuHierarchyForParent(int? menuId)
        {
            // Get the parent menu from the previous iteration
            ISoftMenuNew parentMenu = softMenusLinkedList.Where(m => m.Id == menuId).FirstOrDefault();
            // An Id with no matching menu does nothing.
            if (parentMenu != null)
            {
                // Parameter entries are leaves and get no Children; clearing before refilling lets
                // the rebuild run repeatedly without duplicating entries.
                if (!parentMenu.IsParameter)
                {
                    // Populate its children
                    parentMenu.Children.Clear();
                    IEnumerable<ISoftMenuNew> children = from m in softMenusLinkedList
                                                         where ((m.ParentId == parentMenu.Id))
                                                         orderby m.Index
                                                         select m;
                    foreach (ISoftMenuNew submenu in children)
                    {
                        parentMenu.Children.Add(submenu);

                        // ParentId links must form a tree, since a menu reachable from itself
                        // would be recursed into without end.
                        if (submenu.IsParameter)
                        {
                            // Feed the parameter set provider along the tree
                            submenu.ParameterSetProvider = this.ParameterSetProvider;
                        }
                        else
                        {
                            // Keep going recursively in the hierarchy
                            RebuildMenuHierarchyForParent(submenu.Id);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Trims a string to the specified length
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        private string TrimString(string inputString, int maxLength)
        {
            // Length is measured in UTF-8 bytes, so input must be non-null; text within the limit
            // is returned unchanged. When over, the first maxLength-1 characters are kept, e.g. 23
            // ASCII characters with limit 21 give 23 > 21 and min(23, 20) = 20 characters,
            // whatever the byte size of those characters.
            int intActualLength = System.Text.Encoding.UTF8.GetBytes(inputString).Length;
            if (intActualLength > maxLength)
            {
                int charCount = Math.Min(inputString.Length, maxLength - 1);
                byte[] outputBytes = System.Text.Encoding.UTF8.GetBytes(inputString.ToCharArray(), 0, charCount);
                return System.Text.Encoding.UTF8.GetString(outputBytes);
            }
            else
            {
                return inputString;
            }
        }

        /// <summary>
        /// Handle pluging version change for old repositories.
        /// </summary>
        private void ConvertOldMenusToNewMenusIfRequired()
        {
            // Conversion runs only when the linked list was not restored, which marks an older
            // store.
            if (softMenusLinkedList == null)
            {
                softMenusLinkedList = new ObservableCollection<ISoftMenuNew>();
                if (softMenusInternal != null)
                {

                    // Convert ISoftMenuCollection to ISoftMenu
                    LegacyMenuConverter menuConverter = new LegacyMenuConverter(softMenusInternal, ApplicationMacros.Count);
                    // The converter fills the new list in place; it is also given the current
                    // macro count.
                    menuConverter.PopulateNewMenus(softMenusLinkedList);
                }
                // Migrate ParameterList Diagram Items
                foreach (IDiagramItem diagramItem in DiagramItems)
                {
                    // Parameter list items held menu ids of the old scheme and are remapped
                    // through OldId; items with no matching new menu keep their old id.
                    if (diagramItem is IParameterListDiagramItem1)
                    {
                        int oldId = ((IParameterListDiagramItem1)diagramItem).ParentMenuId;
                        ISoftMenuNew newMenu = (from m in softMenusLinkedList where m.OldId == oldId select m).FirstOrDefault();
                        if (newMenu != null)
                        {
                            ((IParameterListDiagramItem1)diagramItem).ParentMenuId = newMenu.Id;
                        }
                    }
                }
                // Turn on grid and snap to grid by default.
                isGridVisible = true;
                isSnapToGrid = true;
            }

            // Enforce new string lengths
            foreach (ISoftParameter softParam in SoftParameters)
            {
                // Trimming runs on every load, converted or not; the byte limits are 21 for
                // parameter names, 20 for menu names and enum labels, and 5 for unit texts.
                softParam.Name = TrimString(softParam.Name, 21);
            }
            foreach (ISoftMenuNew softMenu in softMenusLinkedList)
            {
                softMenu.Name = TrimString(softMenu.Name, 20);
            }
            foreach (ISoftParameterEnum softEnum in SoftParameterEnums)
            {
                List<string> enumValues = new List<string>();
                // Each label is trimmed on its own and rejoined with the same delimiter, so the
                // label count is kept; EnumList must be non-null.
                foreach (string enumLabel in softEnum.EnumList.Split(Seldelio.Common.Constants.SoftParameter.SoftParameterEnumDelimiter))
                {
                    enumValues.Add(TrimString(enumLabel, 20));
                }
                softEnum.EnumList = string.Join(Seldelio.Common.Constants.SoftParameter.SoftParameterEnumDelimiter.ToString(), enumValues);
            }
            foreach (var unitSelector in SoftParameterUnitSelectors)
            {
                foreach (var unit in unitSelector.SoftParameterUnits)
                {
                    unit.Units = TrimString(unit.Units, 5);
                }
            }
        }

        /// <summary>
        /// Clean up Generated ELREVIA Items
        /// </summary>
        private void CleanUpDriveCustomizationFolder() 
        {
            // Runs only once MetaObject is set; the folder is looked up by the parent object's
            // guid and the drive customization folder name in the primary project.
            if (MetaObject != null) 
            {
                bool requiresCleanup = false;

                int projectHandle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                ISVNode2 driveCustomizationFolderNode = ElreviaObjectHelper.GetFolder(metaObject.ParentObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATION_FOLDERNAME, projectHandle);

                if (driveCustomizationFolderNode != null) 
                {
                    // Determine if cleanup is required
                    foreach (ISVNode objectNode in driveCustomizationFolderNode.Children) 
                    {
                        // A case-insensitive prefix of user_param_ or soft_menu_ on any child is
                        // what triggers cleanup.
                        if (objectNode.Name.ToLowerInvariant().StartsWith("user_param_") || objectNode.Name.ToLowerInvariant().StartsWith("soft_menu_")) 
                        {
                            requiresCleanup = true;
                            break;
                        }
                    }
                    if (requiresCleanup) 
                    {
                        // Cleanup old unnecessary generated GVLs
                        List<ISVNode> nodesToRemove = new List<ISVNode>();
                        // Removal needs more than two children; then nodes whose lower-cased names
                        // begin with soft_menu_of, user_param_enum, drivecustomizationtypes or
                        // drivecustomizationunitconverters are removed. Example: children
                        // DriveCustomizationTypes, DriveCustomizationUnitConverters and
                        // Soft_Menu_Of_X trigger, 3 > 2, and all three go; DriveCustomizationTypes
                        // with User_Param_Enum_A triggers but 2 is not above 2, so nothing is
                        // removed.
                        if (driveCustomizationFolderNode.ChildCount > 2)
                        {
                            // Cleanup GVLs if there are more than 2 (DriveCustomizationTypes, DriveCustomizationUnitConverters)
                            foreach (ISVNode objectNode in driveCustomizationFolderNode.Children) 
                            {
                                if (objectNode.Name.ToLowerInvariant().StartsWith("soft_menu_of"))
                                {
                                    nodesToRemove.Add(objectNode);
                                }
                                if (objectNode.Name.ToLowerInvariant().StartsWith("user_param_enum"))
                                {
                                    nodesToRemove.Add(objectNode);
                                }
                                if (objectNode.Name.ToLowerInvariant().StartsWith("drivecustomizationtypes"))
                                {
                                    nodesToRemove.Add(objectNode);
                                }
                                if (objectNode.Name.ToLowerInvariant().StartsWith("drivecustomizationunitconverters"))
                                {
                                    nodesToRemove.Add(objectNode);
                                }
                            }
                        }
                        // Delete the nodes and their underlying file
                        foreach (ISVNode nodeToRemove in nodesToRemove)
                        {
                            // Nodes are collected first and removed after the scan so Children is
                            // not changed while it is enumerated.
                            nodeToRemove.Remove();
                        }
                    }
                }
            }
        }

#endregion

        #region ISoftParameterRepository Members

        /// <summary>
        /// Gets the enumeration index for a give <see cref="IDataElementNode"/>
        /// </summary>
        /// <param name="dataElementnode">The data element node</param>
        /// <returns>The enumeration index, or null if not found</returns>
        public string GetEnumIndex(IDataElementNode dataElementnode)
        {
            // Result is null unless a value is resolved; exceptions inside the try are swallowed,
            // but dataElementnode must be non-null because its Value is read before the try.
            var enumIndex = default(uint);
            var enumIndexResult = default(string);

            object nodeValue = dataElementnode.Value;
            IEnumerationDataElement nodeEnumData;
            IEnumerationValue enumerationValue;

            try
            {
                nodeEnumData = dataElementnode.DataElement as IEnumerationDataElement;

                if (nodeValue != null)
                {
                    // A value whose text parses as uint is returned as that text, e.g. 3 or "3"
                    // gives "3". Otherwise an IEnumerationValue is used directly or found by
                    // VisibleName; two matching names make SingleOrDefault throw, which the outer
                    // catch turns into null.
                    if (!uint.TryParse(nodeValue.ToString(), out enumIndex))
                    {
                        enumerationValue = nodeValue as IEnumerationValue;
                        if (enumerationValue == null)
                        {
                            enumerationValue = (from en in nodeEnumData.EnumerationValues where en.VisibleName == nodeValue.ToString() select en).SingleOrDefault();
                        }
                        try
                        {
                            // A failing lookup leaves the result null.
                            enumIndexResult = nodeEnumData.GetValueForEnumeration(enumerationValue);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        enumIndexResult = nodeValue.ToString();
                    }
                }
            }
            catch
            {
            }


            return enumIndexResult;
        }

        private IDeviceObject Device
        {
            get
            {
                if (device == null)
                {
                    // The device is cached after the first non-null lookup, while a null result is
                    // looked up again on the next read; MetaObject must be set first.
                    device = ElreviaObjectHelper.GetDeviceObject(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, MetaObject.ObjectGuid);
                }

                return device; 
            }
        }

        public string GetLanguageModel()
        {
            if (Device != null) 
            {
                Version tempVersion = Version.Parse(Device.DeviceIdentification.Version);
                languageModelProvider.FW1V9FeatureSupport = (tempVersion >= new Version(1,9));
            }

            return languageModelProvider.GetLanguageModel();
        }

        /// <summary>
        /// Returns false indicating that the current device and context are not required to provide the language conditions selectable in the Soft Parameter.
        /// </summary>
        public bool NeedsContextForLanguageModelProvision
        {
            get
            {
                return false;
            }
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing branch does work and sets the flag, so later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called. 
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Each menu is cast to IDisposable, so every entry must implement it or the
                    // cast throws.
                    parameterSetProvider = null;
                    
                    // Cleanup Child Menus
                    foreach (ISoftMenuNew SoftMenu in SoftMenusLinkedList)
                    {
                        ((IDisposable)SoftMenu).Dispose();
                    }
                    disposed = true;
                }
            }
        }

        #endregion
    }
}
