/*
 * Represents a package entry that installs a folder of visualization elements into the visual
 * element repository, keyed by repository, company, name and version. Unlike the file-based items,
 * it parses its own XML. The constructor requires Repository, Company, Version, Name and Path
 * elements, keeps Annotation optional, resolves Path against the package base directory and
 * rejects the entry if that folder is missing. The four keys and the resolved path can be edited
 * in the property grid and drive install, uninstall and the target checksum. The source checksum
 * hashes the packaged folder itself. The display name joins all four keys and serves as both data
 * id and data text.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class VisualizationExtensionItem
		: AbstractItem, IVisualizationExtensionItem2
	{
		/// <summary>
		/// Repository, company, extension name and version are the keys handed to the visual
		/// element repository; the version stays as text and is parsed only by the Version
		/// property.
		/// </summary>
		private string _stRepository = string.Empty;
		private string _stCompany = string.Empty;
		private string _stExtension = string.Empty;
		private string _stVersion = string.Empty;
		/// <summary>
		/// Path as written in the package, and the same path resolved against the package base
		/// directory.
		/// </summary>
		private string _stArchivePath = string.Empty;
		private string _stExtractedLocalPath = string.Empty;

		/// <summary>
		/// Parses the package XML; a missing required element, an unknown element or an attribute
		/// throws before the directory check. package is dereferenced for its base directory.
		/// </summary>
		internal VisualizationExtensionItem(XmlElement element, Package package)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			CheckAllowedElements(element);

			XmlElement repoElem = XmlHelper.GetRequiredSingleElement(element, "Repository");
			_stRepository = repoElem.InnerText;

			XmlElement companyElem = XmlHelper.GetRequiredSingleElement(element, "Company");
			_stCompany = companyElem.InnerText;

			XmlElement versionElem = XmlHelper.GetRequiredSingleElement(element, "Version");
			_stVersion = versionElem.InnerText;

			XmlElement nameElem = XmlHelper.GetRequiredSingleElement(element, "Name");
			_stExtension = nameElem.InnerText;

			XmlElement pathElem = XmlHelper.GetRequiredSingleElement(element, "Path");
			_stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");

			_stArchivePath = pathElem.InnerText;
			// Convert directory reference into local path
			_stExtractedLocalPath = System.IO.Path.Combine(package.BaseDirectory, _stArchivePath);

			// The resolved folder must already exist, e.g. archive path "VisuExt" under base
			// "C:\Pkg" must be C:\Pkg\VisuExt; otherwise a DirectoryNotFoundException names the
			// archive path.
			if (!Directory.Exists(_stExtractedLocalPath))
			{
				throw new DirectoryNotFoundException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.DirectoryReferenceNotFound, _stArchivePath));
			}

		}

		/// <summary>
		/// Leaves every key and path at the empty strings set by the field initializers.
		/// </summary>
		internal VisualizationExtensionItem()
		{
		}

		protected void CheckAllowedElements(XmlElement element)
		{
			// Allows only these six child elements and no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Repository", "Company", "Version", "Name", "Path", "Annotation" });
		}


		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.VisualizationExtension; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Visualization extension"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("VisualizationExtensionItem"); }
		}

		public override string GetKindText()
		{
			return Properties.Resources.VisualizationExtensionItem;
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridVisualizationExtensionItemDisplayNameAttributeRepository")]
		[LocalizedDescription("PropertyGridVisualizationExtensionItemDescriptionAttributeRepository")]
		public string Repository
		{
			get { return _stRepository; }
			set
			{
				_stRepository = value;
			}
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridVisualizationExtensionItemDisplayNameAttributeCompany")]
		[LocalizedDescription("PropertyGridVisualizationExtensionItemDescriptionAttributeCompany")]
		public string Company
		{
			get { return _stCompany; }
			set
			{
				_stCompany = value;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(VersionConverter))]
		[Mandatory(MandatoryCheckType.Version)]
		[LocalizedDisplayName("PropertyGridVisualizationExtensionItemDisplayNameAttributeVersion")]
		[LocalizedDescription("PropertyGridVisualizationExtensionItemDescriptionAttributeVersion")]
		public Version Version
		{
			// Parses the stored text on every read: "1.2.3" yields 1.2.3, while empty or
			// unparsable text yields null.
			get 
			{ 
				Version version;
				Version.TryParse(_stVersion, out version);
				return version;
			}
			set
			{ 
				// A null version is stored as null text.
				_stVersion = value != null ? value.ToString() : null;
			}
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridVisualizationExtensionItemDisplayNameAttributeName")]
		[LocalizedDescription("PropertyGridVisualizationExtensionItemDescriptionAttributeName")]
		public string Name
		{
			get { return _stExtension; }
			set
			{
				_stExtension = value;
			}
		}

		[Browsable(true)]
		[Editor(typeof(FolderEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(PathConverter))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.DirectoryExits)]
		[LocalizedDisplayName("PropertyGridVisualizationExtensionItemDisplayNameAttributePath")]
		[LocalizedDescription("PropertyGridVisualizationExtensionItemDescriptionAttributePath")]
		public IPath Path
		{
			// Builds a new PackagePath from the resolved local path on every read.
			get
			{
				return new PackagePath(_stExtractedLocalPath, true);
			}
			set
			{
				// Captures the old path before both paths are replaced, so PathChanged receives
				// the old and new values.
				IPath oldPath = new PackagePath(_stExtractedLocalPath, true);
				_stExtractedLocalPath = value.ExtractedLocalPath;
				_stArchivePath = value.ArchivePath;
				if (PathChanged != null)
				{
					PathChanged(this, new PathChangedEventArgs(this, oldPath, value));
				}
			}
		}

		protected virtual void OnPathChanged(PathChangedEventArgs e)
		{
			if (PathChanged != null)
			{
				PathChanged(this, e);
			}
		}

		/// <summary>
		/// Marked non-serialized, so subscribed handlers are not carried along when the item is
		/// serialized.
		/// </summary>
		[field: NonSerialized]
		public event PathChangedEventHandler PathChanged;

		/// <summary>
		/// This item never accepts child objects.
		/// </summary>
		public bool AcceptsChild(object child)
		{
			return false;
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_VisualizationExtension.htm";
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			return DisplayName;
		}

		/// <summary>
		/// Hashes the packaged folder directly; no temporary install is needed, unlike the
		/// file-based items.
		/// </summary>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateDirectoryChecksum(_stExtractedLocalPath);
		}

		/// <summary>
		/// Asks the repository where the extension with these four keys lives and hashes that
		/// folder.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateDirectoryChecksum(
						APEnvironment.VisualElementRepository.GetExtensionDirectory(_stRepository, _stCompany, _stExtension, _stVersion));
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Installs from the resolved folder under the four keys; the context is not consulted.
			APEnvironment.VisualElementRepository.InstallExtensionFromPackage(_stRepository, _stCompany, _stExtension, _stVersion, _stExtractedLocalPath);
			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// Removes by the same four keys used for install, so editing any of them after
			// installing points at a different extension.
			APEnvironment.VisualElementRepository.UninstallExtensionFromPackage(_stRepository, _stCompany, _stExtension, _stVersion);
			bNeedRestart = false;
		}


		private String DisplayName
		{
			get
			{
				return _stExtension + ", " + _stVersion + " (" + _stCompany + ")(" + _stRepository + ")";
			}
		}

		public override string GetDataText()
		{
			return DisplayName;
		}


		public override Boolean RequiresElevation(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}

		protected override Boolean NeedOptionProtection(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}
	}
}
