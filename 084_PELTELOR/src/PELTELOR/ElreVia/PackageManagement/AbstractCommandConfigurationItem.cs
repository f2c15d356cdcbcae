/*
 * Base for package items that install a whole configuration file from the package to a location
 * the subclass derives from Profile through GetTargetPath. The XML constructor reads Path, Profile
 * and an optional Annotation. Source and target checksums are taken from the extracted package
 * file and the installed file. CreateTarget copies the file into place and creates the directory
 * first, and DeleteTarget removes it and then prunes parent directories left empty.
 * FrameConfiguration2 is looked up from the running engine on each access, and
 * AssertEnvironmentPrerequisites reports when it is missing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal abstract class AbstractCommandConfigurationItem : AbstractItem, ICommandConfigurationItem,
		IItemRequiresEnvironmentPrerequisites
	{
		private IPath _path;
		private string _stProfile;

		/// <summary>
		/// Subclasses return the installed file path for the current Profile; checksum, create,
		/// delete and elevation checks all use it.
		/// </summary>
		protected abstract string GetTargetPath();

		protected AbstractCommandConfigurationItem(XmlElement element, Package package)
		{
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			if(package == null) {
				throw new ArgumentNullException("package");
			}

			// Only Path, Profile and Annotation children are allowed, with no attributes; Path and
			// Profile are required.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Path", "Profile", "Annotation"});
			XmlElement pathElement = XmlHelper.GetRequiredSingleElement(element, "Path");
			this._path = new PackagePath(pathElement, package);
			this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
			XmlElement profileElement = XmlHelper.GetRequiredSingleElement(element, "Profile");
			// Profile may hold no child elements, so its InnerText is plain text.
			XmlHelper.CheckAllowedElementsNoAttributes(profileElement, new string[]{});
			this._stProfile = profileElement.InnerText;
		}

		protected AbstractCommandConfigurationItem()
		{
		}

		// properties of abstract command configuration item
		[Browsable(true)]
		[TypeConverter(typeof(PathConverter))]
		[Editor(typeof(PathEditor), typeof(UITypeEditor))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
		[LocalizedDisplayNameAttribute("PropertyGridAbstractMenuConfigurationItemDisplayNameAttributePath")]
		[LocalizedDescriptionAttribute("PropertyGridAbstractMenuConfigurationItemDescriptionAttributePath")]
		public IPath Path
		{
			get 
			{
				return this._path;
			}
			set 
			{
				IPath originalPath = this._path;
				// The cast means any IPath that is not a PackagePath throws InvalidCastException.
				// PathChanged fires after the field is set, carrying the old and the new path.
				this._path = (PackagePath)value;
				if(this.PathChanged != null) {
					this.PathChanged(this,new PathChangedEventArgs(this,originalPath,this._path));
				}
			}
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayNameAttribute("PropertyGridAbstractMenuConfigurationItemDisplayNameAttributeProfile")]
		[LocalizedDescriptionAttribute("PropertyGridAbstractMenuConfigurationItemDescriptionAttributeProfile")]
		public string Profile
		{
			get 
			{
				return this._stProfile;
			}
			set 
			{
				this._stProfile = value;
			}
		}

		public override string GetDataText()
		{
			return this._stProfile;
		}

		// eventhandling
		[field: NonSerialized]
		public event PathChangedEventHandler PathChanged;
		/// <summary>
		/// Lets subclasses raise PathChanged with their own arguments; the Path setter raises the
		/// event directly instead of calling this.
		/// </summary>
		protected virtual void OnPathChanged(PathChangedEventArgs e)
		{
			if(this.PathChanged != null) {
				this.PathChanged(this,e);
			}
		}

		public virtual bool AcceptsChild(object child)
		{
			return false;
		}

		// overrides from AbstractItem
		public override string GetDataId(IPackageInstallationContext context)
		{
			// Profile "Default" gives "Profile=Default"; only the profile goes into the id.
			return string.Format("Profile={0}", this._stProfile);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// Checksum of the file extracted from the package, compared with GetTargetChecksum on
			// the installed file.
			return Common.CalculateFileChecksum(this._path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(this.GetTargetPath());
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string targetPath = this.GetTargetPath();
			// The parent directory is created first so the copy has a directory to write into.
			string directory = System.IO.Path.GetDirectoryName(targetPath);
			if(!System.IO.Directory.Exists(directory)) {
				System.IO.Directory.CreateDirectory(directory);
			}
			AuthFile.Copy(this.Path.ExtractedLocalPath, targetPath, true);
			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			// same as create
			this.CreateTarget(context,out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string targetPath = this.GetTargetPath();
			// After the file is deleted, each parent directory is removed while it has no entries,
			// moving one level up each time. For a\b\f.xml, b is removed if empty, then a is
			// checked, and the walk stops at the first directory that still holds something.
			DirectoryOperation.DeleteFileSync(targetPath);
			
			// clean up empty directories in path
			string targetDirectory = System.IO.Path.GetDirectoryName(targetPath);
			while(System.IO.Directory.GetFileSystemEntries(targetDirectory).Length == 0) {
				DirectoryOperation.DeleteDirectorySync(targetDirectory);
				targetDirectory = System.IO.Path.GetDirectoryName(targetDirectory);
			}
			
			bNeedRestart = false;
		}

		public Exception AssertEnvironmentPrerequisites()
		{
			// Returns the exception rather than throwing it, and returns null when the
			// prerequisite holds.
			if(this.FrameConfiguration2 == null) {
				return new NotImplementedException(Resources.MissingFrameConfiguration2);
			}
			return null;
		}
		
		protected IFrameConfiguration2 FrameConfiguration2
		{
			get 
			{
				// Null when the engine frame is not an IFrame7 or its configuration is not an
				// IFrameConfiguration2.
				IFrame7 frame = APEnvironment.Engine.Frame as IFrame7;
				if(frame == null) {
					return null;
				}
				return frame.Configuration as IFrameConfiguration2;
			}
		}
		
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			// Elevation is needed exactly when the target path is not writable.
			return !Common.WriteAccess(this.GetTargetPath());
		}
		
		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return true;
		}
	}
}
