/*
 * Installs a help merge file from a package into the extensions area of the online help, in a
 * folder named after the current target profile. The item is read from XML with a required Path
 * parsed with the owning package and an optional Annotation, or created empty for the property
 * grid. GetTargetPath derives the location from the context's target profile. The data id, the
 * target checksum, create and delete all go through it, so each one needs a non-null context.
 * Checksums compare the extracted source file with the installed copy, and no operation asks for a
 * restart.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.IO;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.PackageManagement.Properties;

    [Serializable]
    internal class OnlineHelpMergeItem : AbstractOnlineHelpItem, IOnlineHelpMergeItem, IItemRequiresTargetProfile
    {
        #region Constructors (2) 

		internal OnlineHelpMergeItem(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");

			// Only Path and Annotation children are allowed, with no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Path", "Annotation");
			
			XmlElement pathelement = XmlHelper.GetRequiredSingleElement (element, "Path");
			_path = new PackagePath(pathelement, package);
			_stAnnotation = XmlHelper.GetOptionalStringElement (element, "Annotation");
		}

		internal OnlineHelpMergeItem()
		{
		}

        #endregion Constructors 

        #region Properties (3) 

		[Browsable(true)]
		[TypeConverter(typeof(PathConverter))]
		[Editor(typeof(PathEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
		[LocalizedDisplayName("PropertyGridOnlineHelpMergeItemDisplayNameAttributePath")]
		[LocalizedDescription("PropertyGridOnlineHelpMergeItemDescriptionAttributePath")]
		public override IPath Path
		{
			get
			{
				return _path;
			}

			// A value that is not a PackagePath throws InvalidCastException, and PathChanged
			// reports the path held before the assignment.
			set
			{
				IPath oldPath = _path;
				_path = (PackagePath)value;
				OnPathChanged(new PathChangedEventArgs(this, oldPath, _path));
			}
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.OnlineHelpMerge; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Online help merge"; }
		}

		[Browsable(false)]
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("OnlineHelpMergeItem"); }
		}

        #endregion Properties 

        #region Methods (14) 

        public override string GetKindText()
		{
			return Resources.OnlineHelpMergeItem;
		}

        /// <summary>
        /// Helpfile URL
        /// </summary>
        public override string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OnlineHelpMerge.htm";
        }
		        
        /// <summary>
        /// The data id is the profile-specific install path, so the same file installed for two
        /// profiles gives two different ids.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
		{
			return GetTargetPath (context);
		}
		
		public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            return Common.CalculateFileChecksum(_path.ExtractedLocalPath);
        }
		
		public override string GetTargetChecksum(IPackageInstallationContext context)
        {
			return Common.CalculateFileChecksum(GetTargetPath (context));
		}
		
		/// <summary>
		/// Creates the profile folder under Online Help\Extensions when it is missing, then copies
		/// the extracted file into it.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string sTargetPath = GetTargetPath (context);

			// Ensure that target directory exists
			string sTargetDirectory = System.IO.Path.GetDirectoryName (sTargetPath);
			if (System.IO.Directory.Exists(sTargetDirectory) == false)
				System.IO.Directory.CreateDirectory (sTargetDirectory);

			AuthFile.Copy (_path.ExtractedLocalPath, sTargetPath, true);

			bNeedRestart = false;
		}
		
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget (context, out bNeedRestart);
		}

		/// <summary>
		/// Deletes the installed copy for the current profile only, because the path depends on
		/// context.CurrentTargetProfile.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			DirectoryOperation.DeleteFileSync(GetTargetPath (context));
			
			bNeedRestart = false;
		}

		/// <summary>
		/// For example, RootFolder C:\App, profile Default and archive path help\Merge.chm give
		/// C:\App\Online Help\Extensions\Default\Merge.chm. A null context throws
		/// ArgumentNullException.
		/// </summary>
		internal string GetTargetPath(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			return System.IO.Path.Combine(
				System.IO.Path.Combine(
				System.IO.Path.Combine(
				ComponentManager.Singleton.RootFolder, @"Online Help\Extensions"), context.CurrentTargetProfile), 
				System.IO.Path.GetFileName(_path.ArchivePath));
		}
        #endregion Methods 
    }
}
