/*
 * Package items that install resource satellite assemblies and GAC assemblies through
 * ComponentManager. AbstractResourceFileItem adds a required Culture, raises CultureChanged when
 * it is set, and computes the data id and target checksum from a subclass-supplied target path.
 * PlugInResourceFileItem places its file under a plug-in folder keyed by GUID, version and
 * culture; InterfaceResourceFileItem uses the common folder plus culture. GACResourceFileItem
 * derives directly from AbstractFileBasedItem and installs into the GAC. In the property grid,
 * every property of the resource and GAC items gets a path editor filtered to resource DLLs.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing.Design;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;

namespace PELTELOR.ElreVia.PackageManagement
{       

    /// <summary>
    /// Base for culture-specific resource items; subclasses supply CreateTarget, DeleteTarget and
    /// GetTargetPath.
    /// </summary>
    [Serializable]
    internal abstract class AbstractResourceFileItem : AbstractFileBasedItem, IResourceFileItem
    {
        /// <summary>
        /// Handler type for CultureChanged; the sender is the item whose culture was set.
        /// </summary>
        internal delegate void CultureChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The field target keeps the event's backing delegate out of serialization, so subscribers
        /// are not serialized and a deserialized item starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        internal event CultureChangedEventHandler CultureChanged;
        /// <summary>
        /// Read directly by subclasses to build target paths and to pass the culture to install and
        /// uninstall calls.
        /// </summary>
        protected CultureInfo _culture;

        
        // Construction
        protected AbstractResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
            // Culture is a required element, read after the base constructor has processed the
            // same element.
            _culture = XmlHelper.GetRequiredCultureInfoElement(element, "Culture");
        }

        // creation for serialization, deserialization via normal ctor
		protected AbstractResourceFileItem()
		{
		}
     
		// Custom property descriptors
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			// Allowed properties are only controlled by how the item was created
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
			// Every property is wrapped with the resource-file PathEditor, not only Path. Path
			// gets its own description, and all other properties get an empty description string.
			PropertyDescriptorCollection pdcCustom = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach (PropertyDescriptor pd in pdc) 
			{
				string stDescription = string.Empty;
				if (pd.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridResourceFileItemDescriptionAttributePath;
				}
				pdcCustom.Add(new CustomPropertyDescriptor(pd, stDescription, new PathEditor("Resource file |*.resources.dll")));
			}
			return pdcCustom;
		}


        // Properties
        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Null)]
        [TypeConverter(typeof(CultureConverter))]
        [LocalizedDisplayName("PropertyGridResourceFileItemDisplayNameAttributeCulture")]
        [LocalizedDescription("PropertyGridResourceFileItemDescriptionAttributeCulture")]
        public CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                // The event is raised with a new EventArgs on every assignment, even when the
                // value is unchanged; it is raised inline here, so overriding OnCultureChanged
                // does not affect this setter.
                _culture = value;
                if (CultureChanged != null)
                {
                    CultureChanged(this, new EventArgs());
                }
            }
        }
    
        // Event raising logic for property changes
        protected virtual void OnCultureChanged(EventArgs e)
        {
            // The protected hook for raising CultureChanged; it does nothing when there are no
            // subscribers.
            if (CultureChanged != null)
            {                
                CultureChanged(this, e);
            }
        }

        // IHasAssociatedOnlineHelpTopic Members
        public new string GetOnlineHelpKeyword()
        {
            // There is no keyword topic; derived items provide a help URL instead.
            return null;
        }

		#region IItem Members

		public override string GetDataId(IPackageInstallationContext context)
		{
			// The data id is the full computed target path, which is an empty string unless a
			// subclass overrides GetTargetPath.
			return GetTargetPath();
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The source checksum is the hash of the file extracted from the package; the target
			// checksum below is the hash of the file at the computed install path.
			return Common.CalculateFileChecksum(this.Path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(GetTargetPath());
		}

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart) 
        {
            // Overwriting repeats the subclass's install step.
            CreateTarget(context, out bNeedRestart);
        }

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// Resource items always report that elevation is needed.
			return true;
		}

		protected virtual string GetTargetPath()
		{
			// The default has no target location; both subclasses in this file override it.
			return string.Empty;
		}
		#endregion
	
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			// Resource file items report that they need no option protection.
			return false;
		}
	}

    /// <summary>
    /// Satellite assembly for one plug-in, identified by plug-in GUID, version and culture.
    /// </summary>
    [Serializable]
    internal class PlugInResourceFileItem : AbstractResourceFileItem, IPlugInResourceFileItem, IHasAssociatedOnlineHelpTopic
    {
        // Fields
        private Guid _plugInGuid;
        private System.Version _version;

        // Construction, validation and (de)serialization support
        internal PlugInResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {
            // Both the plug-in GUID and the version are required.
            _plugInGuid = XmlHelper.GetRequiredGuidElement(element, "PlugIn");            
            _version = XmlHelper.GetRequiredVersionElement(element, "Version");

        }

        // creation for serialization, deserialization via normal ctor
        internal PlugInResourceFileItem()
        {
        }
      
		protected override void CheckAllowedElements(XmlElement element)
		{
			// Allowed children for a plug-in resource item, with no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, 
				new string[] {"PlugIn", "Version", "Culture", "Path", "Annotation"});
		}

        // Properties
        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Guid)]
        [TypeConverter(typeof(GuidConverter))]
        [LocalizedDisplayName("PropertyGridResourceFileItemDisplayNameAttributePlugIn")]
        [LocalizedDescription("PropertyGridResourceFileItemDescriptionAttributePlugIn")]
        public Guid PlugInGuid
        {
            get
            {
                return _plugInGuid;
            }
            set
            {
                _plugInGuid = value;
            }
        }

        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Version)]
        [TypeConverter(typeof(VersionConverter))]
        [LocalizedDisplayName("PropertyGridResourceFileItemDisplayNameAttributeVersion")]
        [LocalizedDescription("PropertyGridResourceFileItemDescriptionAttributeVersion")]
        public System.Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        // IItem Members
        [Browsable(false)]
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.PlugInResourceFile;
            }
        }
        [Browsable(false)]
        public override String NativeKindText
        {
            get
            {
                return "PlugIn resource file";
            }
        }
        [Browsable(false)]
        public override IEnumerable<String> LocalizedKindTexts
        {
            get
            {
				return GetLocalizedKindTexts("PlugInResourceFileItem");
            }
        }
        public override String GetKindText()
        {
			return PackageManagement.Properties.Resources.PlugInResourceFileItem;
        }

        // IHasAssociatedOnlineHelpTopic Members
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_PlugInResourceFile.htm";
        }

        // Installation support
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Install satellite assembly
            PlugInName name = new PlugInName(_plugInGuid, _version);
            // Installs from the extracted file for the plug-in named by GUID and version, under
            // the item's culture.
            ComponentManager.Singleton.InstallPlugInSatelliteAssembly(Path.ExtractedLocalPath, name, _culture);
            
            // Installing reports that a restart is needed.
            bNeedRestart = true;
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Delete satellite assembly
            PlugInName name = new PlugInName(_plugInGuid, _version);
            // Uninstalling uses only the plug-in name and culture, not the file path, and also
            // reports that a restart is needed.
            ComponentManager.Singleton.UninstallPlugInSatelliteAssembly(name, _culture);

            bNeedRestart = true;
        }

		protected override string GetTargetPath()
		{
			// Only the file name of the archive path is kept and is placed under the plug-in's own
			// folders.
			string fullArchivePath = Path.ArchivePath;
			string fileName = System.IO.Path.GetFileName(fullArchivePath);

			return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(
				System.IO.Path.Combine(ComponentManager.Singleton.PlugInsFolder, _plugInGuid.ToString()),
				_version.ToString()),
				_culture.Name),
				fileName);
		}
    }  

    /// <summary>
    /// Satellite assembly installed into the common folder for a culture, with no plug-in identity.
    /// </summary>
    [Serializable]
    internal class InterfaceResourceFileItem : AbstractResourceFileItem, IInterfaceResourceFileItem, IHasAssociatedOnlineHelpTopic
    {
        // Construction, validation and (de)serialization support
        internal InterfaceResourceFileItem(XmlElement element, Package package)
            : base(element, package)
        {

        }

        // creation for serialization, deserialization via normal ctor
        internal InterfaceResourceFileItem()
        {
        }

		protected override void CheckAllowedElements(XmlElement element)
		{
			// Allowed children for an interface resource item, with no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, 
				new string[] {"Culture", "Path", "Annotation"});
		}

        // IItem Members
        [Browsable(false)]
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.InterfaceResourceFile;
            }
        }
        [Browsable(false)]
        public override String NativeKindText
        {
            get
            {
                return "Interface resource file";
            }
        }
        [Browsable(false)]
        public override IEnumerable<String> LocalizedKindTexts
        {
            get
            {
				return GetLocalizedKindTexts("InterfaceResourceFileItem");
            }
        }
        public override String GetKindText()
        {
			return PackageManagement.Properties.Resources.InterfaceResourceFileItem;
        }

        // IHasAssociatedOnlineHelpTopic Members
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_InterfaceResourceFile.htm";
        }

        // Installation support
        public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Just install the satellite assembly
            ComponentManager.Singleton.InstallInterfaceSatelliteAssembly(Path.ExtractedLocalPath, _culture);

            // Installing reports that a restart is needed.
            bNeedRestart = true;
        }

        public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Deleting removes nothing and reports that no restart is needed.
            bNeedRestart = false;
        }

		protected override string GetTargetPath()
		{
			string fullArchivePath = Path.ArchivePath;
			string fileName = System.IO.Path.GetFileName(fullArchivePath);

			// Gives CommonFolder\{culture}\{file}; for example, culture de-DE and archive
			// "res/My.resources.dll" give CommonFolder\de-DE\My.resources.dll.
			return System.IO.Path.Combine(System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder, _culture.Name), fileName);
		}
    }
    

	/// <summary>
	/// Assembly installed into the GAC. It has no culture and no target path, so it does not derive
	/// from AbstractResourceFileItem.
	/// </summary>
	[Serializable]
	internal class GACResourceFileItem : AbstractFileBasedItem, IGACResourceFileItem, IHasAssociatedOnlineHelpTopic
	{
        // Construction, validation and (de)serialization support
        internal GACResourceFileItem(XmlElement element, Package package)
			: base(element, package)
		{

		}

        // creation for serialization, deserialization via normal ctor
        internal GACResourceFileItem()
        {
        }

		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation are allowed as children, with no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, 
				new string[] {"Path", "Annotation"});
		}

		// Custom property descriptors
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			// Allowed properties are only controlled by how the item was created
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
			// This is the same wrapping as in AbstractResourceFileItem: every property gets the
			// resource-file PathEditor, and only Path gets a description.
			PropertyDescriptorCollection pdcCustom = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach (PropertyDescriptor pd in pdc)
			{
				string stDescription = string.Empty;
				if (pd.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridResourceFileItemDescriptionAttributePath;
				}
				pdcCustom.Add(new CustomPropertyDescriptor(pd, stDescription, new PathEditor("Resource file |*.resources.dll")));
			}
			return pdcCustom;
		}

        // IItem Members
        [Browsable(false)]
        public override ItemKind Kind
        {
            get
            {
                // The kind, native text, localized texts and kind text are the same values
                // InterfaceResourceFileItem reports.
                return ItemKind.InterfaceResourceFile;
            }
        }
        [Browsable(false)]
        public override string NativeKindText
        {
            get
            {
                return "Interface resource file";
            }
        }
        [Browsable(false)]
        public override IEnumerable<String> LocalizedKindTexts
        {
            get
            {
				return GetLocalizedKindTexts("InterfaceResourceFileItem");
            }
        }
		public override string GetDataId(IPackageInstallationContext context)
		{
			// The data id is just the archive file name; for example, "lib/Foo.resources.dll"
			// gives "Foo.resources.dll".
			return System.IO.Path.GetFileName(this.Path.ArchivePath);
		}

        public override string GetKindText()
        {
			return PackageManagement.Properties.Resources.InterfaceResourceFileItem;
        }

        // IHasAssociatedOnlineHelpTopic Members
        public string GetOnlineHelpKeyword()
        {
            // There is no keyword topic; help comes from the URL below.
            return null;
        }
        
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_GACResourceFile.htm";
        }

		#region IItem Members

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The source checksum hashes the extracted file, while the target checksum is always
			// an empty string, because no installed path is computed for GAC items.
			return Common.CalculateFileChecksum(Path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return string.Empty;
		}

		// Installation support
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
			{
			// Just install the GAC assembly
			ComponentManager.Singleton.InstallGACAssembly(Path.ExtractedLocalPath);
			// Installing into the GAC reports that a restart is needed.
			bNeedRestart = true;
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Deleting leaves the GAC unchanged and reports that no restart is needed.
			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Overwriting installs into the GAC again.
			CreateTarget(context, out bNeedRestart);
		}

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// GAC installation always reports that elevation is needed.
			return true;
		}
		#endregion

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			// GAC items report that they need no option protection.
			return false;
		}        
	}
}
