/*
 * Loads an installer package definition from an XML element and a base directory, and holds its
 * general metadata, target directory definitions and component tree for editing in a property
 * grid. The constructor first checks the drive type of the base directory and reads optional
 * origin data from origin.xml. It then checks the required installer version against the executing
 * assembly and parses strings before the localized fields that look them up, followed by target
 * directories and components. Top-level components live in an array, while each registered
 * component is also indexed by Id in a dictionary, so lookups and deletions depend on both staying
 * in step. The container methods add and remove components or target directory definitions by
 * replacing the arrays with new copies.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Serializable package model that answers several package interface versions, acts as a
    /// container for components and target directory definitions, and supplies a fixed online help
    /// topic.
    /// </summary>
    [Serializable]
    internal class Package : AbstractAnnotation, IPackage6, IPackage5, IPackage4, IPackage3, IPackage2, IPackage, IPackageDesignEntity, IContainerObject, IHasAssociatedOnlineHelpTopic

    {   
        /// <summary>
        /// Base directory the package was loaded from; the icon and the 64-bit marker file are
        /// resolved against it.
        /// </summary>
        private string _stBaseDir;
        private PackageEngine _packageEngine;
        /// <summary>
        /// Shared string table; it must be filled before any localized string element is read,
        /// because those lookups pass it in.
        /// </summary>
        private StringTable _stringTable = new StringTable();
        private FileTable _fileTable = new FileTable();
        private Guid _id;
        private System.Version _version;
        private ILocalizedString _lstName;
        private ILocalizedString _lstVendor;
        private ILocalizedString _lstCopyright;
        private ILocalizedString _lstDescription;
        private Icon _icon;
        private ILocalizedPath _html;
        private ILocalizedPath _licenseAgreement;
        private System.Version _requiredInstallerVersion;
        private TargetDirectoryDefinition[] _targetDirectoryDefinitions;
        /// <summary>
        /// Only the top-level components, in document order; nested ones are reached through each
        /// component's children.
        /// </summary>
        private IComponent[] _components;
        /// <summary>
        /// Registry of registered components keyed by Id, used by FindComponent and
        /// GetComponentsRecursively; RegisterComponent refuses a second entry with the same Id.
        /// </summary>
        private Dictionary<int, Component> _allComponents = new Dictionary<int, Component>();
        private ILocalizedPath _readMe;
        private StoreInfo _storeInfo;
        private string _originURL;
        private string _stBuild;
        private bool _bIs64BitCompatible;
        /// <summary>
        /// Defaults to true, so a package built with the parameterless constructor reports that
        /// file references are checked.
        /// </summary>
        private bool _checkFileReferences = true;

        /// <summary>
        /// Hidden from the property grid and set only by the loading constructor.
        /// </summary>
        [Browsable(false)]
        public bool CheckFileReferences
        {
            get { return _checkFileReferences; }
        }

        /// <summary>
        /// Validates arguments before anything else, so no partial state is built from a null
        /// element, directory or engine.
        /// </summary>
        internal Package(XmlElement element, string stBaseDir, PackageEngine packageEngine, bool checkFileReferences)
        {
            if(element == null)
                throw new ArgumentNullException("element");

            if(stBaseDir == null)
                throw new ArgumentNullException("stBaseDir");

            if(packageEngine == null)
                throw new ArgumentNullException("packageEngine");

            _checkFileReferences = checkFileReferences;
            
            // Win32 GetDriveType classifies the root of the base directory; unknown, missing-root,
            // RAM disk and network drives are rejected, while removable, fixed, CD-ROM and any
            // other value pass through the switch.
            uint drivetype = GetDriveType(Path.GetPathRoot(stBaseDir));
            switch(drivetype)
            {
                case DRIVE_UNKNOWN:
                case DRIVE_NO_ROOT_DIR:
                case DRIVE_RAMDISK:
                case DRIVE_REMOTE:
                    throw new InvalidOperationException(Properties.Resources.LocalDriveRequired);
            }
            _stBaseDir = stBaseDir;
            _packageEngine = packageEngine;
            // Origin data is read from the directory before the XML is parsed; a missing or
            // unreadable origin.xml is not an error.
            ReadOrigin(stBaseDir);

            // General is fetched before the allowed-element check on the root, so the installer
            // version gate runs first and a too-new package fails with a version message rather
            // than a schema one.
            XmlElement xelGeneral = XmlHelper.GetRequiredSingleElement(element, "General");
            _requiredInstallerVersion = XmlHelper.GetOptionalVersionElement(xelGeneral, "RequiredInstallerVersion", new System.Version(0, 0, 0, 0));
            System.Version stInstallerVersion = Assembly.GetExecutingAssembly().GetName().Version;
            if(stInstallerVersion < _requiredInstallerVersion)
                throw new InvalidOperationException(string.Format(Properties.Resources.RequiredInstallerVersion, _requiredInstallerVersion, stInstallerVersion));

            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] {"Strings", "General", "TargetDirectoryDefinitions", "Components"});

            // Strings are optional, but when present they are parsed here, ahead of the General
            // fields that resolve localized text through _stringTable.
            XmlElement xelStrings = XmlHelper.GetOptionalSingleElement(element, "Strings");
            if(xelStrings != null)
                _stringTable.Parse(xelStrings);

            XmlHelper.CheckAllowedElementsNoAttributes(xelGeneral, new string[] {"Id", "Version", "Name", "Vendor", "Copyright", "Description", "Icon", "HTML", "RequiredInstallerVersion",  "LicenseAgreement", "ReadMe", "Annotation", "Build"});

            _id = XmlHelper.GetRequiredGuidElement(xelGeneral, "Id");
            _version = XmlHelper.GetRequiredVersionElement(xelGeneral, "Version");
            _lstName = XmlHelper.GetRequiredLocalizedStringElement(xelGeneral, "Name", _stringTable);
            _lstVendor = XmlHelper.GetOptionalLocalizedStringElement(xelGeneral, "Vendor", string.Empty, _stringTable);
            _lstCopyright = XmlHelper.GetOptionalLocalizedStringElement(xelGeneral, "Copyright", string.Empty, _stringTable);
            _lstDescription = XmlHelper.GetOptionalLocalizedStringElement(xelGeneral, "Description", string.Empty, _stringTable);
            _icon = XmlHelper.GetOptionalIconElement(xelGeneral, "Icon", null, stBaseDir);
            // The localized path readers receive this package, so the base directory and the
            // string table are already set by this point.
            _html = XmlHelper.GetOptionalLocalizedPathElement(xelGeneral, "HTML", null, this);
            _licenseAgreement = XmlHelper.GetOptionalLocalizedPathElement(xelGeneral, "LicenseAgreement", null, this);
            _readMe = XmlHelper.GetOptionalLocalizedPathElement(xelGeneral, "ReadMe", null, this);
            _stAnnotation = XmlHelper.GetOptionalStringElement(xelGeneral, "Annotation");
            _stBuild = XmlHelper.GetOptionalStringElement(xelGeneral, "Build");
            // 64-bit compatibility is not an XML setting; it is true exactly when a file named
            // 64BitCompatible exists in the base directory.
            _bIs64BitCompatible = AuthFile.Exists(Path.Combine(stBaseDir, "64BitCompatible"));
            

            XmlElement xelTargetDirectoryDefinitions = XmlHelper.GetOptionalSingleElement(element, "TargetDirectoryDefinitions");
            List<TargetDirectoryDefinition> listTargetDirectoryDefinition = new List<TargetDirectoryDefinition>();
            if(xelTargetDirectoryDefinitions != null)
            {
                XmlHelper.CheckAllowedElementsNoAttributes(xelTargetDirectoryDefinitions, new string[]{"TargetDirectoryDefinition"});
                // Only element children are parsed, so comment and whitespace nodes inside the
                // section are skipped.
                foreach (XmlNode xndTargetDirectoryDefinition in xelTargetDirectoryDefinitions.ChildNodes)
                {
                    if (xndTargetDirectoryDefinition.NodeType == XmlNodeType.Element)
                    {
                        TargetDirectoryDefinition targetDirectoryDefinition = new TargetDirectoryDefinition((XmlElement)xndTargetDirectoryDefinition, this);
                        // Each new definition is compared with those already accepted, so the
                        // first repeated Id raises a schema exception naming it; the scan is
                        // linear for each entry.
                        foreach(TargetDirectoryDefinition target in listTargetDirectoryDefinition)
                        {
                            if (targetDirectoryDefinition.Id == target.Id)
                                throw new XmlSchemaException(string.Format(Properties.Resources.DuplicateTargetDirectoryDefinition, targetDirectoryDefinition.Id));
                        }
                        listTargetDirectoryDefinition.Add(targetDirectoryDefinition);
                    }
                }
            }
            _targetDirectoryDefinitions = listTargetDirectoryDefinition.ToArray();

            // Unlike target directory definitions, the Components section is required, though it
            // may contain no Component elements.
            XmlElement xelComponents = XmlHelper.GetRequiredSingleElement(element, "Components");
            XmlHelper.CheckAllowedElementsNoAttributes(xelComponents, new string[]{"Component"});
            List<Component> listComponents = new List<Component>();
            foreach (XmlNode xndComponent in xelComponents.ChildNodes)
            {
                if (xndComponent.NodeType == XmlNodeType.Element)
                {
                    // Top-level components get no parent; each is registered right after
                    // construction, so a duplicate Id stops loading with a schema exception.
                    Component component = new Component((XmlElement)xndComponent, this, null);
                    listComponents.Add(component);
                    RegisterComponent(component);
                }
            }
            _components = listComponents.ToArray();
        }

        /// <summary>
        /// Builds an empty package with no components or target directories; the base directory,
        /// engine, identity and metadata stay unset, and the required installer version is set to a
        /// fixed value.
        /// </summary>
        internal Package()
        {
            _components = new IComponent[]{};
            _targetDirectoryDefinitions = new TargetDirectoryDefinition[]{};
            _requiredInstallerVersion = new System.Version("3.4.1.0");
        }

        /// <summary>
        /// Each lookup is guarded separately, so a failure reading the URL does not prevent reading
        /// the store info.
        /// </summary>
        private void ReadOrigin(string stBaseDir)
        {
            XDocument originXDoc;
            try
            {
                // Any failure loading the file, including its absence, leaves the URL empty and no
                // store info.
                originXDoc = XDocument.Load(Path.Combine(stBaseDir, "origin.xml"));
            }
            catch (Exception)   // normal if origin.xml is not available
            {
                _originURL = string.Empty;
                _storeInfo = null;
                return;
            }
            try
            {
                // Only the first URL element found anywhere in the document is used; if none
                // exists the loop does not run and _originURL keeps its previous value, which is
                // null on a fresh object.
                IEnumerable<XElement> originElements = from origin in originXDoc.Descendants("URL") select origin;
                foreach (XElement origin in originElements)
                {
                    _originURL = origin.Value;
                    break;
                }
            }
            catch (Exception)
            {
                _originURL = string.Empty;
            }

            try
            {
                // Only the first SKUNumber element is turned into store info; without one,
                // _storeInfo stays null.
                IEnumerable<XElement> storeInfoElement = from origin in originXDoc.Descendants("SKUNumber") select origin;
                foreach (XElement skuElement in storeInfoElement)
                {
                    _storeInfo = new StoreInfo(skuElement.Value);
                    break;
                }
            }
            catch (Exception)
            {
                _originURL = string.Empty;
            }
        }


        [Browsable(true)]
        [TypeConverter(typeof(GuidConverter))]
        [Mandatory(MandatoryCheckType.Guid)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeId")]
        [LocalizedDescription("PropertyGridPackageDescriptionId")]
        public Guid Id
        {
            get => _id;
            set => _id = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(VersionConverter))]
        [Mandatory(MandatoryCheckType.Version)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeVersion")]
        [LocalizedDescription("PropertyGridPackageDescriptionVersion")]
        public System.Version Version
        {
            get => _version;
            set => _version = value;
        }


        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeName")]
        [TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDescription("PropertyGridPackageDescriptionAttributeName")]
        [Mandatory(MandatoryCheckType.String)]
        public ILocalizedString Name
        {
            get => _lstName;
            set => _lstName = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeVendor")]
        [LocalizedDescription("PropertyGridPackageDescriptionVendor")]
        public ILocalizedString Vendor
        {
            get => _lstVendor;
            set => _lstVendor = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeCopyright")]
        [LocalizedDescription("PropertyGridPackageDescriptionCopyright")]
        public ILocalizedString Copyright
        {
            get => _lstCopyright;
            set => _lstCopyright = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(LocalizedStringConverter))]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeDescription")]
        [LocalizedDescription("PropertyGridPackageDescriptionDescription")]
        public ILocalizedString Description
        {
            get => _lstDescription;
            set => _lstDescription = value;
        }


        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeIcon")]
        [LocalizedDescription("PropertyGridPackageDescriptionIcon")]
        public Icon Icon
        {
            get => _icon;
            set => _icon = value;
        }


        [Browsable(true)]
        [SerializeAs("HTML")]
        [TypeConverter(typeof(LocalizedPathConverter))]
        [Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeHtml")]
        [LocalizedDescription("PropertyGridPackageDescriptionHTML")]
        public ILocalizedPath Html
        {
            get => _html;
            set => _html = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(LocalizedPathConverter))]
        [Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeLicenseAgreement")]
        [LocalizedDescription("PropertyGridPackageDescriptionLicenseAgreement")]
        public ILocalizedPath LicenseAgreement
        {
            get => _licenseAgreement;
            set => _licenseAgreement = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(RequiredInstallerConverterVersion))]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeRequiredInstallerVersion")]
        [LocalizedDescription("PropertyGridPackageDescriptionRequiredInstallerVersion")]
        public System.Version RequiredInstallerVersion
        {
            get => _requiredInstallerVersion;
            set => _requiredInstallerVersion = value;
        }


        [Browsable(true)]
        [TypeConverter(typeof(LocalizedPathConverter))]
        [Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeReadMe")]
        [LocalizedDescription("PropertyGridPackageDescriptionReadMe")]
        public ILocalizedPath ReadMe
        {
            get => _readMe;
            set => _readMe = value;
        }


        /// <summary>
        /// Returns the field array itself, not a copy, so changes to its slots are seen by the
        /// package; adding or removing definitions replaces the array instead.
        /// </summary>
        public ITargetDirectoryDefinition[] GetTargetDirectoryDefinitions()
        {
            return _targetDirectoryDefinitions;
        }

        /// <summary>
        /// Linear search by Id over the current definitions; returns null when no definition has
        /// that Id.
        /// </summary>
        public ITargetDirectoryDefinition FindTargetDirectoryDefinition(int nId)
        {
            foreach(ITargetDirectoryDefinition item in _targetDirectoryDefinitions)
            {
                if(    item.Id == nId)
                    return item;
            }
            return null;
        }


        [Browsable(false)]
        [Mandatory(MandatoryCheckType.Enumeration)]
        public IComponent[] Components
        {
            get => _components;
            // The setter casts the whole array to Component[], so an array whose runtime type is
            // not Component[] throws InvalidCastException; it does not update the Id registry.
            set => _components = (Component[])value;
        }


        /// <summary>
        /// Returns a new array of every component in the Id registry, not just the top-level ones;
        /// the order follows dictionary enumeration, not document order.
        /// </summary>
        public IComponent[] GetComponentsRecursively()
        {
            return new List<Component>(_allComponents.Values).ToArray();
        }

        public IComponent FindComponent(int nId)
        {
            // TryGetValue leaves component null when the Id is not registered, so callers get null
            // for unknown Ids.
            _allComponents.TryGetValue(nId, out Component component);
            return component;
        }

        /// <summary>
        /// Reads RequiredComponents on every registered component only for the getter's effect and
        /// discards the value; any exception the getter raises propagates to the caller.
        /// </summary>
        public void AssertValidComponentReferences()
        {
            foreach(IComponent component in GetComponentsRecursively())
            {
                _ = component.RequiredComponents;
            }
        }

        /// <summary>
        /// The only path into the Id registry; components added through AddObject go into the
        /// top-level array but are not registered here.
        /// </summary>
        internal void RegisterComponent(Component component)
        {
            if(component == null)
                throw new ArgumentNullException("component");

            if(_allComponents.ContainsKey(component.Id))
                throw new XmlSchemaException(string.Format(Properties.Resources.DuplicateComponent, component.Id));

            _allComponents[component.Id] = component;
        }

        /// <summary>
        /// Copies the array into a list, appends, and writes back a new array, so arrays handed out
        /// earlier keep their old contents; a null array is treated as empty.
        /// </summary>
        private void AddComponent(IComponent component)
        {
            List<IComponent> components;
            if(_components != null)
                components = new List<IComponent>(_components);
            else
                components = new List<IComponent>();
            components.Add(component);

            _components = components.ToArray();
        }

        /// <summary>
        /// Removes the first equal entry from the top-level array, doing nothing if it is absent,
        /// then drops whatever is registered under the component's Id; child components are not
        /// removed from the registry.
        /// </summary>
        private void DeleteComponent(IComponent component)
        {
            if(_components != null)
            {
                List<IComponent> components = new List<IComponent>(_components);
                components.Remove(component);
                _components = components.ToArray();
            }
            if(_allComponents != null)
            {
                int id = component.Id;
                _allComponents.Remove(id);
            }
        }

        /// <summary>
        /// Uses the same copy, remove and replace pattern as DeleteComponent; a definition not in
        /// the array leaves it unchanged.
        /// </summary>
        private void DeleteTargetDirectoryDefinition(TargetDirectoryDefinition targetDirectoryDefinition)
        {
            if(_targetDirectoryDefinitions != null)
            {
                List<TargetDirectoryDefinition> components = new List<TargetDirectoryDefinition>(_targetDirectoryDefinitions);
                components.Remove(targetDirectoryDefinition);
                _targetDirectoryDefinitions = components.ToArray();
            }
        }

        private void AddTargetDirectoryDefinition(TargetDirectoryDefinition targetDirectoryDefinition)
        {
            List<TargetDirectoryDefinition> components;
            if(_targetDirectoryDefinitions != null)
                components = new List<TargetDirectoryDefinition>(_targetDirectoryDefinitions);
            else
                components = new List<TargetDirectoryDefinition>();
            components.Add(targetDirectoryDefinition);

            _targetDirectoryDefinitions = components.ToArray();
        }


        internal StringTable StringTable
        {
            get => _stringTable;
            set => _stringTable = value;
        }

        internal FileTable FileTable
        {
            get => _fileTable;
            set => _fileTable = value;
        }


        [Browsable(false)]
        public string BaseDirectory
        {
            get => _stBaseDir;
            set => _stBaseDir = value;
        }


        [Browsable(false)]
        public string OriginURL
        {
            get => _originURL;
        }


        [Browsable(false)]
        [TypeConverter(typeof(StoreInfoConverter))]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeStoreInfo")]
        [LocalizedDescription("PropertyGridPackageDescriptionStoreInfo")]
        public IStoreInfo StoreInfo
        {
            get => _storeInfo;
            set => _storeInfo = (StoreInfo)value;
        }


        /// <summary>
        /// Collects Ids depth first, with each parent before its children; component 1 with
        /// children 2 and 3, followed by component 4, gives [1, 2, 3, 4].
        /// </summary>
        internal List<int> GetComponentIdList()
        {
            List<int> protocolList = new List<int>();
            GetComponentIdListRecursively(_components, protocolList);
            return protocolList;
        }

        private void GetComponentIdListRecursively(IComponent[] component, List<int> protocolList)
        {
            // The foreach casts each element to Component, so an array holding another IComponent
            // implementation throws InvalidCastException here.
            foreach (Component item in component)
            {
                protocolList.Add(item.Id);
                if (item.ChildComponents != null && item.ChildComponents.Count() > 0)
                    GetComponentIdListRecursively(item.ChildComponents, protocolList);
            }
        }

        /// <summary>
        /// Ids come out in array order; a null array yields an empty list rather than an exception.
        /// </summary>
        internal List<int> GetTargetDirectoryDefinitionIds()
        {
            List<int> protocolList = new List<int>();
            if (_targetDirectoryDefinitions != null)
            {
                for (int i = 0; i < _targetDirectoryDefinitions.Count(); i++)
                    protocolList.Add(_targetDirectoryDefinitions[i].Id);
            }
            return protocolList;
        }


        /// <summary>
        /// Reports whether AddObject and RemoveObject will act on the object; anything else is
        /// refused.
        /// </summary>
        public bool AcceptsChild(object child)
        {
            if(child is IComponent
            || child is ITargetDirectoryDefinition)
                return true;
            else
                return false;
        }

        public void AddObject(object obj)
        {
            // The IComponent test comes first, so an object implementing both interfaces is
            // treated as a component. The definition branch casts to TargetDirectoryDefinition and
            // throws if the object is another implementation. Objects of neither kind are ignored.
            if(obj is IComponent)
                AddComponent((IComponent)obj);
            else if(obj is ITargetDirectoryDefinition)
                AddTargetDirectoryDefinition((TargetDirectoryDefinition)obj);
        }

        /// <summary>
        /// Mirrors the dispatch order of AddObject; unsupported objects are ignored.
        /// </summary>
        public void RemoveObject(object obj)
        {
            if(obj is IComponent)
                DeleteComponent((IComponent)obj);
            else if(obj is ITargetDirectoryDefinition)
                DeleteTargetDirectoryDefinition((TargetDirectoryDefinition)obj);
        }

        /// <summary>
        /// No keyword is supplied; help is found through the fixed URL below.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_Overview.htm";
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeBuild")]
        [LocalizedDescription("PropertyGridPackageDescriptionBuild")]
        public string Build
        {
            get => _stBuild;
            set => _stBuild = value;
        }

        /// <summary>
        /// Return values of the Win32 GetDriveType function; the constructor acts only on unknown,
        /// no-root, remote and RAM disk.
        /// </summary>
        private const uint DRIVE_UNKNOWN = 0;
        private const uint DRIVE_NO_ROOT_DIR = 1;
        private const uint DRIVE_REMOVABLE = 2;
        private const uint DRIVE_FIXED = 3;
        private const uint DRIVE_REMOTE = 4;
        private const uint DRIVE_CDROM = 5;
        private const uint DRIVE_RAMDISK = 6;
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern uint GetDriveType(string rootPathName);


        /// <summary>
        /// Editing this flag changes only the value held in memory; the loading constructor derives
        /// it from the marker file.
        /// </summary>
        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridPackageDisplayNameAttributeIs64BitCompatible")]
        [LocalizedDescription("PropertyGridPackageDescriptionIs64BitCompatible")]
        public bool Is64BitCompatible
        {
            get => _bIs64BitCompatible;
            set => _bIs64BitCompatible = value;
        }
    }
}
