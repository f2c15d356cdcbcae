/*
 * Describes a folder installed from a package archive, built either from an XML element or empty
 * for property-grid editing. It resolves a target directory the same way as file items and copies
 * or removes a whole directory tree there. GetTargetPath combines the resolved folder with the
 * archive path, or with only its last segment, and CombineWithinDirectory rejects results outside
 * that folder. CreateTarget copies the extracted folder recursively through CopyDirectory with no
 * overwrite rule, and OverwriteTarget reuses it. DeleteTarget removes the target folder and then
 * prunes parent folders left empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;


namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class FolderItem : AbstractItem, IFolderItem2, IItemRequiresTargetDirectory, IPathBasedItem, IHasAssociatedOnlineHelpTopic
	{
		string _stTargetDirectory;
		/// <summary>
		/// -1 for a literal TargetFolder, otherwise the number after "$".
		/// </summary>
		int _nTargetDirectoryId;
		IPath _path;
		bool _bIgnoreArchiveFolder;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="element"></param>
		///  <param name="package">The related package. Must not be null!</param>
		///  <exception cref="ArgumentNullException">The argument is null.</exception>
		internal FolderItem(XmlElement element, Package package)
		{
			if(element == null)
			{
				throw new ArgumentNullException("element");
			}
			if(package == null)
			{
				throw new ArgumentNullException("package");
			}

			// Folder items take no Overwrite or Id elements. These, any other unknown elements and
			// any attributes are rejected.
			string[] allowedElements = {"TargetFolder","Path","IgnoreArchiveFolder","Annotation"};
			XmlHelper.CheckAllowedElementsNoAttributes(element, allowedElements);
			
			XmlElement oFolder = XmlHelper.GetRequiredSingleElement(element, "TargetFolder");
			XmlHelper.CheckAllowedElementsNoAttributes(oFolder);
			this._stTargetDirectory = oFolder.InnerText;

			// A "$n" folder must name a definition the package knows, otherwise an
			// XmlSchemaException is raised. Non-integer text after "$" makes int.Parse throw.
			if(_stTargetDirectory.StartsWith("$"))
			{
				_nTargetDirectoryId = int.Parse(_stTargetDirectory.Substring(1));
				ITargetDirectoryDefinition map = package.FindTargetDirectoryDefinition(_nTargetDirectoryId);
				if(map == null)
				{
					throw new System.Xml.Schema.XmlSchemaException(string.Format(PackageManagement.Properties.Resources.UnresolvedTargetDirectoryDefinitionReference, _nTargetDirectoryId));
				}
			}
			else
			{
				_nTargetDirectoryId = -1;
			}

			XmlElement oPath = XmlHelper.GetRequiredSingleElement(element, "Path");
			// The path is read with the directory flag set, so it denotes a folder in the archive.
			this._path = new PackagePath(oPath, package, true /*IsDirectory*/);

			this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
			this._bIgnoreArchiveFolder = XmlHelper.GetOptionalBoolElement(element, "IgnoreArchiveFolder", false);
		}

		/// <summary>
		/// Internal Constructor for PropertyGrid.
		/// </summary>
		internal FolderItem()
		{
			this._path = new PackagePath(string.Empty, false /*IsDirectory*/);
			this._stTargetDirectory = string.Empty;
			this._nTargetDirectoryId = -1;
			// New folder items start with IgnoreArchiveFolder on, so only the last segment of the
			// archive path is appended to the target folder.
			this._bIgnoreArchiveFolder = true;
		}

		/// <summary>
		/// Gets the effective target directory.
		/// </summary>
		/// <param name="context">Context that contains value of TargetDirectoryDefinition. May only be null if property TargetDirectoryId is -1.</param>
		/// <param name="bExpand">If true removes environment variables. Otherwise return the unexpanded string.</param>
		/// <returns>The effective directory without trailing backslash.</returns>
		public string GetTargetDirectory(IPackageInstallationContext context, bool bExpand)
		{
			// Without expansion the raw text comes back, for example "$2", and no context is
			// needed. With expansion, a reference is looked up in the context, which must then not
			// be null, and environment variables are expanded.
			if(!bExpand)
			{
				return this._stTargetDirectory;
			}

			string stTargetDirectory;
			if(_nTargetDirectoryId >= 0)
			{
				if(context == null)
				{
					throw new ArgumentNullException("context");
				}
				stTargetDirectory = context.GetTargetDirectory(_nTargetDirectoryId);
			}
			else
			{
				stTargetDirectory = this._stTargetDirectory;
			}

			System.Diagnostics.Debug.Assert(stTargetDirectory != null);
			stTargetDirectory = Common.ExpandEnvironmentVariables(stTargetDirectory);
			return stTargetDirectory;
		}

		[System.ComponentModel.Editor(typeof(FolderEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(PathConverter))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.DirectoryExits)]
		[LocalizedDisplayName("PropertyGridFolderItemDisplayNameAttributePath")]
		[LocalizedDescription("PropertyGridFolderItemDescriptionAttributePath")]
		public IPath Path
		{
			get
			{
				return _path;
			}
			set
			{
#pragma warning disable 618
				IPath oldPath = this._path;
				// The cast throws for an IPath that is not a PackagePath. Handlers receive both
				// the old and the new path.
				this._path = (PackagePath)value;

				if(PathChanged != null)
				{
					PathChanged(this, new PathChangedEventArgs(this, oldPath, this._path));
				}
#pragma warning restore 618
			}
		}

		[LocalizedDisplayName("PropertyGridFolderItemDisplayNameAttributeIgnoreArchiveFolder")]
		[LocalizedDescription("PropertyGridFolderItemDescriptionAttributeIgnoreArchiveFolder")]
		public bool IgnoreArchiveFolder
		{
			get
			{
				return this._bIgnoreArchiveFolder;
			}
			set
			{
				this._bIgnoreArchiveFolder = value;
			}
		}

		
		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get
			{
				return ItemKind.Folder;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override string NativeKindText
		{
			get
			{
				return "File";
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get
			{
				return GetLocalizedKindTexts("FileItem"/*DO NOT LOCALIZE*/);
			}
		}

		
		public override string GetKindText()
		{
			return PackageManagement.Properties.Resources.FileItem;
		}

		public override string GetDataText()
		{
			return _path.ArchivePath;
		}

		[System.ComponentModel.Browsable(false)]
		public int TargetDirectoryId
		{
			get
			{
				return this._nTargetDirectoryId;
			}
		}

		[System.ComponentModel.TypeConverter(typeof(TargetFolderConverter))]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridFolderItemDisplayNameAttributeTargetFolder")]
		[LocalizedDescription("PropertyGridFolderItemDescriptionAttributeTargetFolder")]
		public string TargetFolder
		{
			get
			{
				return this._stTargetDirectory;
			}
			set
			{
				int nTargetDirectoryId = -1;
				// The setter does not check the number against the package's definitions. Any
				// value not starting with "$" resets the id to -1.
				if(value != null && value.StartsWith("$"))
				{
					nTargetDirectoryId = int.Parse(value.Substring(1));
				}
				this._stTargetDirectory = value;
				this._nTargetDirectoryId = nTargetDirectoryId;
			}
		}

        /// <summary>
        /// Event raised when <see cref="Path"/> changes.
        /// </summary>
        [field: NonSerialized]
        public event PathChangedEventHandler PathChanged;

        /// <summary>
        /// Accepts no children.
		/// </summary>
		/// <param name="child">Child to add.</param>
		/// <returns>Always returns false.</returns>
		public bool AcceptsChild(object child)
		{
			return false;
		}

		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Folder.htm";
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			// The expanded target path serves as the item's identity.
			return GetTargetPath(context);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// Checksums cover the whole directory, and the source side reads the folder already
			// extracted from the archive.
			return Common.CalculateDirectoryChecksum(this._path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateDirectoryChecksum(GetTargetPath(context));
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stTargetPath = GetTargetPath(context);

			// No version or overwrite rule is applied before copying, unlike file items.
			CopyDirectory(this._path.ExtractedLocalPath, stTargetPath);
			
			bNeedRestart = false;
		}

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting runs the same recursive copy as creating.
            CreateTarget(context, out bNeedRestart);
        }
		
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stTargetPath = GetTargetPath(context);

			DirectoryOperation.DeleteDirectorySync(stTargetPath, true);

			//remove all empty directories on the path 
			//without len control, because if the dir is empty, a root have to be there
			//which can not be deleted
			string stParentDir = System.IO.Path.GetDirectoryName(stTargetPath);
			// Walks up from the removed folder, deleting each parent that is now empty and
			// stopping at the first one that still has entries.
			while(System.IO.Directory.GetFileSystemEntries(stParentDir).Length == 0)
			{
				DirectoryOperation.DeleteDirectorySync(stParentDir);
				stParentDir = System.IO.Path.GetDirectoryName(stParentDir);
			}

			bNeedRestart = false;
		}

		#endregion

		#region private members

		private string GetTargetPath(IPackageInstallationContext context)
		{
			string sTargetDir = GetTargetDirectory(context, true);

			// Example: archive path "data\icons" into "C:\App" gives "C:\App\icons" when the
			// archive folder is ignored, otherwise "C:\App\data\icons".
			if(this._bIgnoreArchiveFolder)
			{
				return CombineWithinDirectory(sTargetDir, System.IO.Path.GetFileName(this._path.ArchivePath));
			}

			return CombineWithinDirectory(sTargetDir, this._path.ArchivePath);
		}

		private static string CombineWithinDirectory(string stDirectory, string stRelativePath)
		{
			string stResult = System.IO.Path.Combine(stDirectory, stRelativePath);
			char[] separators = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
			string stBase = System.IO.Path.GetFullPath(string.IsNullOrEmpty(stDirectory) ? "." : stDirectory).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
			string stFull = System.IO.Path.GetFullPath(stResult).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
			// Giving both sides exactly one trailing separator keeps a sibling such as "C:\AppX"
			// from matching "C:\App". Paths that climb out with ".." or are rooted elsewhere
			// throw. Case is ignored.
			if(!stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException(string.Format("The path '{0}' is not located below the target directory '{1}'.", stRelativePath, stDirectory));
			}
			return stResult;
		}

		private bool CopyDirectory(string stSource, string stDestination)
		{
			bool retVal = true;
			
			// Null or empty paths, or a missing source, end the copy with false before anything is
			// created.
			if (string.IsNullOrEmpty(stSource) || string.IsNullOrEmpty(stDestination))
			{
				return false;
			}

			if (!Directory.Exists(stSource))
			{
				return false;
			}

			if (!Directory.Exists(stDestination))
			{
				// The destination is created at each level, so the tree is rebuilt from the top
				// down.
				Directory.CreateDirectory(stDestination);
			}
		
			// The files at this level are copied first, each under its own name. Then each
			// subfolder is copied recursively into a folder of the same name.
			foreach (string file in Directory.GetFiles(stSource))
			{
				string dest = System.IO.Path.Combine(stDestination, System.IO.Path.GetFileName(file));
				PELTELOR.ElreVia.Utilities.AuthFile.Copy(file, dest, true);
			}

			foreach (string folder in Directory.GetDirectories(stSource))
			{
				string dest = System.IO.Path.Combine(stDestination, System.IO.Path.GetFileName(folder));
				retVal = this.CopyDirectory(folder, dest);
			}

			return retVal;
		}

		#endregion

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			string stTargetPath = GetTargetPath(context);
			// Elevation is needed when Common.WriteAccess reports the target path as not writable.
			return !Common.WriteAccess(stTargetPath);
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			// Folder items never need option protection, so the wrappers always set that flag to
			// false.
			return false;
		}
	}
}
