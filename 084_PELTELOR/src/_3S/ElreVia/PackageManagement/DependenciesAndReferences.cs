/*
 * Builds the in-memory model of package dependencies and file-based items from package XML
 * elements, and exposes it to property-grid editing through attributes and a custom type
 * descriptor. Each XML constructor rejects a null element, checks the element's allowed children,
 * then reads required and optional values; the parameterless constructors leave fields unset for
 * the designer to fill in. File references are held as PackagePath objects, which resolve an
 * archive-relative path against the package base directory and can check that it exists. Path
 * setters raise PathChanged with the old and new values. PlugInItem adds an optional 64-bit copy
 * of the plug-in and the install, uninstall, checksum and simulation steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using PELTELOR.ElreVia.PackageManagement.Properties;
using System.Xml.Schema;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{

    /// <summary>
    /// Minimum-version requirement on another plug-in, identified by Guid; its annotation text is
    /// kept in the inherited _stAnnotation field.
    /// </summary>
    [Serializable]
    class MinimumPlugInVersionDependency : AbstractAnnotation, IMinimumPlugInVersionDependency2
    {
        internal MinimumPlugInVersionDependency(XmlElement element)
        {
            // The element check runs before any value is read, so a malformed element fails before
            // the object is partly filled.
            if (element == null)
                throw new ArgumentNullException("element");
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "PlugIn", "Version", "Annotation" });
            _plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");
            _minimumVersion = XmlHelper.GetRequiredVersionElement(element, "Version");
            // Annotation is optional, so _stAnnotation can stay null while PlugIn and Version are
            // required.
            _stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
        }

        /// <summary>
        /// Leaves PlugInGuid and MinimumVersion at their defaults; the Mandatory attributes on
        /// those properties mark them as values still to be supplied.
        /// </summary>
        internal MinimumPlugInVersionDependency()
        {
        }

        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Guid)]
        [TypeConverter(typeof(GuidConverter))]
        [LocalizedDisplayName("PropertyGridMinimumPlugInVersionDependencyDisplayNameAttributePlugIn")]
        [LocalizedDescription("PropertyGridMinimumPlugInVersionDependencyDescriptionAttributePlugIn")]
        public Guid PlugInGuid
        {
            get { return _plugInGuid; }
            set { _plugInGuid = value; }
        }
        Guid _plugInGuid;

        [Browsable(true)]
        [TypeConverter(typeof(VersionConverter))]
        [Mandatory(MandatoryCheckType.Version)]
        [LocalizedDisplayName("PropertyGridMinimumPlugInVersionDependencyDisplayNameAttributeVersion")]
        [LocalizedDescription("PropertyGridMinimumPlugInVersionDependencyDescriptionAttributeVersion")]
        [SerializeAs("Version")]
        public Version MinimumVersion
        {
            get { return _minimumVersion; }
            set { _minimumVersion = value; }
        }
        Version _minimumVersion;

        public bool AcceptsChild(object child)
        {
            // This wrapper object does not accept any 3rd party derived classes as a child.
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            // No keyword topic exists, so callers get null and fall back to the URL.
            return null;
        }

        /// <summary>
        /// Returns an URL denoting the online help topic for the class MinimumPlugInVersionDependency
        /// </summary>
        /// <returns>An online help URL</returns>
        public string GetOnlineHelpUrl()
        {
            return @"ELREVIA_Package_Designer.chm::/PD_MinimumPlugInVersionDependency.htm";
        }
    }


    /// <summary>
    /// Thin wrapper that holds exactly one ExternalCode and forwards XML parsing to it.
    /// </summary>
    [Serializable]
    class ExternalDependency : IExternalDependency2
    {
        internal ExternalDependency(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            _externalCode = new ExternalCode(element, package);
        }

        internal ExternalDependency()
        {
            // Always creates an empty ExternalCode, so the ExternalCode property is non-null for
            // newly created dependencies.
            _externalCode = new ExternalCode();
        }

        [Browsable(true)]
        [TypeConverter(typeof(ExternalCodeConverter))]
        [LocalizedDisplayName("PropertyGridExternalDependencyDisplayNameAttributeExternalCode")]
        [LocalizedDescription("PropertyGridExternalDependencyDescriptionAttribute")]
        public IExternalCode ExternalCode
        {
            get { return _externalCode; }
            // The cast means only ExternalCode instances can be assigned; any other IExternalCode
            // implementation throws InvalidCastException, while null passes the cast.
            set { _externalCode = (ExternalCode)value; }
        }
        private ExternalCode _externalCode;

        public bool AcceptsChild(object child)
        {
            // This wrapper object does not accept any 3rd party derived classes as a child.
            return false;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns an URL denoting the online help topic for the class ExternalDependency.
        /// </summary>
        /// <returns>An online help URL.</returns>
        public string GetOnlineHelpUrl()
        {
            return @"ELREVIA_Package_Designer.chm::/PD_ExternalDependency.htm";
        }
    }


    /// <summary>
    /// Points to an assembly inside the package plus the name of a type in it; changes to the
    /// assembly path are reported through PathChanged.
    /// </summary>
    [Serializable]
    class ExternalCode : IExternalCode3
    {
        internal ExternalCode(XmlElement element, Package package)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "AssemblyPath", "AssemblyType" });
            XmlElement x = XmlHelper.GetRequiredSingleElement(element, "AssemblyPath");
            // The assembly path is resolved against the package, so with file reference checking
            // on, a missing assembly file throws here.
            _assemblyPath = new PackagePath(x, package);
            XmlElement x2 = XmlHelper.GetRequiredSingleElement(element, "AssemblyType");
            // The type name is taken as the element's raw inner text, without trimming.
            _stAssemblyType = x2.InnerText;
        }

        internal ExternalCode()
        {
        }

        [TypeConverter(typeof(PathConverter))]
        [Editor(typeof(PathEditor), typeof(UITypeEditor))]
        [Mandatory(MandatoryCheckType.PathDefined)]
        [Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridExternalCodeDisplayNameAttributeAssemblyPath")]
        [LocalizedDescription("PropertyGridExternalCodeDescriptionAttributeAssemblyPath")]
        public IPath AssemblyPath
        {
            get { return _assemblyPath; }
            set
            {
                // The old value is captured first so listeners receive both the replaced and the
                // new path.
                IPath previous = _assemblyPath;
                // The cast restricts assignments to PackagePath; other IPath implementations throw
                // InvalidCastException.
                _assemblyPath = (PackagePath)value;
                if (this.PathChanged != null)
                {
                    this.PathChanged(this, new PathChangedEventArgs(this, previous, _assemblyPath));
                }
            }
        }
        private PackagePath _assemblyPath;

        [Mandatory(MandatoryCheckType.String)]
        [LocalizedDisplayName("PropertyGridExternalCodeDisplayNameAttributeAssemblyAssemblyType")]
        [LocalizedDescription("PropertyGridExternalCodeDescriptionAttributeAssemblyType")]
        public string AssemblyType
        {
            get { return _stAssemblyType; }
            set { _stAssemblyType = value; }
        }
        private string _stAssemblyType;

        protected virtual void OnPathChanged(PathChangedEventArgs e)
        {
            // Listeners are only called when at least one is attached, avoiding a null delegate
            // call.
            if (this.PathChanged != null)
            {
                this.PathChanged(this, e);
            }
        }

        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not
        /// serialized with this object and a deserialized copy starts with no listeners.
        /// </summary>
        [field: NonSerialized]
        public event PathChangedEventHandler PathChanged;

        public IPath Path
        {
            // Path is an alias for AssemblyPath, so assigning through either one raises
            // PathChanged in the same way.
            get { return this.AssemblyPath; }
            set { this.AssemblyPath = value; }
        }

        public bool AcceptsChild(object child)
        {
            // This wrapper object does not accept any 3rd party derived classes as a child.
            return false;
        }

    }

    /// <summary>
    /// List of profile names plus two flags, read from a element whose Profile children hold the
    /// names and whose attributes hold Hide and ActiveProfileOnly.
    /// </summary>
    [Serializable]
    class ProfileSelectionList : IProfileSelectionList
    {
        public ProfileSelectionList(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            // Unlike the other parsers here, attributes are allowed, because Hide and
            // ActiveProfileOnly are read from attributes.
            XmlHelper.CheckAllowedElements(element, new string[] { "Profile" });
            // Both flags default to false when the attribute is absent.
            _bHide = XmlHelper.GetOptionalBooleanAttribute(element, "Hide", false);
            _bActiveProfileOnly = XmlHelper.GetOptionalBooleanAttribute(element, "ActiveProfileOnly", false);
            List<string> listProfileNames = new List<string>();
            foreach (XmlNode node in element.ChildNodes)
            {
                // Text, whitespace and comment nodes are skipped; only element children are
                // inspected.
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                switch (node.Name)
                {
                    case "Profile":
                        // Names are trimmed, so a Profile element containing " Default " is stored
                        // as "Default".
                        listProfileNames.Add(node.InnerText.Trim());
                        break;
                    default:
                        // Any element other than Profile stops parsing with a schema error that
                        // names the element and its parent.
                        throw new XmlSchemaException(String.Format(Resources.UnknownElement, node.Name, element.Name));
                }
            }
            // Copying into a fixed array keeps document order; with no Profile children the result
            // is a zero-length array, whereas the parameterless constructor leaves Profiles null.
            _astProfileNames = new string[listProfileNames.Count];
            listProfileNames.CopyTo(_astProfileNames);
        }

        public ProfileSelectionList()
        {
        }

        [SerializationInformation(SerializationType.Attribute)]
        [LocalizedDisplayName("PropertyGridProfileSelectionListDisplayNameAttributeHide")]
        [LocalizedDescription("PropertyGridProfileSelectionListDescriptionAttributeHide")]
        public bool Hide
        {
            get { return _bHide; }
            set { _bHide = value; }
        }
        bool _bHide;

        [SerializationInformation(SerializationType.Attribute)]
        [LocalizedDisplayName("PropertyGridProfileSelectionListDisplayNameAttributeActiveProfileOnly")]
        [LocalizedDescription("PropertyGridProfileSelectionListDescriptionAttributeActiveProfileOnly")]
        public bool ActiveProfileOnly
        {
            get { return _bActiveProfileOnly; }
            set { _bActiveProfileOnly = value; }
        }
        bool _bActiveProfileOnly;

        [TypeConverter(typeof(StringArrayConverter))]
        [LocalizedDisplayName("PropertyGridProfileSelectionListDisplayNameAttributeProfiles")]
        [LocalizedDescription("PropertyGridProfileSelectionListDescriptionAttributeProfiles")]
        [SerializeAs("Profile")]
        public string[] Profiles
        {
            get { return _astProfileNames; }
            set { _astProfileNames = value; }
        }
        string[] _astProfileNames;
    }

    /// <summary>
    /// Pairs the path as written in the package (ArchivePath) with the path on the local disk
    /// (ExtractedLocalPath).
    /// </summary>
    [Serializable]
    class PackagePath : IPath
    {
        internal PackagePath(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            // An empty allowed list means the path element may have no child elements and no
            // attributes; only its inner text is used.
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[0]);
            Initialize(element.InnerText, package, false);
        }

        /// <summary>
        /// Used when the path is already known as a string; behaves like the XML constructor and
        /// treats the path as a file.
        /// </summary>
        internal PackagePath(string stArchivePath, Package package)
        {
            Initialize(stArchivePath, package, false);
        }

        /// <summary>
        /// For paths that already exist locally: both ArchivePath and ExtractedLocalPath get the
        /// same string and no package base directory is applied.
        /// </summary>
        internal PackagePath(string stExtractedLocalPath, bool bCheckExistance)
        {
            // A null path throws, but an empty string is accepted and leaves both paths null.
            if (stExtractedLocalPath == null)
                throw new ArgumentNullException("stExtractedLocalPath");

            if (!String.IsNullOrEmpty(stExtractedLocalPath))
            {
                this._stArchivePath = stExtractedLocalPath;
                this._stExtractedLocalPath = stExtractedLocalPath;

                // The existence check is chosen by path kind: directory existence for directories
                // and AuthFile.Exists for files, and both raise FileNotFoundException with the
                // file-reference message when bCheckExistance is set.
                if (DirectoryOperation.IsDirectory(_stExtractedLocalPath))
                {
                    if (bCheckExistance && !System.IO.Directory.Exists(_stExtractedLocalPath))
                        throw new System.IO.FileNotFoundException(String.Format(Resources.FileReferenceNotFound, this._stArchivePath));
                }
                else
                {
                    if (bCheckExistance && !PELTELOR.ElreVia.Utilities.AuthFile.Exists(_stExtractedLocalPath))
                        throw new System.IO.FileNotFoundException(String.Format(Resources.FileReferenceNotFound, this._stArchivePath));
                }
            }
        }

        /// <summary>
        /// Same as the XML constructor, but bIsFolder chooses a directory-existence check instead
        /// of a file check.
        /// </summary>
        internal PackagePath(XmlElement element, Package package, bool bIsFolder)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[0]);
            Initialize(element.InnerText, package, bIsFolder);
        }

        private void Initialize(string stArchivePath, Package package, bool bIsFolder)
        {
            if (stArchivePath == null)
                throw new ArgumentNullException("stArchivePath");
            if (package == null)
                throw new ArgumentNullException("package");
            this._stArchivePath = stArchivePath;
            // Path.Combine returns the second argument unchanged when it is rooted, so an absolute
            // archive path is used as is; for example, base "C:\pkg" and "bin\a.dll" give
            // "C:\pkg\bin\a.dll".
            this._stExtractedLocalPath = System.IO.Path.Combine(package.BaseDirectory, this._stArchivePath);
            // Existence is checked only when the package asks for it, so packages can be loaded
            // with references that are not yet present.
            if (package.CheckFileReferences)
            {
                if (bIsFolder)
                {
                    if (!System.IO.Directory.Exists(this._stExtractedLocalPath))
                        throw new System.IO.DirectoryNotFoundException(String.Format(Resources.DirectoryReferenceNotFound, this._stArchivePath));
                }
                else
                {
                    if (!PELTELOR.ElreVia.Utilities.AuthFile.Exists(this._stExtractedLocalPath))
                        throw new System.IO.FileNotFoundException(String.Format(Resources.FileReferenceNotFound, this._stArchivePath));
                }
            }
        }

        public string ArchivePath
        {
            get { return _stArchivePath; }
            // Setting ArchivePath does not recompute ExtractedLocalPath; the two can differ after
            // assignment.
            set { _stArchivePath = value; }
        }
        private string _stArchivePath;

        public string ExtractedLocalPath
        {
            get { return _stExtractedLocalPath; }
        }
        private string _stExtractedLocalPath;

        public override string ToString()
        {
            // Rooted archive paths are shown relative to the current package's base directory, and
            // relative ones as stored; a null archive path returns null.
            if (this._stArchivePath != null && System.IO.Path.IsPathRooted(_stArchivePath))
                return DirectoryOperation.GetRelativePath(Manager.Package.BaseDirectory, this._stArchivePath);
            return this._stArchivePath;
        }

    }

    /// <summary>
    /// Base for items backed by one file in the package; the XML constructor reads the required
    /// Path and the optional Annotation, and the type descriptor lets subclasses control which
    /// properties appear in the property grid.
    /// </summary>
    [Serializable]
    abstract class AbstractFileBasedItem : AbstractItem, IFileBasedItem, ICustomTypeDescriptor
    {
        protected AbstractFileBasedItem(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            // This abstract call runs from the base constructor, before the derived constructor
            // body, so overrides must use only the element and no fields of the derived class.
            CheckAllowedElements(element);
            XmlElement pathElement = XmlHelper.GetRequiredSingleElement(element, "Path");
            // With file reference checking on, a missing file throws here and the item is not
            // created.
            this._path = new PackagePath(pathElement, package);
            this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
        }

        protected abstract void CheckAllowedElements(XmlElement element);

        protected AbstractFileBasedItem()
        {
            String className = TypeDescriptor.GetClassName(typeof(IFileBasedItem));
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridAbstractFileBasedItemDisplayNameAttributePath")]
        [Editor(typeof(PathEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PathConverter))]
        [Mandatory(MandatoryCheckType.PathDefined)]
        [Mandatory(MandatoryCheckType.FileExists)]
        public IPath Path
        {
            get { return _path; }
            set
            {
                IPath previous = _path;
                // The cast limits assignments to PackagePath; the new value is stored before
                // listeners are notified, so they see the updated Path.
                _path = (PackagePath)value;
                if (this.PathChanged != null)
                {
                    this.PathChanged(this, new PathChangedEventArgs(this, previous, _path));
                }
            }
        }
        private PackagePath _path;

        /// <summary>Returns a string which is unique among all items of all packages.</summary>
        /// <returns>A string which is unique among all items of all packages.</returns>
        /// <remarks>Default implementation returns the archive path.</remarks>
        public override String GetDataText()
        {
            // Inside this class, this.Path always binds to this class's Path property, so a hiding
            // Path in a subclass is not used; an item without a path throws
            // NullReferenceException.
            return this.Path.ArchivePath;
        }

        [field: NonSerialized]
        public event PathChangedEventHandler PathChanged;

        protected virtual void OnPathChanged(PathChangedEventArgs e)
        {
            if (this.PathChanged != null)
            {
                this.PathChanged(this, e);
            }
        }

        public bool AcceptsChild(object child)
        {
            // This wrapper object does not accept any 3rd party derived classes as a child.
            return false;
        }

        #region ICustomTypeDescriptor Members

        public TypeConverter GetConverter()
        {
            // The descriptor methods pass true for noCustomTypeDesc so TypeDescriptor reads the
            // type's own metadata instead of calling back into this descriptor, which would
            // recurse.
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            // All properties, including those supplied by GetCustomProperties, are read and
            // written on this same object.
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Both GetProperties overloads go through GetCustomProperties, so subclasses decide
            // the complete property list shown in the grid.
            return GetCustomProperties(attributes);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // An empty attribute array means no filter: all properties are requested.
            return GetCustomProperties(new Attribute[] { });
        }

        protected abstract PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes);

        public Object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        #endregion
    }


    /// <summary>
    /// Plug-in file item; besides the main file it may carry a 64-bit build stored in an x64
    /// subfolder next to it, and it installs through ComponentManager.
    /// </summary>
    [Serializable]
    class PlugInItem : AbstractFileBasedItem, IPlugInItem, IHasAssociatedOnlineHelpTopic, IItemRequiresEnvironmentPrerequisites2
    {
        internal PlugInItem(XmlElement element, Package package)
            : base(element, package)
        {
            try
            {
                // Looks for a file with the same name in an "x64" subfolder next to the main file;
                // for example, "C:\pkg\bin\a.plugin.dll" leads to "C:\pkg\bin\x64\a.plugin.dll".
                string x64FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.Path.ExtractedLocalPath), "x64", System.IO.Path.GetFileName(this.Path.ExtractedLocalPath));
                // The 64-bit copy is optional: when it is missing, or when building or resolving
                // the path throws, the exception is swallowed and PathX64 stays null.
                if(AuthFile.Exists(x64FilePath))
                    this.PathX64 = new PackagePath(x64FilePath, package);
            }
            catch
            { }
        }

        internal PlugInItem()
        {
        }

        public IPath Path
        {
            // This property hides the base Path instead of overriding it, so the x64 choice
            // applies only when the item is accessed as PlugInItem; base-class code such as
            // GetDataText still sees the main path.
            get
            {
                // The x64 file is returned only during package installation, in a 64-bit process,
                // and when one was found; in every other case, including the designer, the main
                // file is returned.
                if (Common.DuringPackageInstallation)
                {
                    if (ComponentManager.Singleton.Is64BitProcess && this.PathX64 != null)
                        return this.PathX64;
                    return base.Path;
                }
                return base.Path;
            }
            set { base.Path = value; }
        }

        [Browsable(true)]
        [LocalizedDisplayName("PropertyGridPluginItemDisplayNameAttributePathX64")]
        [Editor(typeof(PathEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PathConverter))]
        [Mandatory(MandatoryCheckType.FileExists)]
        [SerializationInformation(SerializationType.Explicit)]
        public IPath PathX64
        {
            get { return _pathX64; }
            set
            {
                IPath previous = _pathX64;
                // Unlike the base Path setter, this raises PathChanged through OnPathChanged, and
                // the cast accepts only PackagePath values or null.
                _pathX64 = (PackagePath)value;
                OnPathChanged(new PathChangedEventArgs(this, previous, _pathX64));
            }
        }
        IPath _pathX64;

        protected override void CheckAllowedElements(XmlElement element)
        {
            // Plug-in items allow only Path and Annotation children and no attributes.
            XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Path", "Annotation" });
        }

        [Browsable(false)]
        public override ItemKind Kind
        {
            get { return ItemKind.PlugIn; }
        }

        [Browsable(false)]
        public override string NativeKindText
        {
            get { return "Plug-in"; }
        }

        [Browsable(false)]
        public override IEnumerable<string> LocalizedKindTexts
        {
            get { return GetLocalizedKindTexts("PlugInItem"); }
        }

        public override string GetKindText()
        {
            return PELTELOR.ElreVia.PackageManagement.Properties.Resources.PlugInItem;
        }

        protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
        {
            // Reads this type's own properties (passing true avoids recursion) and then wraps each
            // one.
            PropertyDescriptorCollection sourceProperties = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection resultProperties = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            for (int i = 0; i < sourceProperties.Count; ++i)
            {
                // Only Path and PathX64 get a description; every other property gets an empty one.
                string description = String.Empty;
                if (sourceProperties[i].Name == "Path")
                    description = PropertyGridStrings.PropertyGridPluginItemDescriptionAttributePath;
                else if (sourceProperties[i].Name == "PathX64")
                    description = PropertyGridStrings.PropertyGridPluginItemDescriptionAttributePathX64;

                // Every wrapped property, not only the path properties, gets a path editor that
                // filters for "*.plugin.dll" files.
                resultProperties.Add(new CustomPropertyDescriptor(sourceProperties[i], description, new PathEditor("Plugin |*.plugin.dll")));
            }
            return resultProperties;
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns an URL denoting the online help topic for the class PlugInItem
        /// </summary>
        /// <returns>An online help URL.</returns>
        public string GetOnlineHelpUrl()
        {
            return @"ELREVIA_Package_Designer.chm::/PD_PlugIn.htm";
        }


        public override string GetDataId(IPackageInstallationContext context)
        {
            // The plug-in is identified by the name read from its metadata, not by its file path.
            return this.SourcePlugInInfo.PlugInInformation.Name.ToString();
        }

        /// <summary>
        /// The same flags are used for source and target checksums, so the two values can be
        /// compared.
        /// </summary>
        private static readonly CalculateChecksumFlags CALCULATE_CHECKSUM_FLAGS = CalculateChecksumFlags.FileNameAndFileData;

        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return SourcePlugInInfo.PlugInInformation.CalculateChecksum(CALCULATE_CHECKSUM_FLAGS);
        }

        public override string GetTargetChecksum(IPackageInstallationContext context)
        {
            // Uses _plugInInfoTarget when it is set, otherwise looks up the installed plug-in by
            // the source plug-in's name; when nothing with that name is installed, the method
            // returns null.
            PlugInInformation pi = this._plugInInfoTarget ?? ComponentManager.Singleton.PlugInCache.GetPlugInInformation(this.SourcePlugInInfo.PlugInInformation.Name);
            if (pi == null)
                return null;
            return pi.CalculateChecksum(CALCULATE_CHECKSUM_FLAGS);
        }
        private PlugInInformation _plugInInfoTarget;

        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // In a 64-bit process during installation, this.Path gives the x64 file when one
            // exists, so that file is the one installed.
            ComponentManager.Singleton.InstallPlugIn(this.Path.ExtractedLocalPath);
            // Installing always reports that a restart is needed.
            bNeedRestart = true;
        }

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting is done the same way as a first install.
            CreateTarget(context, out bNeedRestart);
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Uninstalls by plug-in name, which is read through SourcePlugInInfo and therefore
            // from the source file in the package.
            ComponentManager.Singleton.UninstallPlugIn(this.SourcePlugInInfo.PlugInInformation.Name);
            bNeedRestart = true;
        }

        public void SimulateCreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            ICollection<string> complainMoreInformation;
            // Performs a dry run of the install by resolving the plug-in's referenced assemblies
            // without installing anything.
            var packageDependencies = ComponentManager.Singleton.ResolvePluginDependencies(this.Path.ExtractedLocalPath, out complainMoreInformation);
            var explanations = new StringBuilder();
            foreach (ComponentManager.ReferencedAssembly refAsm in packageDependencies)
            {
                // Only the two not-found resolution types count as failures; every other
                // resolution type is accepted.
                if (refAsm.ResolutionType == ComponentManager.AssemblyResolutionType.NotFound ||
                    refAsm.ResolutionType == ComponentManager.AssemblyResolutionType.NotFoundInPlugInDirs)
                    explanations.AppendLine(refAsm.Explanation);
            }
            // All missing-assembly explanations are collected first and then reported together in
            // one exception, one per line.
            if (explanations.Length > 0)
                throw new ApplicationException(explanations.ToString());
            bNeedRestart = true;
        }

        public void SimulateOverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            SimulateCreateTarget(context, out bNeedRestart);
        }

        public void SimulateDeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            bNeedRestart = true;
        }

        /// <summary>
        /// Loaded lazily from the file at Path on first access and then cached, so later changes to
        /// Path or PathX64 do not refresh it.
        /// </summary>
        internal PlugInInformationContext SourcePlugInInfo
        {
            get
            {
                if (this._sourcePlugInInfo == null)
                    _sourcePlugInInfo = ComponentManager.Singleton.GetPlugInformationContext(this.Path.ExtractedLocalPath);
                // These asserts only run in debug builds; in release builds a null result surfaces
                // later as NullReferenceException at the caller.
                Debug.Assert(this._sourcePlugInInfo != null);
                Debug.Assert(this._sourcePlugInInfo.PlugInInformation != null);
                return _sourcePlugInInfo;
            }
        }
        private PlugInInformationContext _sourcePlugInInfo;

        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            // Installing or removing a plug-in always requests elevation.
            return true;
        }


        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }

        /// <summary>
        /// Reports a failed prerequisite by returning the exception instead of throwing it, and
        /// returns null when the environment is acceptable.
        /// </summary>
        public Exception AssertEnvironmentPrerequisites(IPackageInstallationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            IPackage6 package = context.Package as IPackage6;
            // A package that does not implement IPackage6 is treated as not 64-bit compatible.
            bool is64BitCompatible = package != null && package.Is64BitCompatible;
            // Fails only in a 64-bit process with a package that is not 64-bit compatible; in a
            // 32-bit process this always returns null.
            if(ComponentManager.Singleton.Is64BitProcess && !is64BitCompatible)
                return new AttemptToInstall32BitPackageInto64BitEnvironmentException();
            return null;
        }

        public Exception AssertEnvironmentPrerequisites()
        {
            // Without an installation context there is no package to check, so this overload
            // always reports success.
            return null;
        }
    }
}
