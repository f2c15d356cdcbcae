using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The library manager: the library repositories of this machine, in the order in which
	/// libraries are looked up. The system repository ("Managed Libraries" of the installation)
	/// comes first unless the user moved it; the user's repositories are kept in the user's
	/// options (OptionsHelper.Repositories). Libraries are installed into, listed from, found in
	/// and removed from the repositories; the library profiles and the documentation of the
	/// installed libraries hang off it too.
	/// </summary>
	[TypeGuid("{2846ad45-4ab1-4511-8fb7-fa0376c588d6}")]
	[SystemInterface("PELTELOR.ElreVia.LibManObject.IManagedLibraryManager")]
	public class ManagedLibraryManager : IManagedLibraryManager11
	{
		private List<AbstractManagedLibraryRepository> _repositories;
		private readonly LibraryProfileManager _libraryProfileMgr = new LibraryProfileManager();
		private readonly DocumentationProvider _documentationProvider = new DocumentationProvider();

		public ManagedLibraryManager()
		{
			InterprocessReliableRepositoryEvents.Installed += OnReliableInstalled;
			InterprocessReliableRepositoryEvents.Uninstalled += OnReliableUninstalled;
		}

		public event EventHandler<GlobalManagedLibraryEventArgs> Installed;

		public event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

		private List<AbstractManagedLibraryRepository> Repositories
		{
			get
			{
				if (_repositories == null)
				{
					List<AbstractManagedLibraryRepository> repositories = OptionsHelper.Repositories.OfType<AbstractManagedLibraryRepository>().ToList();
					if (!repositories.Any(r => r is SystemManagedLibraryRepository))
						repositories.Insert(0, new SystemManagedLibraryRepository());
					foreach (AbstractManagedLibraryRepository repository in repositories)
						Attach(repository);
					_repositories = repositories;
				}
				return _repositories;
			}
		}

		private void Attach(AbstractManagedLibraryRepository repository)
		{
			repository.Installed += OnRepositoryInstalled;
			repository.Uninstalled += OnRepositoryUninstalled;
		}

		private void Detach(AbstractManagedLibraryRepository repository)
		{
			repository.Installed -= OnRepositoryInstalled;
			repository.Uninstalled -= OnRepositoryUninstalled;
		}

		private void SaveRepositories()
		{
			OptionsHelper.Repositories = new ArrayList(Repositories);
		}

		private static AbstractManagedLibraryRepository Cast(IManagedLibraryRepository repository)
		{
			if (repository == null)
				throw new ArgumentNullException("repository");
			AbstractManagedLibraryRepository result = repository as AbstractManagedLibraryRepository;
			if (result == null)
				throw new ArgumentException("The repository is not one of the library manager.", "repository");
			return result;
		}

		private void OnRepositoryInstalled(object sender, ManagedLibraryEventArgs e)
		{
			if (Installed != null)
				Installed(this, new GlobalManagedLibraryEventArgs(e.Library, e.Repository));
		}

		private void OnRepositoryUninstalled(object sender, ManagedLibraryEventArgs e)
		{
			if (Uninstalled != null)
				Uninstalled(this, new GlobalManagedLibraryEventArgs(e.Library, e.Repository));
		}

		private void OnReliableInstalled(object sender, ReliableRepositoryEventArgs e)
		{
			if (_repositories != null)
				foreach (AbstractManagedLibraryRepository repository in _repositories.ToArray())
					repository.HandleInstalled(e);
		}

		private void OnReliableUninstalled(object sender, ReliableRepositoryEventArgs e)
		{
			if (_repositories != null)
				foreach (AbstractManagedLibraryRepository repository in _repositories.ToArray())
					repository.HandleUninstalled(e);
		}

		#region Repositories

		public int RepositoryCount
		{
			get { return Repositories.Count; }
		}

		public IManagedLibraryRepository[] GetAllRepositories()
		{
			return Repositories.ToArray();
		}

		/// <summary>A repository of the user, in the folder, at the position (clamped to the list).</summary>
		public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName)
		{
			UserDefinedManagedLibraryRepository repository = new UserDefinedManagedLibraryRepository(stRootFolder, stName);
			// A new repository is made in its folder: a folder that is not there yet is created.
			Directory.CreateDirectory(stRootFolder);
			Repositories.Insert(Math.Max(0, Math.Min(nIndex, Repositories.Count)), repository);
			Attach(repository);
			SaveRepositories();
			return repository;
		}

		/// <summary>Takes the repository off the list; with bDestroy its folder is deleted too.</summary>
		public void RemoveRepository(IManagedLibraryRepository repository, bool bDestroy)
		{
			AbstractManagedLibraryRepository repos = Cast(repository);
			if (!Repositories.Remove(repos))
				throw new ArgumentException("The repository is not in the list.", "repository");
			Detach(repos);
			SaveRepositories();
			if (bDestroy)
				repos.Destroy();
		}

		public void MoveRepository(IManagedLibraryRepository repository, int nIndex)
		{
			AbstractManagedLibraryRepository repos = Cast(repository);
			if (!Repositories.Remove(repos))
				throw new ArgumentException("The repository is not in the list.", "repository");
			Repositories.Insert(Math.Max(0, Math.Min(nIndex, Repositories.Count)), repos);
			SaveRepositories();
		}

		public IManagedLibraryRepository GetRepository(ERepositoryType type)
		{
			if (type == ERepositoryType.Workspace)
			{
				AbstractManagedLibraryRepository user = Repositories.FirstOrDefault(r => r is UserDefinedManagedLibraryRepository);
				if (user != null)
					return user;
			}
			return Repositories.FirstOrDefault(r => r is SystemManagedLibraryRepository) ?? Repositories.FirstOrDefault();
		}

		/// <summary>Whether the folder can be taken as a repository; the messages tell why not.</summary>
		public bool CheckConsistency(string stRootFolder, out string[] messages)
		{
			return new UserDefinedManagedLibraryRepository(stRootFolder, stRootFolder).CheckConsistency(out messages);
		}

		public void BeginCompoundOperation(IManagedLibraryRepository repository)
		{
			Cast(repository).BeginCompoundOperation();
		}

		public void EndCompoundOperation(IManagedLibraryRepository repository)
		{
			Cast(repository).EndCompoundOperation();
		}

		public bool IsInCompoundOperation(IManagedLibraryRepository repository)
		{
			return Cast(repository).IsInCompoundOperation;
		}

		#endregion

		#region Libraries

		public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repository)
		{
			return Cast(repository).GetAllLibraries();
		}

		/// <summary>
		/// The libraries of all available repositories; a display name that stands in several is
		/// taken from the first. Without bAllVersions only the newest version of each title and
		/// company.
		/// </summary>
		public IManagedLibrary[] GetAllLibraries(bool bAllVersions)
		{
			Dictionary<string, IManagedLibrary> libraries = new Dictionary<string, IManagedLibrary>(StringComparer.OrdinalIgnoreCase);
			foreach (AbstractManagedLibraryRepository repository in Repositories.ToArray())
			{
				if (!repository.CheckAvailability(false))
					continue;
				foreach (IManagedLibrary library in repository.GetAllLibraries())
				{
					string stKey = bAllVersions ? library.DisplayName : library.Title + "|" + library.Company;
					IManagedLibrary known;
					if (!libraries.TryGetValue(stKey, out known) || (!bAllVersions && library.Version > known.Version))
						libraries[stKey] = library;
				}
			}
			return libraries.Values.ToArray();
		}

		public IManagedLibrary GetLibrary(IManagedLibraryRepository repository, string stDisplayName)
		{
			return Cast(repository).GetLibrary(stDisplayName);
		}

		public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repository)
		{
			return FindLibrary(null, stDisplayName, out repository);
		}

		/// <summary>
		/// The library with the display name ("Title, Version (Company)", the version may be "*"
		/// for the newest) from the first available repository that has it, or null.
		/// </summary>
		public IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string stDisplayName, out IManagedLibraryRepository repository)
		{
			repository = null;
			string stTitle, stCompany;
			AbstractVersion version;
			if (string.IsNullOrEmpty(stDisplayName) || !Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany))
				return null;
			foreach (AbstractManagedLibraryRepository repos in Repositories.ToArray())
			{
				if (!repos.CheckAvailability(false))
					continue;
				IManagedLibrary library = repos.GetLibrary(stDisplayName);
				if (library != null)
				{
					repository = repos;
					return library;
				}
			}
			return null;
		}

		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, string stPath, bool bOverwrite)
		{
			return Cast(repository).InstallLibrary(stPath, bOverwrite);
		}

		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, string stPath, QueryOverwriteDelegate queryOverwriteCallback)
		{
			return Cast(repository).InstallLibrary(stPath, queryOverwriteCallback);
		}

		public void UninstallLibrary(IManagedLibraryRepository repository, IManagedLibrary library)
		{
			Cast(repository).UninstallLibrary(library);
		}

		/// <summary>The file of the library in the first repository that has it, or null.</summary>
		public string GetFilePath(IManagedLibrary library)
		{
			if (library == null)
				throw new ArgumentNullException("library");
			foreach (AbstractManagedLibraryRepository repository in Repositories.ToArray())
			{
				if (!repository.CheckAvailability(false))
					continue;
				string stPath = repository.GetFilePath(library);
				if (stPath != null)
					return stPath;
			}
			return null;
		}

		/// <summary>The compiled or the source file of the library, or null when it has not that one.</summary>
		public string GetFilePath(IManagedLibrary library, bool bCompiled)
		{
			string stPath = GetFilePath(library);
			if (stPath == null)
				return null;
			string[] patterns = bCompiled ? new[] { "*.compiled-library-ge33", "*.compiled-library" } : new[] { "*.library" };
			foreach (string stPattern in patterns)
			{
				string[] files = Directory.GetFiles(Path.GetDirectoryName(stPath), stPattern);
				if (files.Length > 0)
					return files[0];
			}
			return null;
		}

		public ILibraryCategory GetLibraryCategory(Guid categoryId)
		{
			foreach (AbstractFileBasedManagedLibraryRepository repository in Repositories.OfType<AbstractFileBasedManagedLibraryRepository>().ToArray())
			{
				if (!repository.CheckAvailability(false))
					continue;
				ILibraryCategory category = repository.GetLibraryCategories().FirstOrDefault(c => c.Id == categoryId);
				if (category != null)
					return category;
			}
			return null;
		}

		/// <summary>Libraries that the library profiles' blacklist names go into quarantine in their repository.</summary>
		public void MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback)
		{
			ILibraryProfileBlacklist blacklist = _libraryProfileMgr.Blacklist;
			foreach (AbstractManagedLibraryRepository repository in Repositories.ToArray())
			{
				if (!repository.CheckAvailability(false))
					continue;
				foreach (IManagedLibrary library in repository.GetAllLibraries())
				{
					if (blacklist.Contains(library.DisplayName))
						repository.MoveLibraryIntoQuarantine(library);
				}
			}
		}

		/// <summary>The libraries of the first repository as the library browser lists them (null while incomplete).</summary>
		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool bNewestVersionsOnly)
		{
			AbstractFileBasedManagedLibraryRepository repository = Repositories.OfType<AbstractFileBasedManagedLibraryRepository>().FirstOrDefault(r => r.CheckAvailability(false));
			return repository != null ? repository.GetLibraryBrowser(callback, bNewestVersionsOnly, true) : null;
		}

		public void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			SavePrimaryProjectAsCompiledLibrary(stPath, null, null, null);
		}

		/// <summary>
		/// Writes the primary project as it is saved, with the profile given (else its own), and its
		/// language model as the auxiliary entry __languagemodel: the compiler's signatures of its
		/// objects, each with its variables, as text; signed with the strong name when one is given.
		/// </summary>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, object options, RSA strongName)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null || !APEnvironment.ObjectMgr.ExistsObject(project.Handle, Common.GUID_PROJECTINFOOBJECT))
				throw new ManagedLibraryNoProjectInfoException();
			StringBuilder languageModel = new StringBuilder();
			foreach (ISignature signature in APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty).AllSignatures)
			{
				languageModel.AppendLine(signature.POUType + " " + signature.Name);
				foreach (IVariable variable in signature.All)
					languageModel.AppendLine("\t" + variable.Name + " : " + variable.CompiledType);
			}
			using (ChunkedMemoryStream saved = new ChunkedMemoryStream())
			using (MemoryStream lmStream = new MemoryStream(Encoding.UTF8.GetBytes(languageModel.ToString())))
			using (ChunkedMemoryStream profileStream = new ChunkedMemoryStream())
			using (FileStream file = File.Create(stPath))
			{
				APEnvironment.ObjectMgr.SaveProject(project.Handle, saved, stPath);
				saved.Position = 0;
				ZipFile zipFile = new ZipFile(saved);
				ZipOutputStream zipStream = new ZipOutputStream(file);
				foreach (ZipEntry entry in zipFile)
				{
					if ((profile != null && string.Equals(entry.Name, "PROFILE7.auxiliary", StringComparison.OrdinalIgnoreCase))
						|| string.Equals(entry.Name, "__languagemodel.auxiliary", StringComparison.OrdinalIgnoreCase))
						continue;
					zipStream.PutNextEntry(new ZipEntry(entry));
					using (Stream input = zipFile.GetInputStream(entry))
						input.CopyTo(zipStream);
				}
				zipFile.Close();
				ImplementedCompiledLibrarySavingEventArgs e = new ImplementedCompiledLibrarySavingEventArgs(zipStream, project.Handle, stPath, false, profile, null, strongName);
				if (profile != null)
				{
					IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
					writer.Initialize(profileStream, Encoding.Unicode);
					writer.Save(new ProfileInformation(APEnvironment.ProfileName, profile));
					profileStream.Position = 0;
					e.PutAuxiliaryFileEntry("PROFILE7", profileStream);
				}
				e.PutAuxiliaryFileEntry("__languagemodel", lmStream);
				e.FinishCallbackIfNeeded();
				if (strongName != null)
				{
					lmStream.Position = 0;
					StrongName.Sign(zipStream, lmStream, strongName);
				}
				zipStream.Finish();
			}
		}

		/// <summary>The key pair of a strong name key file (a key blob), to sign compiled libraries with.</summary>
		public RSA LoadStrongNameFile(string stPath)
		{
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.ImportCspBlob(File.ReadAllBytes(stPath));
			return rsa;
		}

		#endregion

		public ILibraryProfileManager LibraryProfileMgr
		{
			get { return _libraryProfileMgr; }
		}

		public ILibraryDocumentationProvider DocumentationProvider
		{
			get { return _documentationProvider; }
		}
	}
}
