/*
 * Installs one culture-specific help file from a package into the online help folder under the
 * component root. The item is read from XML with a required Culture, a required Path parsed with
 * the owning package and an optional Annotation, or created empty for the property grid.
 * GetTargetPath combines the root folder, the culture name and the file name of the archive path.
 * The data id, the target checksum, create and delete all use that location. Source and target
 * checksums are computed from the extracted local file and from the installed copy, and no
 * operation here asks for a restart.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.IO;
	using System.Globalization;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.PackageManagement.Properties;

    [Serializable]
    internal class OnlineHelpFileItem : AbstractOnlineHelpItem, IOnlineHelpFileItem
    {
		#region Delegates and Events (2) 

		// Delegates (1) 

		internal delegate void CultureChangedEventHandler(object sender, EventArgs e);

		// Events (1) 

		[field: NonSerialized]
		internal event CultureChangedEventHandler CultureChanged;

        #endregion Delegates and Events

        #region Fields (1) 

		/// <summary>
		/// The culture's Name, such as de-DE, becomes a folder in the target path.
		/// </summary>
		private CultureInfo _culture;

        #endregion Fields 

        #region Constructors (2) 

		internal OnlineHelpFileItem(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");

			// Only Culture, Path and Annotation children are allowed, and no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "Culture", "Path", "Annotation");

			_culture = XmlHelper.GetRequiredCultureInfoElement (element, "Culture");
			XmlElement pathelement =XmlHelper.GetRequiredSingleElement (element, "Path");
			_path = new PackagePath(pathelement, package);
			_stAnnotation = XmlHelper.GetOptionalStringElement (element, "Annotation");
		}

		internal OnlineHelpFileItem()
		{
		}

        #endregion Constructors 

        #region Properties (3) 

		[Browsable(true)]
		[TypeConverter(typeof(CultureConverter))]
		[Mandatory(MandatoryCheckType.Null)]
		[LocalizedDisplayName("PropertyGridOnlineHelpFileItemDisplayNameAttributeCulture")]
		[LocalizedDescription("PropertyGridOnlineHelpFileItemDescriptionAttributeCulture")]
		public CultureInfo Culture
		{
			get
			{
				return _culture;
			}
			
			// CultureChanged is raised on every assignment, including one that sets the same
			// culture again.
			set
			{
				_culture = value;
				if (CultureChanged != null)
					CultureChanged(this, new EventArgs());
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(PathConverter))]
		[Editor(typeof(PathEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridOnlineHelpFileItemDisplayNameAttributePath")]
        [LocalizedDescription("PropertyGridOnlineHelpFileItemDescriptionAttributePath")]
		public override IPath Path
		{
			get
			{
				return _path;
			}

			// A value that is not a PackagePath throws InvalidCastException. The old path is
			// captured first so that PathChanged carries both the old and the new value.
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
			get { return ItemKind.OnlineHelpFile; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Online help file"; }
		}

		[Browsable(false)]
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("OnlineHelpFileItem"); }
		}

        #endregion Properties 

        #region Methods (16) 

        public override string GetKindText()
		{
			return Resources.OnlineHelpFileItem;
		}

        protected virtual void OnCultureChanged(EventArgs e)
        {
			if (CultureChanged != null)
				CultureChanged(this, e);
        }

        /// <summary>
        /// Helpfile URL
        /// </summary>
        public override string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OnlineHelpFile.htm";
        }

        /// <summary>
        /// The installed file path serves as the data id, so items with the same culture and file
        /// name share one id.
        /// </summary>
        public override string GetDataId(IPackageInstallationContext context)
		{
			return GetTargetPath();
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
        {
			return Common.CalculateFileChecksum(_path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(this.GetTargetPath());
		}

		/// <summary>
		/// Creates any missing folders, including Online Help and the culture folder, then copies
		/// the extracted package file to the target path.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string sTargetPath = GetTargetPath();

			// Ensure that target directory exists
			string sTargetDirectory = System.IO.Path.GetDirectoryName(sTargetPath);
			if (System.IO.Directory.Exists(sTargetDirectory) == false)
				System.IO.Directory.CreateDirectory (sTargetDirectory);

			AuthFile.Copy(_path.ExtractedLocalPath, sTargetPath, true);

			bNeedRestart = false;
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			this.CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Deletes the installed file at the computed target path and reports that no restart is
		/// needed.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			DirectoryOperation.DeleteFileSync(this.GetTargetPath());

			bNeedRestart = false;
		}

		/// <summary>
		/// For example, RootFolder C:\App, culture de-DE and archive path docs\Guide.chm give
		/// C:\App\Online Help\de-DE\Guide.chm. Folders inside the archive path are dropped.
		/// </summary>
		internal string GetTargetPath()
		{
			return System.IO.Path.Combine(
				System.IO.Path.Combine(
				System.IO.Path.Combine(
				ComponentManager.Singleton.RootFolder, "Online Help"), _culture.Name), System.IO.Path.GetFileName(_path.ArchivePath));
		}

        #endregion Methods 
    }
}
