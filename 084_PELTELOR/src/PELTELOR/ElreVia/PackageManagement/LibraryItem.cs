/*
 * Represents a package entry that carries a library file and installs it into, or removes it from,
 * the managed library repository. The entry is identified by a display name of the form "title,
 * version" or "title, version (company)". That name is read once from the library project's info
 * object and cached. A successful install replaces the cached name with the name the library
 * manager reports. The source checksum hashes the packaged file, and the target checksum hashes
 * the installed library file found by that name. With IPackageInstallationContext7, install and
 * uninstall join a compound operation on the repository and queue a library cache rebuild.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	class LibraryItem
		: AbstractFileBasedItem, ILibraryItem
	{
		/// <summary>
		/// Cached display name; null until DisplayName computes it or CreateTarget stores the
		/// installed library's name.
		/// </summary>
		private String _stDisplayName;

		internal LibraryItem(XmlElement element, Package package)
			: base(element, package)
		{
		}

		public LibraryItem()
		{
		}

		protected override void CheckAllowedElements(XmlElement element)
		{
			// Only Path and Annotation child elements are accepted, and no attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Path", "Annotation" });
		}

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.Library; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Library"; }
		}

		[Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("LibraryItem"); }
		}

		public override string GetKindText()
		{
			return Properties.Resources.LibraryItem;
		}

		/// <summary>
		/// Copies each property descriptor into a CustomPropertyDescriptor without an editor; only
		/// Path gets a description text, all others an empty one.
		/// </summary>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection tmpCol = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach (PropertyDescriptor prop in col)
			{
				String stDescription = String.Empty;
				if (prop.Name == "Path")
				{
					stDescription = PropertyGridStrings.PropertyGridLibraryItemDescriptionAttributePath;
				}
				tmpCol.Add(new CustomPropertyDescriptor(prop, stDescription));
			}

			return tmpCol;
		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Library.htm";
		}

		/// <summary>
		/// The display name doubles as data id, so the first call may open the library file as a
		/// project to compute it.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			return DisplayName;
		}

		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return Common.CalculateFileChecksum(Path.ExtractedLocalPath);
		}

		/// <summary>
		/// Returns null when no library of that display name is installed, so a missing target
		/// yields null rather than a hash.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			IManagedLibraryRepository repository = Common.LibraryRepository;
			IManagedLibrary library = APEnvironment.ManagedLibraryMgr.GetLibrary(repository, DisplayName);
			if (library == null)
			{
				return null;
			}
			return Common.CalculateFileChecksum(APEnvironment.ManagedLibraryMgr.GetFilePath(library));
		}

		/// <summary>
		/// The compound operation is started before installing so the install joins it. A non-null
		/// result overwrites the cached name, so later lookups by DisplayName use the manager's own
		/// name; a null result leaves the cache as it was.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			IManagedLibraryRepository repository = Common.LibraryRepository;
			StartCompoundOperation(context, repository);
			IManagedLibrary library = APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, Path.ExtractedLocalPath, true);
			if (library != null)
			{
				_stDisplayName = library.DisplayName;
			}
			bNeedRestart = false;
		}

		/// <summary>
		/// Acts only for IPackageInstallationContext7: opens a compound operation unless one is
		/// already running for the repository, then queues the library cache for rebuild. This
		/// method never ends the operation.
		/// </summary>
		private void StartCompoundOperation(IPackageInstallationContext context, IManagedLibraryRepository repos)
		{
			if (context is IPackageInstallationContext7)
			{
				if (!APEnvironment.ManagedLibraryMgr.IsInCompoundOperation(repos))
				{
					APEnvironment.ManagedLibraryMgr.BeginCompoundOperation(repos);
				}
				((IPackageInstallationContext7)context).AddCacheForRebuild(KindOfCaches.LibraryRepository);
			}
		}

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);	
		}

		/// <summary>
		/// Uninstalls only when a library with this display name is found; otherwise no compound
		/// operation is started and no cache is queued.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			IManagedLibraryRepository repository = Common.LibraryRepository;
			IManagedLibrary library = APEnvironment.ManagedLibraryMgr.GetLibrary(repository, DisplayName);
			if (library != null)
			{
				StartCompoundOperation(context, repository);
				APEnvironment.ManagedLibraryMgr.UninstallLibrary(repository, library);
			}
			bNeedRestart = false;
		}

		/// <summary>
		/// Opens the library file as a project and reads Title, Version, Company and
		/// IsInterfaceLibrary from its project info object. The project is closed in finally even
		/// if reading throws. Values of another type come back as null, or false for the flag;
		/// Version is converted from IVersion.
		/// </summary>
		private void GetInterfaceLibraryInfo(String path, out String title, out Version version, out String company, out Boolean isInterfaceLibrary)
		{
			Debug.Assert(path != null);

			IProject project = null;

			try
			{
				project = APEnvironment.Engine.Projects.OpenProject(path, new Guid[0]);
				Debug.Assert(project != null);

				IProjectInfoObject infoObj = null;
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
				Debug.Assert(mo != null);
				infoObj = (IProjectInfoObject)mo.Object;
				Debug.Assert(infoObj != null);

				title = infoObj.GetValue("Title") as String;
				version = infoObj.GetValue("Version") is IVersion ? ((IVersion)infoObj.GetValue("Version")).ToVersion() : null;
				company = infoObj.GetValue("Company") as String;
				isInterfaceLibrary = (infoObj != null && infoObj.GetValue("IsInterfaceLibrary") is bool && (bool)infoObj.GetValue("IsInterfaceLibrary"));
			}
			finally
			{
				if (project != null)
				{
					project.Close();
				}
			}
		}

		internal String DisplayName
		{
			get
			{
				if (_stDisplayName == null)
				{
					String title;
					Version version;
					String company;
					Boolean bIsInterFaceLibrary;
					GetInterfaceLibraryInfo(Path.ExtractedLocalPath, out title, out version, out company, out bIsInterFaceLibrary);
					if (company == null || company.Trim().Length == 0)
					{
						_stDisplayName = String.Format("{0}, {1}", title, version);
					}
					else
					{
						_stDisplayName = String.Format("{0}, {1} ({2})", title, version, company);
					}
				}
				Debug.Assert(_stDisplayName != null);
				return _stDisplayName;
			}
		}

		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}

		protected override Boolean NeedOptionProtection(IPackageInstallationContext context)
		{
			return false; // Nothing to do with the file system
		}

	}
}
