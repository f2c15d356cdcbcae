/*
 * Describes a single file installed from a package archive, built either from an XML element or
 * empty for property-grid editing. GetTargetDirectory resolves a "$n" reference through the
 * installation context, or uses the literal folder, and then expands environment variables.
 * CombineWithinDirectory appends the archive path and rejects any result outside that folder.
 * CreateTarget copies only when CheckOverwrite agrees, judging by the Overwrite option and the
 * file versions, and OverwriteTarget reuses it. DeleteTarget removes the file and then prunes
 * parent folders left empty. The Overwrite class holds the option and an optional fixed version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class FileItem : AbstractItem, IFileItem5, IItemRequiresTargetDirectory, IPathBasedItem, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Raw TargetFolder text: either a literal path, or "$" followed by a target directory
		/// definition number.
		/// </summary>
		string _stTargetDirectory;
		/// <summary>
		/// Holds the number parsed from a "$n" TargetFolder, or -1 when the folder is literal.
		/// GetTargetDirectory branches on this being non-negative.
		/// </summary>
		int _nTargetDirectoryId;
		PackagePath _path;
		bool _bIgnoreArchiveFolder;
		/// <summary>
		/// Stays null when the XML has no Overwrite element, and CheckOverwrite then allows
		/// copying.
		/// </summary>
		IOverwrite _overwrite;
		int? _nId;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="element"></param>
		///  <param name="package">The related package. Must not be null!</param>
		///  <exception cref="ArgumentNullException">The argument is null.</exception>
		internal FileItem(XmlElement element, Package package)
		{
			if(element == null)
			{
				throw new ArgumentNullException("element");
			}
			if(package == null)
			{
				throw new ArgumentNullException("package");
			}

			// Any child element not in this list, and any attribute, is rejected before fields are
			// read.
			string[] allowedElements = {"TargetFolder","Path","IgnoreArchiveFolder","Overwrite", "Annotation","Id"};
			XmlHelper.CheckAllowedElementsNoAttributes(element, allowedElements);
			
			XmlElement oFolder = XmlHelper.GetRequiredSingleElement(element, "TargetFolder");
			XmlHelper.CheckAllowedElementsNoAttributes(oFolder);
			this._stTargetDirectory = oFolder.InnerText;

			// A "$n" folder such as "$3" yields id 3 and must name a definition the package knows.
			// If the text after "$" is not an integer, int.Parse throws.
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
			_path = new PackagePath(oPath, package);

			this._stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
			this._bIgnoreArchiveFolder = XmlHelper.GetOptionalBoolElement(element, "IgnoreArchiveFolder", false);

			XmlElement oOverwrite = XmlHelper.GetOptionalSingleElement(element, "Overwrite");
			if(oOverwrite != null)
			{
				string[] allowedOverwriteElements = {"Option","Version"};
				XmlHelper.CheckAllowedElementsNoAttributes(oOverwrite, allowedOverwriteElements);
				
				// Version is optional and is only handed to the version-comparing options. When it
				// is null, CheckOverwrite falls back to the source file's own version.
				Version version = XmlHelper.GetOptionalVersionElement(oOverwrite, "Version", null);
				string overwrite_option = XmlHelper.GetRequiredSingleElement(oOverwrite, "Option").InnerText;
				switch(overwrite_option)
				{
					case "Yes":
						_overwrite = new Overwrite(OverwriteOption.Yes);
						break;
					case "No":
						_overwrite = new Overwrite(OverwriteOption.No);
						break;
					case "TargetVersionSmaller":
						_overwrite = new Overwrite(OverwriteOption.TargetVersionSmaller, version);
						break;
					case "TargetVersionEqual":
						_overwrite = new Overwrite(OverwriteOption.TargetVersionEqual, version);
						break;
					case "TargetVersionGreater":	
						_overwrite = new Overwrite(OverwriteOption.TargetVersionGreater, version);
						break;
					case "TargetVersionSmallerOrEqual":	
						_overwrite = new Overwrite(OverwriteOption.TargetVersionSmallerOrEqual, version);
						break;
					case "TargetVersionGreaterOrEqual":	
						_overwrite = new Overwrite(OverwriteOption.TargetVersionGreaterOrEqual, version);
						break;
					default:
						// Option text is matched case-sensitively, so for example "yes" lands
						// here.
						throw new System.Xml.Schema.XmlSchemaException(string.Format(PackageManagement.Properties.Resources.UnknownValue, overwrite_option, oOverwrite.Name));
				}
			}

			this._nId = XmlHelper.GetOptionalIntElement(element, "Id");
		}

		/// <summary>
		/// Internal Constructor for PropertyGrid.
		/// </summary>
		internal FileItem()
		{
			// default
			this._overwrite = new Overwrite();
			// -1 marks the folder as literal. Together with the default option Yes, a new item
			// copies over any existing file.
			this._nTargetDirectoryId = -1;
		}

		/// <summary>
		/// Gets the effective target directory.
		/// </summary>
		/// <param name="context">Context that contains value of TargetDirectoryDefinition. May only be null if property TargetDirectoryId is -1.</param>
		/// <param name="bExpand">If true removes environment variables. Otherwise return the unexpanded string.</param>
		/// <returns>The effective directory without trailing backslash.</returns>
		public string GetTargetDirectory(IPackageInstallationContext context, bool bExpand)
		{
			// The unexpanded form returns the stored text as is, so a reference comes back as "$3"
			// and no context is needed.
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
				// A reference is resolved only here, at call time, so the same item can install to
				// different places in different contexts.
				stTargetDirectory = context.GetTargetDirectory(_nTargetDirectoryId);
			}
			else
			{
				stTargetDirectory = this._stTargetDirectory;
			}

			System.Diagnostics.Debug.Assert(stTargetDirectory != null);
			// Expansion runs on both literal and resolved folders.
			stTargetDirectory = Common.ExpandEnvironmentVariables(stTargetDirectory);
			return stTargetDirectory;
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.TypeConverter(typeof(PathConverter))]
		[System.ComponentModel.Editor(typeof(PathEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
		[LocalizedDisplayName("PropertyGridFileItemDisplayNameAttributePath")]
		[LocalizedDescription("PropertyGridFileItemDescriptionAttributePath")]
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
				// Anything other than a PackagePath makes this cast throw. The old path is kept so
				// that handlers receive both the old and the new value.
				this._path = (PackagePath)value;

				if(PathChanged != null)
				{
					PathChanged(this, new PathChangedEventArgs(this, oldPath, this._path));
				}
#pragma warning restore 618
			}
		}

		[System.ComponentModel.Browsable(true)]
		[LocalizedDisplayName("PropertyGridFileItemDisplayNameAttributeIgnoreArchiveFolder")]
		[LocalizedDescription("PropertyGridFileItemDescriptionAttributeIgnoreArchiveFolder")]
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
				return ItemKind.File;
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
			return PELTELOR.ElreVia.PackageManagement.Properties.Resources.FileItem;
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

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.TypeConverter(typeof(TargetFolderConverter))]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridFileItemDisplayNameAttributeTargetFolder")]
		[LocalizedDescription("PropertyGridFileItemDescriptionAttributeTargetFolder")]
		public string TargetFolder
		{
			get
			{
				return this._stTargetDirectory;
			}
			set
			{
				int nTargetDirectoryId = -1;
				// Unlike the XML constructor, the setter does not check the number against the
				// package's definitions. Any value not starting with "$", including null, resets
				// the id to -1.
				if(value != null && value.StartsWith("$"))
				{
					nTargetDirectoryId = int.Parse(value.Substring(1));
				}
				this._stTargetDirectory = value;
				this._nTargetDirectoryId = nTargetDirectoryId;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.TypeConverter(typeof(OverwriteConverter))]
		[LocalizedDisplayName("PropertyGridFileItemDisplayNameAttributeOverwrite")]
		[LocalizedDescription("PropertyGridFileItemDescriptionAttributeOverwrite")]
		public IOverwrite Overwrite
		{
			get
			{
				return this._overwrite;
			}
			set
			{
				this._overwrite = value;
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.TypeConverter(typeof(IntConverter))]
		[LocalizedDisplayName("PropertyGridFileItemDisplayNameAttributeId")]
		[LocalizedDescription("PropertyGridFileItemDescriptionAttributeId")]
		public int? Id
		{
			get
			{
				return this._nId;
			}
			set
			{
				this._nId = value;
			}
		}

		/// <summary>
		/// Raises the <see cref="PathChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected virtual void OnPathChanged(PathChangedEventArgs e)
		{
			if(PathChanged != null)
			{
				PathChanged(this, e);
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
			return "ELREVIA_Package_Designer.chm::/PD_File.htm";
		}

		public override string GetDataId(IPackageInstallationContext context)
		{
			// Items are identified by their expanded target path, so two items installing to the
			// same file share an id.
			return GetTargetPath(context);
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			// The source checksum reads the copy already extracted from the archive, so extraction
			// must have happened first.
			return Common.CalculateFileChecksum(this._path.ExtractedLocalPath);
		}

		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(GetTargetPath(context) );
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stTargetPath = GetTargetPath(context);

			// The target file's parent folder is created first so that the copy does not fail on a
			// missing directory.
			string stTargetDir = System.IO.Path.GetDirectoryName(stTargetPath);
			if(!System.IO.Directory.Exists(stTargetDir))
			{
				System.IO.Directory.CreateDirectory(stTargetDir);
			}

			if (CheckOverwrite(this._path.ExtractedLocalPath, stTargetPath))
			{
				PELTELOR.ElreVia.Utilities.AuthFile.Copy(this._path.ExtractedLocalPath, stTargetPath, true);
			}

			bNeedRestart = false;
		}

        public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
        {
            // Overwriting is the same step as creating, so the rules in CheckOverwrite apply here
            // too, and no restart is requested.
            CreateTarget(context, out bNeedRestart);
        }
		
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			string stTargetPath = GetTargetPath(context);

			DirectoryOperation.DeleteFileSync(stTargetPath);

			//remove all empty directories on the path 
			//without len control, because if the dir is empty, a root have to be there
			//which can not be deleted
			string stParentDir = System.IO.Path.GetDirectoryName(stTargetPath);
			// Walks upward, deleting each parent that has become empty. Example: removing
			// C:\T\a\b\x.dll deletes b, then a if it is empty, and stops at the first folder still
			// holding entries.
			while(System.IO.Directory.GetFileSystemEntries(stParentDir).Length == 0)
			{
				DirectoryOperation.DeleteDirectorySync(stParentDir);
				stParentDir = System.IO.Path.GetDirectoryName(stParentDir);
			}

			bNeedRestart = false;
		}

		#endregion

		#region private members

		public string GetTargetPath(IPackageInstallationContext context)
		{
			string sTargetDir = GetTargetDirectory(context, true);

			// With IgnoreArchiveFolder set, only the file name is kept. Example: archive path
			// "bin\tools\x.dll" into "C:\App" gives "C:\App\x.dll" instead of
			// "C:\App\bin\tools\x.dll".
			if(this._bIgnoreArchiveFolder)
			{
				return CombineWithinDirectory(sTargetDir, System.IO.Path.GetFileName(this._path.ArchivePath));
			}

			return CombineWithinDirectory(sTargetDir, this._path.ArchivePath);
		}

		private static string CombineWithinDirectory(string stDirectory, string stRelativePath)
		{
			// When the relative part is rooted, Path.Combine returns it unchanged, and the check
			// below then decides whether it still lies under the directory.
			string stResult = System.IO.Path.Combine(stDirectory, stRelativePath);
			char[] separators = { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
			// Both paths are made absolute, stripped of trailing separators and given exactly one,
			// so "C:\Target" becomes "C:\Target\" and a sibling such as "C:\TargetX\a" does not
			// match by prefix. An empty directory stands for the current directory.
			string stBase = System.IO.Path.GetFullPath(string.IsNullOrEmpty(stDirectory) ? "." : stDirectory).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
			string stFull = System.IO.Path.GetFullPath(stResult).TrimEnd(separators) + System.IO.Path.DirectorySeparatorChar;
			// Example: directory "C:\Target" with "..\x.dll" gives "C:\x.dll\", which does not
			// start with "C:\Target\", so the method throws. "sub\x.dll" passes, and the combined
			// path is returned rather than the normalized one. Case is ignored.
			if(!stFull.StartsWith(stBase, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException(string.Format("The path '{0}' is not located below the target directory '{1}'.", stRelativePath, stDirectory));
			}
			return stResult;
		}

		bool CheckOverwrite(string stExtractedLocalPath, string stTargetPath)
		{
			// If no target exists there is nothing to keep, so the copy goes ahead whatever the
			// option says.
			if(!PELTELOR.ElreVia.Utilities.AuthFile.Exists(stTargetPath))
			{
				// don't care
				return true;
			}

			if(this._overwrite == null)
			{
				// default: yes
				return true;
			}
			
			if(this._overwrite.Option == OverwriteOption.Yes)
			{
				return true;
			}

			if(this._overwrite.Option == OverwriteOption.No)
			{
				return false;
			}

			// A version stays null when the file has no version resource or its FileVersion text
			// is not a form that Version.TryParse accepts.
			System.Version sourceVersion = null;
			System.Version targetVersion = null;

			// A Version from the Overwrite element replaces the source file's own version in the
			// comparison. The target's version always comes from the file on disk.
			if(this._overwrite.Version == null)
			{
				// extract from File
				System.Diagnostics.FileVersionInfo fileVersionInfoSource = System.Diagnostics.FileVersionInfo.GetVersionInfo(stExtractedLocalPath);
				if(fileVersionInfoSource != null && fileVersionInfoSource.FileVersion != null)
				{
					System.Version.TryParse(fileVersionInfoSource.FileVersion, out sourceVersion);
				}
			}
			else
			{
				// directly take from definition
				sourceVersion = this._overwrite.Version;
			}

			System.Diagnostics.FileVersionInfo fileVersionInfoTarget = System.Diagnostics.FileVersionInfo.GetVersionInfo(stTargetPath);
			if(fileVersionInfoTarget != null && fileVersionInfoTarget.FileVersion != null)
			{
				System.Version.TryParse(fileVersionInfoTarget.FileVersion, out targetVersion);
			}

			// Missing versions settle the result before any comparison. If neither version is
			// known, the file is copied. If only the source version is known, it is copied. If
			// only the target version is known, the target is kept.
			if(targetVersion == null && sourceVersion == null)
			{
				// dont't care
				return true;
			}
			else if(targetVersion == null && sourceVersion != null)
			{
				// overwrite
				return true;
			}
			else if(targetVersion != null && sourceVersion == null)
			{
				// don't overwrite
				return false;
			}

			if(this._overwrite.Option == OverwriteOption.TargetVersionSmaller)
			{
				return targetVersion < sourceVersion;
			}
			else if(this._overwrite.Option == OverwriteOption.TargetVersionEqual)
			{
				return targetVersion == sourceVersion;
			}
			else if(this._overwrite.Option == OverwriteOption.TargetVersionGreater)
			{
				return targetVersion > sourceVersion;
			}
			else if(this._overwrite.Option == OverwriteOption.TargetVersionSmallerOrEqual)
			{
				return targetVersion <= sourceVersion;
			}
			else if(this._overwrite.Option == OverwriteOption.TargetVersionGreaterOrEqual)
			{
				return targetVersion >= sourceVersion;
			}
			else
			{
				// Any option not handled above allows the copy.
				return true;
			}
		}

		#endregion

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			string stTargetPath = GetTargetPath(context);
			// Elevation is requested when Common.WriteAccess reports no write access to the target
			// path.
			return !Common.WriteAccess(stTargetPath);
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			// File items report no need for option protection, so the three-argument wrappers
			// always set that flag to false.
			return false;
		}
	}

	/// <summary>
	/// Holds the overwrite rule for a file item. The parameterless constructor defaults to Yes, and
	/// the other constructors leave Version null unless one is given.
	/// </summary>
	[Serializable]
	class Overwrite : IOverwrite
	{
		OverwriteOption _option;
		System.Version _version;

		public Overwrite()
		{
			// default: yes
            this._option = OverwriteOption.Yes;
		}

		public Overwrite(OverwriteOption option)
		{
			this._option = option;
		}

		public Overwrite(OverwriteOption option, System.Version version)
		{
			this._option = option;
			this._version = version;
		}

		[System.ComponentModel.Browsable(true)]
		[LocalizedDisplayName("PropertyGridOverwriteDisplayNameAttributeOption")]
		[LocalizedDescription("PropertyGridOverwriteDescriptionAttributeOption")]
		public OverwriteOption Option
		{
			get
			{
				return this._option;
			}
			set
			{
				this._option = value;
			}
		}
				
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.TypeConverter(typeof(VersionConverter))]
		[LocalizedDisplayName("PropertyGridOverwriteDisplayNameAttributeVersion")]
		[LocalizedDescription("PropertyGridOverwriteDescriptionAttributeVersion")]
		public System.Version Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}		
	}
}
