/*
 * Builds one node of a package's component tree from a Component XML element, and then serves as
 * the editable model behind the package designer. The constructor reads the General values and
 * recursively constructs nested components, registering each one with the owning Package. It turns
 * the RequiredComponents, Dependencies, Items and PostInstallActions sections into typed objects
 * chosen by element name, and throws XmlSchemaException on names it does not handle. Required
 * components are stored as ids and resolved through the package only when first read, so every
 * referenced id must be findable in the package by then. Designer edits go through AddObject and
 * RemoveObject, which replace the backing arrays rather than mutating them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    #region Component

    /// <summary>
    /// Representation of a Component element in the package definition file.
    /// </summary>
    /// <remarks>
    /// This object should only be instantiated through the Package constructor.
    /// This object does not take a defensive copy of the XmlElement passed to the constructor
    /// so the XmlElement should never be altered by another party than this object.
    /// </remarks>
    [Serializable]
    internal class Component : AbstractAnnotation, IComponent5
    {
        /// <summary>
        /// Owning package. It supplies the string table, base directory, component registration and
        /// id lookup used while parsing and when resolving required components.
        /// </summary>
        private Package _package;
        private Int32 _nId;
        private ILocalizedString _lstName;
        private ILocalizedString _lstDescription;
        private Icon _icon;
        private Boolean _bSelectable;
        private Boolean _bSelectedByDefault;
        /// <summary>
        /// Null for a component created without a parent. Nested components receive their parent
        /// from the constructor call that parses them.
        /// </summary>
        private Component _parentComponent;
        private Component[] _childComponents;
        /// <summary>
        /// Source of truth for required components. The ids are parsed from XML or set through
        /// RequiredComponentIds, and turned into objects only on demand.
        /// </summary>
        private Int32[] _requiredComponentIds;
        /// <summary>
        /// Lazy cache filled by the RequiredComponents getter. Null means not yet resolved, and it
        /// is reset to null whenever the id list is replaced or a lookup fails.
        /// </summary>
        private IComponent[] _requiredComponents;
        private IDependency[] _dependencies;
        private IItem[] _items;
        private IProfileSelectionList _profileSelectionList;
        private IPostInstallAction[] _postInstallActions;

        internal Component(XmlElement element, Package package, Component parentComponent)
        {
            // A null element or package fails here, before any field is assigned. Of the sections,
            // only General and Items must be present; the others are optional.
            if (element == null)
                throw new ArgumentNullException("element");

            if (package == null)
                throw new ArgumentNullException("package");

            this._package = package;
            this._parentComponent = parentComponent;

            XmlHelper.CheckAllowedElementsNoAttributes(element, new String[] { "General", "ChildComponents", "RequiredComponents", "Dependencies", "Items", "ProfileSelectionList", "PostInstallActions" });
            XmlElement generalElement = XmlHelper.GetRequiredSingleElement(element, "General");
            XmlHelper.CheckAllowedElementsNoAttributes(generalElement, new String[] { "Id", "Name", "Description", "Icon", "Selectable", "SelectedByDefault", "Annotation" });
            _nId = XmlHelper.GetRequiredIntElement(generalElement, "Id");
            _lstName = XmlHelper.GetRequiredLocalizedStringElement(generalElement, "Name", package.StringTable);
            // When omitted, Description falls back to an empty string and Icon to null, with a
            // given icon read relative to the package base directory. Selectable and
            // SelectedByDefault both default to true.
            _lstDescription = XmlHelper.GetOptionalLocalizedStringElement(generalElement, "Description", String.Empty, package.StringTable);
            _icon = XmlHelper.GetOptionalIconElement(generalElement, "Icon", null, package.BaseDirectory);
            _bSelectable = XmlHelper.GetOptionalBoolElement(generalElement, "Selectable", true);
            _bSelectedByDefault = XmlHelper.GetOptionalBoolElement(generalElement, "SelectedByDefault", true);
            _stAnnotation = XmlHelper.GetOptionalStringElement(generalElement, "Annotation");

            XmlElement childComponentsElement = XmlHelper.GetOptionalSingleElement(element, "ChildComponents");
            List<Component> childComponents = new List<Component>();
            if (childComponentsElement != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(childComponentsElement, new String[] { "Component" });
                foreach (XmlNode childNode in childComponentsElement.ChildNodes)
                {
                    // Text, whitespace and comment nodes between elements are skipped, so only
                    // element nodes become components.
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        // Recursion: the child parses its own subtree and registers its
                        // descendants before this loop registers the child itself, so the package
                        // receives each component after all of its descendants. The child is
                        // handed this partly built parent, whose required ids, dependencies, items
                        // and actions are not assigned yet.
                        Component childComponent = new Component((XmlElement) childNode, package, this);
                        childComponents.Add(childComponent);
                        package.RegisterComponent(childComponent);
                    }
                }
            }
            this._childComponents = childComponents.ToArray();

            XmlElement requiredComponentsElement = XmlHelper.GetOptionalSingleElement(element, "RequiredComponents");
            List<Int32> requiredComponentIds = new List<Int32>();
            if (requiredComponentsElement != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(requiredComponentsElement, new String[] { "ComponentId" });
                foreach (XmlNode requiredComponentIdNode in requiredComponentsElement.ChildNodes)
                {
                    if (requiredComponentIdNode.NodeType == XmlNodeType.Element)
                    {
                        XmlElement requiredComponentIdElement = (XmlElement) requiredComponentIdNode;
                        // A ComponentId carries only its text, with no child elements and no
                        // attributes.
                        XmlHelper.CheckAllowedElements(requiredComponentIdElement, new String[0]);
                        XmlHelper.CheckAllowedAttributes(requiredComponentIdElement, new String[0]);
                        String stComponentId = requiredComponentIdElement.InnerText;
                        // Any parse failure is rethrown as XmlSchemaException naming the element,
                        // for example empty text, letters, or 3000000000, which lies outside the
                        // Int32 range. Int32.Parse accepts surrounding whitespace, so " 12 "
                        // parses as 12.
                        try
                        {
                            Int32 nId = Int32.Parse(stComponentId);
                            requiredComponentIds.Add(nId);
                        }
                        catch
                        {
                            throw new XmlSchemaException(String.Format(Properties.Resources.ElementIsNotAnInt, requiredComponentIdNode.Name));
                        }
                    }
                }
            }
            // The ids are not checked here: unknown or duplicate ids pass, and lookup is left to
            // the RequiredComponents getter at read time.
            this._requiredComponentIds = requiredComponentIds.ToArray();

            XmlElement dependenciesElement = XmlHelper.GetOptionalSingleElement(element, "Dependencies");
            List<IDependency> dependencies = new List<IDependency>();
            if (dependenciesElement != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(dependenciesElement, new String[] { "MinimumProfile", "MinimumPlugInVersion", "External" });
                foreach (XmlNode dependnecyNode in dependenciesElement.ChildNodes)
                {
                    if (dependnecyNode.NodeType == XmlNodeType.Element)
                    {
                        // Dispatches on element name and keeps document order in the resulting
                        // array. The package is passed to MinimumProfile and External dependencies
                        // but not to MinimumPlugInVersion.
                        switch (dependnecyNode.Name)
                        {
                            case "MinimumProfile":
                                dependencies.Add(new MinimumProfileDependency((XmlElement) dependnecyNode, package));
                                break;
                            case "MinimumPlugInVersion":
                                dependencies.Add(new MinimumPlugInVersionDependency((XmlElement)dependnecyNode));
                                break;
                            case "External":
                                dependencies.Add(new ExternalDependency((XmlElement)dependnecyNode, package));
                                break;
                            default:
                                // Reached for any element name other than the three cases above.
                                // The message names the offending element and the Dependencies
                                // element.
                                throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement, dependnecyNode.Name, dependenciesElement.Name));
                        }
                    }
                }
            }
            this._dependencies = dependencies.ToArray();

            // Items is the one required collection section. It is parsed in document order into
            // one item object per element.
            XmlElement itemsElement = XmlHelper.GetRequiredSingleElement(element, "Items");
            List<IItem> items = new List<IItem>();
            XmlHelper.CheckAllowedElementsNoAttributes(itemsElement, new String[] { "PlugIn", "Library", "DeviceDescription", "VendorDescription", "Profile", "InformationalProfile", "ProfileChange", "File", "AddMenuCommand", "AddToolbarCommand", "AssignShortcut", "AddView", "OnlineHelpFile", "OnlineHelpMerge", "MenuConfiguration", "ToolbarConfiguration", "KeyboardConfiguration", "VisualizationExtension", "Option", "LibraryProfile", "VisualizationStyle", "ExternalCall", "Folder", "PlugInResourceFile", "InterfaceResourceFile", "GACResourceFile", "OnlineHelpStructure", "UnassignShortcut" });
                
            foreach (XmlNode itemNode in itemsElement.ChildNodes)
            {
                if (itemNode.NodeType == XmlNodeType.Element)
                {
                    IItem docType;
                    // Each name maps to one item class. ProfileChange, AssignShortcut,
                    // UnassignShortcut and AddView are built without the package. Any other name
                    // raises XmlSchemaException naming the item and its parent element.
                    switch (itemNode.Name)
                    {
                        case "PlugIn":
                            docType = new PlugInItem((XmlElement) itemNode, package);
                            break;
                        case "Library":
                            docType = new LibraryItem((XmlElement) itemNode, package);
                            break;
                        case "DeviceDescription":
                            docType = new DeviceDescriptionItem((XmlElement) itemNode, package);
                            break;
                        case "VendorDescription":
                            docType = new VendorDescriptionItem((XmlElement)itemNode, package);
                            break;
                        case "Profile":
                            docType = new ProfileItem((XmlElement) itemNode, package);
                            break;
                        case "InformationalProfile":
                            docType = new InformationalProfileItem((XmlElement) itemNode, package);
                            break;
                        case "ProfileChange":
                            docType = new ProfileChangeItem((XmlElement) itemNode);
                            break;
                        case "File":
                            docType = new FileItem((XmlElement) itemNode, package);
                            break;
                        case "AddMenuCommand":
                            docType = new AddMenuCommandItem((XmlElement)itemNode, package);
                            break;
                        case "AddToolbarCommand":
                            docType = new AddToolbarCommandItem((XmlElement)itemNode, package);
                            break;
                        case "AssignShortcut":
                            docType = new AssignShortcutItem((XmlElement)itemNode);
                            break;
						case "UnassignShortcut":
							docType = new UnassignShortcutItem((XmlElement)itemNode);
							break;
                        case "AddView":
                            docType = new AddViewItem((XmlElement)itemNode);
                            break;
                        case "OnlineHelpFile":
                            docType = new OnlineHelpFileItem((XmlElement)itemNode, package);
                            break;
                        case "OnlineHelpMerge":
                            docType = new OnlineHelpMergeItem((XmlElement)itemNode, package);
                            break;
                        case "MenuConfiguration":
                            docType = new MenuConfigurationItem((XmlElement)itemNode, package);
                            break;
                        case "ToolbarConfiguration":
                            docType = new ToolbarConfigurationItem((XmlElement)itemNode, package);
                            break;
                        case "KeyboardConfiguration":
                            docType = new KeyboardConfigurationItem((XmlElement)itemNode, package);
                            break;
                        case "VisualizationExtension":
                            docType = new VisualizationExtensionItem((XmlElement)itemNode, package);
                            break;
                        case "Option":
                            docType = new OptionItem((XmlElement)itemNode, package);
                            break;
                        case "LibraryProfile":
                            docType = new LibraryProfileItem((XmlElement)itemNode, package);
                            break;
                        case "VisualizationStyle":
                            docType = new VisualizationStyleItem((XmlElement)itemNode, package);
                            break;
                        case "ExternalCall":
                            docType = new ExternalCallItem((XmlElement)itemNode, package);
                            break;
                        case "Folder":
                            docType = new FolderItem((XmlElement)itemNode, package);
                            break;
                        case "PlugInResourceFile":
                            docType = new PlugInResourceFileItem((XmlElement)itemNode, package);
                            break;
                        case "InterfaceResourceFile":
                            docType = new InterfaceResourceFileItem((XmlElement)itemNode, package);
                            break;
                        case "GACResourceFile":
                            docType = new GACResourceFileItem((XmlElement)itemNode, package);
                            break;
                        case "OnlineHelpStructure":
                            docType = new OnlineHelpStructureItem((XmlElement)itemNode, package);
                            break;
                        default:
                            throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement, itemNode.Name, itemsElement.Name));
                    }
                    items.Add(docType);
                }
            }
            this._items = items.ToArray();

            // Left null when the section is absent. The default constructor, by contrast, creates
            // an empty list.
            XmlElement profileSelectionListElement = XmlHelper.GetOptionalSingleElement(element, "ProfileSelectionList");
            if (profileSelectionListElement != null)
            {
                this._profileSelectionList = new ProfileSelectionList(profileSelectionListElement);
            }

            // OpenProject is the only action handled. It receives this component, which at this
            // point has every other field assigned.
            XmlElement postInstallActionsElement = XmlHelper.GetOptionalSingleElement(element, "PostInstallActions");
            List<IPostInstallAction> postInstallActions = new List<IPostInstallAction>();
            if (postInstallActionsElement != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(postInstallActionsElement, new String[] { "OpenProject" });
                foreach (XmlNode postInstallActionNode in postInstallActionsElement.ChildNodes)
                {
                    if (postInstallActionNode.NodeType == XmlNodeType.Element)
                    {
                        String nodeName = postInstallActionNode.Name;
                        IPostInstallAction postInstallAction;
                        switch (nodeName)
                        {
                            case "OpenProject":
                                postInstallAction = new OpenProjectPostInstallAction((XmlElement)postInstallActionNode, this);
                                break;
                            default:
                                throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement, postInstallActionNode.Name, postInstallActionsElement.Name));
                        }
                        postInstallActions.Add(postInstallAction);
                    }
                }
            }
            this._postInstallActions = postInstallActions.ToArray();
        }

        /// <summary>
        /// Constructs a new, default Component.
        /// </summary>
        internal Component(Package package)
        {
            // Everything else stays unset: Id is 0, Name, Description and Icon are null, and the
            // child, dependency, item and action arrays are null. The Add and Delete helpers
            // handle those null arrays. The empty id array lets RequiredComponents return an empty
            // array instead of failing on a null length.
            this._package = package;
            this._profileSelectionList = new ProfileSelectionList();
            this._bSelectable = true;
            this._bSelectedByDefault = true;
            this._requiredComponentIds = new Int32[0];
        }

        #region IComponent Members

        #region values
        /// <summary>
        /// The setter does not check uniqueness within the package, and it does not update ids held
        /// in other components' RequiredComponentIds.
        /// </summary>
        [Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(IntConverter))]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeId")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeId")]
        public Int32 Id
        {
            get { return _nId; }
            set { _nId = value; }
        }

        [Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(LocalizedStringConverter))]
        [Mandatory(MandatoryCheckType.String)]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeName")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeName")]
        public ILocalizedString Name
        {
            get { return _lstName; }
            set { this._lstName = value; }
        }

        [Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeDescription")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeDescription")]
        public ILocalizedString Description
        {
            get { return _lstDescription; }
            set { _lstDescription = value; }
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeIcon")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeIcon")]
        public Icon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeSelectable")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeSelectable")]
        public Boolean Selectable
        {
            get { return _bSelectable; }
            set { _bSelectable = value; }
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeSelectedByDefault")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeSelectedByDefault")]
        public Boolean SelectedByDefault
        {
            get { return _bSelectedByDefault; }
            set { _bSelectedByDefault = value; }
        }

        [Browsable(false)]
        public IComponent ParentComponent
        {
            get { return _parentComponent; }
            // The value must be a Component or null; any other IComponent implementation throws
            // InvalidCastException.
            set { this._parentComponent = (Component) value; }
        }

        [Browsable(false)]
        public IComponent[] ChildComponents
        {
            get { return _childComponents; }
            // Through array covariance, the cast needs the array object itself to be a
            // Component[]. A plain IComponent[] instance throws InvalidCastException even if every
            // element is a Component. The new children's parent links are not changed.
            set { _childComponents = (Component[])value; }
        }

        [Browsable(false)]
        public IComponent[] RequiredComponents
        {
            get
            {
                // Resolution happens on the first read and is then cached. Example: with ids {3,
                // 7}, where the package finds 3 but not 7, index 0 resolves and index 1 fails. The
                // partial cache is cleared and the exception names 7, so the next read starts
                // over.
                if (_requiredComponents == null)
                {
                    _requiredComponents = new IComponent[_requiredComponentIds.Length];
                    for (Int32 i = 0; i < _requiredComponentIds.Length; i++)
                    {
                        _requiredComponents[i] = _package.FindComponent(_requiredComponentIds[i]);
                        if (_requiredComponents[i] == null)
                        {
                            _requiredComponents = null;
                            throw new XmlSchemaException(String.Format(Properties.Resources.UnresolvedComponentReference, _requiredComponentIds[i]));
                        }
                    }
                }
                // Returns the cached array itself, so every caller shares the same instance until
                // the ids change.
                return _requiredComponents;
            }
            // This sets the resolved array directly. It is not checked against
            // RequiredComponentIds, and changing the ids later clears this cache.
            set
            {
                _requiredComponents = value;
            }
        }

        [Browsable(false)]
        public IDependency[] Dependencies
        {
            get { return _dependencies; }
            set { _dependencies = value; }
        }

        [Browsable(false), Mandatory(MandatoryCheckType.Enumeration)]
        public IItem[] Items
        {
            get { return _items; }
            set { _items = value; }
        }

        [Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(ProfileSelectionListConverter))]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeProfileSelectionList")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeProfileSelectionList")]
        public IProfileSelectionList ProfileSelectionList
        {
            get { return _profileSelectionList; }
            set { _profileSelectionList = value; }
        }

        [Browsable(false)]
        public IPostInstallAction[] PostInstallActions
        {
            get { return _postInstallActions; }
            set { _postInstallActions = value; }
        }

        [Browsable(false)]
        public IPackage3 Package
        {
            // Read-only: a component stays bound to the package passed to its constructor.
            get { return _package; }
        }

        /// <summary>
        /// The designer edits this list through a custom editor and converter. It is separate from
        /// the resolved RequiredComponents cache, which is cleared when the ids change.
        /// </summary>
        [Browsable(true), Editor(typeof(RequiredComponentIdEditor), typeof(UITypeEditor)), System.ComponentModel.TypeConverter(typeof(RequiredComponentIdConverter)), SerializationInformation(SerializationType.Explicit)]
        [LocalizedDisplayName("PropertyGridComponentDisplayNameAttributeequiredComponentIds")]
        [LocalizedDescription("PropertyGridComponentDescriptionAttributeRequiredComponentIds")]
        public Int32[] RequiredComponentIds
        {
            get { return _requiredComponentIds; }
            set
            {
                _requiredComponentIds = value;
                _requiredComponents = null;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// All the Add and Delete helpers follow one pattern: copy the current array into a list,
        /// change the list, and store it as a new array. Arrays handed out earlier by the getters
        /// are therefore left unchanged. When adding, a null array counts as empty, and duplicates
        /// are allowed.
        /// </summary>
        private void AddComponent(Component component)
        {
            List<Component> components;
            if (_childComponents != null)
                components = _childComponents.ToList();
            else
                components = new List<Component>();
            components.Add(component);
            _childComponents = components.ToArray();
        }

        private void AddDependency(IDependency dependency)
        {
            List<IDependency> dependencies;
            if (_dependencies != null)
                dependencies = _dependencies.ToList();
            else
                dependencies = new List<IDependency>();
            dependencies.Add(dependency);
            _dependencies = dependencies.ToArray();
        }

        private void AddItem(IItem item)
        {
            List<IItem> items;
            if (_items != null)
                items = _items.ToList();
            else
                items = new List<IItem>();
            items.Add(item);
            _items = items.ToArray();
        }

        /// <summary>
        /// List.Remove drops only the first element that compares equal. An absent item leaves the
        /// contents unchanged, though the array is still replaced. A null array is left null.
        /// </summary>
        private void DeleteItem(IItem item)
        {
            if (_items != null)
            {
                List<IItem> items = _items.ToList();
                items.Remove(item);
                _items = items.ToArray();
            }
        }

        private void AddPostInstallAction(IPostInstallAction action)
        {
            List<IPostInstallAction> actions;
            if (_postInstallActions != null)
                actions = _postInstallActions.ToList();
            else
                actions = new List<IPostInstallAction>();
            actions.Add(action);
            _postInstallActions = actions.ToArray();
        }

        private void DeletePostInstallAction(IPostInstallAction action)
        {
            if (_postInstallActions != null)
            {
                List<IPostInstallAction> actions = _postInstallActions.ToList();
                actions.Remove(action);
                _postInstallActions = actions.ToArray();
            }
        }

        /// <summary>
        /// The removed child keeps its ParentComponent link.
        /// </summary>
        private void DeleteComponent(Component component)
        {
            if (_childComponents != null)
            {
                List<Component> components = _childComponents.ToList();
                components.Remove(component);
                _childComponents = components.ToArray();
            }
        }

        private void DeleteDependency(IDependency dependency)
        {
            if (_dependencies != null)
            {
                List<IDependency> dependencies = _dependencies.ToList();
                dependencies.Remove(dependency);
                _dependencies = dependencies.ToArray();
            }
        }

        /// <summary>
        /// Accepts the four child kinds by interface. Any other object, including null, is refused.
        /// </summary>
        public Boolean AcceptsChild(Object child)
        {
            if (child is IItem || child is IComponent || child is IDependency || child is IPostInstallAction)
                return true;
            else
                return false;
        }

        /// <summary>Adds a IItem, IComponent, IDependency or IPostInstallAction to this Component.</summary>
        /// <param name="obj">A IItem, IComponent, IDependency or IPostInstallAction to add to this Component.</param>
        public void AddObject(Object obj)
        {
            // The checks run in this order, so an object that implements several of the interfaces
            // lands in the first matching collection. The component branch tests the concrete
            // Component type, and an object matching no branch is ignored without error. The added
            // child's ParentComponent is not set here.
            if (obj is IItem) AddItem((IItem)obj);
            else if (obj is Component) AddComponent((Component)obj);
            else if (obj is IDependency) AddDependency((IDependency)obj);
            else if (obj is IPostInstallAction) AddPostInstallAction((IPostInstallAction)obj);
        }


        public void RemoveObject(Object obj)
        {
            // Here IDependency is tested before IComponent, the reverse of AddObject. The
            // component branch casts to Component, so a removed component must be of that concrete
            // type.
            if (obj is IItem) DeleteItem((IItem)obj);
            else if (obj is IDependency) DeleteDependency((IDependency)obj);
            else if (obj is IComponent) DeleteComponent((Component)obj);
            else if (obj is IPostInstallAction) DeletePostInstallAction((IPostInstallAction)obj);
        }

		public String GetOnlineHelpKeyword()
		{
			// No keyword is supplied; the help target this class gives is the page path returned
			// by GetOnlineHelpUrl.
			return null;
		}
		
		public String GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Component.htm";
		}
		
		#endregion

		#endregion

        #region Componentname

        /// <summary>
        /// Searches only this component's own Items, not its child components. It returns the first
        /// FileItem whose Id equals the argument, or null when nothing matches or Items is null.
        /// </summary>
        internal FileItem FindFileItem(int nFileItemId)
        {
            return FindFileItem(this, nFileItemId);
        }

        private static FileItem FindFileItem(IComponent component, int nFileItemId)
        {
            if (component != null && component.Items != null)
            {
                foreach (IItem elem in component.Items)
                {
                    if (elem is FileItem)
                    {
                        if (((FileItem)elem).Id == nFileItemId) return ((FileItem)elem);
                    }
                }
            }
            return null;
        }

        internal List<int> GetFileItemIdsList()
        {
            return Component.GetFileItemIdsList(this);
        }

        /// <summary>
        /// Collects the ids of the direct FileItems in item order, skipping null ids and keeping
        /// duplicates. Example: FileItems with ids 4, null and 9 give [4, 9], and a component
        /// without items gives an empty list.
        /// </summary>
        private static List<int> GetFileItemIdsList(IComponent component)
        {
            List<int> fileItemIds = new List<int>();
            if (component.Items != null)
            {
                foreach (var item in component.Items)
                {
                    if (item is FileItem)
                    {
                        if (((FileItem)item).Id != null)
                        {
                            fileItemIds.Add((int)((FileItem)item).Id);
                        }
                    }
                }
            }

            return fileItemIds;
        }
        #endregion
    }
    #endregion
}
