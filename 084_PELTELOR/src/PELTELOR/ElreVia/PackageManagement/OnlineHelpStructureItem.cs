/*
 * Installs a help structure file from a package into Online Help\Extensions under a folder for the
 * current target profile, the same layout the merge item uses. The item is read from XML with a
 * required Path parsed with the owning package and an optional Annotation, or created empty for
 * the property grid. Every operation that touches the installed file computes its location through
 * GetTargetPath, so a null context throws before any file work. Checksums compare the extracted
 * source file with the installed copy, and no operation asks for a restart.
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
    internal class OnlineHelpStructureItem : AbstractOnlineHelpItem, IOnlineHelpStructureItem, IItemRequiresTargetProfile
    {
        #region Constructors (2) 

		internal OnlineHelpStructureItem(XmlElement element, Package package)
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

		internal OnlineHelpStructureItem()
		{
		}

        #endregion Constructors 

        #region Properties (3) 

		[Browsable(true)]
		[TypeConverter(typeof(PathConverter))]
		[Editor(typeof(PathEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
		[LocalizedDisplayName("PropertyGridOnlineHelpStructureItemDisplayNameAttributePath")]
		[LocalizedDescription("PropertyGridOnlineHelpStructureItemDescriptionAttributePath")]
		public override IPath Path
		{
			get
			{
				return _path;
			}

			// A value that is not a PackagePath throws InvalidCastException, and the previous path
			// is kept for the PathChanged arguments.
			set
			{
				IPath oldPath = _path;
				_path = (PackagePath)value;
				OnPathChanged(new PathChangedEventArgs(this, oldPath, _path));
			}
		}

        /// <summary>
        /// Helpfile URL
        /// </summary>
        public override string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OnlineHelpStructure.htm";
        }

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.OnlineHelpStructure; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Online help structure"; }
		}

		[Browsable(false)]
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("OnlineHelpStructureItem"); }
		}

        #endregion Properties 

        #region Methods (11) 

        public override string GetKindText()
		{
			return Resources.OnlineHelpStructureItem;
		}
		        
		/// <summary>
		/// For example, RootFolder C:\App, profile Default and archive path help\Toc.chm give
		/// C:\App\Online Help\Extensions\Default\Toc.chm. Folders inside the archive path are
		/// dropped.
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
		
		/// <summary>
		/// The profile-specific install path is the data id, so one file installed for two profiles
		/// has two ids.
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
		/// Creates the missing profile folder first, then copies the extracted package file to the
		/// computed path.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string sTargetPath = this.GetTargetPath (context);

			// Ensure that target directory exists
			string sTargetDirectory = System.IO.Path.GetDirectoryName(sTargetPath);
			if (System.IO.Directory.Exists(sTargetDirectory) == false)
				System.IO.Directory.CreateDirectory (sTargetDirectory);

			AuthFile.Copy(_path.ExtractedLocalPath, sTargetPath, true);

			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Deletes only the copy installed for the current profile and reports that no restart is
		/// needed.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			DirectoryOperation.DeleteFileSync(GetTargetPath (context));
			
			bNeedRestart = false;
		}

        #endregion Methods 
    }
}
