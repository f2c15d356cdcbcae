/*
 * Describes an installed library by its file path and reads its metadata lazily from a
 * "projectinfo" archive and a "dependencies" text file in the same directory. Each property caches
 * its value on first read, and values given to the longer constructor are used instead of reading
 * project info. Licensing is derived from project-info flags into CodeMeter, OEM or empty license
 * info. Strong-name data is read once from the library file when it is a compiled library.
 * StrongNameInfo holds the resulting token and verification result.
 */
using System;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.LibManObject
{
	public class ManagedLibrary : IManagedLibrary5, IManagedLibrary4, IManagedLibrary3, IManagedLibrary2, IManagedLibrary
	{
		public ManagedLibrary(string stPath)
		{
			if (stPath == null)
				throw new ArgumentNullException("stPath");

			_stPath = stPath;
		}

		public ManagedLibrary(string stPath, string stTitle, Version version, string stCompany, string stDefaultNamespace = null, Guid[] categoryIds = null, ILibraryLicenseInfo requiredLicenseInfo = null)
			: this(stPath)
		{
			_stTitle = stTitle;
			_version = version;
			_stCompany = stCompany;
			_stDefaultNamespace = stDefaultNamespace;
			_categoryIds = categoryIds;
			_requiredLicenseInfo = requiredLicenseInfo;
		}

		public string Path
		{
			get { return _stPath; }
		}
		
		public string DisplayName
		{
			get
			{
				if (_stDisplayName == null)
				{
					string company = Company;
					if (company == null || company.Trim().Length == 0)
						_stDisplayName = string.Format("{0}, {1}", Title, Version);
					else
						_stDisplayName = string.Format("{0}, {1} ({2})", Title, Version, company);
				}
				return _stDisplayName;
			}
		}

		/// <summary>
		/// Loads the project info archive on first access, and the file is closed even when loading
		/// throws. Nothing is cached on failure, so the next access tries again and the exception
		/// reaches the caller.
		/// </summary>
		public IProjectInfoObject ProjectInfo
		{
			get
			{
				if (_projectInfo == null)
				{
					string projectInfoPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_stPath), PROJECTINFO_FILENAME);
					AuthFileStream stream = null;
					try
					{
						stream = AuthFile.OpenRead(projectInfoPath);

						IArchiveReader infoArchive = APEnvironment.CreateBinaryArchiveReader();
						Debug.Assert(infoArchive != null);

						infoArchive.Initialize(stream);
						_projectInfo = (IProjectInfoObject)infoArchive.Load();
					}
					finally
					{
						if (stream != null)
							stream.Close();
					}
				}

				return _projectInfo;
			}
		}

		public string Company
		{
			get
			{
				if (_stCompany == null)
				{
					// A null value from project info is not cached, so the lookup repeats on the
					// next read.
					_stCompany = (string)ProjectInfo.GetValue("Company");
				}
				return _stCompany;
			}
		}

		public string Title
		{
			get
			{
				if (_stTitle == null)
					_stTitle = (string)ProjectInfo.GetValue("Title");
				return _stTitle;
			}
		}

		public Version Version
		{
			get
			{
				if (_version == null)
				{
					// The version is stored in project info as an IVersion and converted here.
					_version = ((IVersion)ProjectInfo.GetValue("Version")).ToVersion();
				}
				return _version;
			}
		}

		public string DefaultNamespace
		{
			get
			{
				if (_stDefaultNamespace == null)
					_stDefaultNamespace = (string)ProjectInfo.GetValue("DefaultNamespace");
				// An empty namespace is cached as an empty string, so it is not read again, but it
				// is reported as null.
				return _stDefaultNamespace == string.Empty ? null : _stDefaultNamespace;
			}
		}

		public IManagedLibraryTargetConstraint TargetConstraint
		{
			get { return null; }
		}

		public string[] Dependencies
		{
			get
			{
				// Each line of the file is one dependency, and empty lines are kept as empty
				// strings. A missing file throws on first access and nothing is cached.
				if (_dependencies == null)
				{
					string dependenciesPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_stPath), DEPENDENCIES_FILENAME);
					using (AuthFileStream stream = AuthFile.OpenRead(dependenciesPath))
					using (StreamReader reader = new StreamReader(stream))
					{
						LList<string> tmpList = new LList<string>();
						string stLine;
						while ((stLine = reader.ReadLine()) != null)
						{
							tmpList.Add(stLine);
						}
						_dependencies = tmpList.ToArray();
					}
				}
				return _dependencies;
			}
		}

		public Guid[] CategoryIds
		{
			get
			{
				if (_categoryIds == null)
					_categoryIds = (Guid[])ProjectInfo.GetValue("LibraryCategoryIds");
				return _categoryIds;
			}
		}

		/// <summary>
		/// Checks the project info file first and throws FileNotFoundException for the first of the
		/// two files that is missing.
		/// </summary>
		internal void AssertValidInstallation()
		{
			string projectInfoPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_stPath), PROJECTINFO_FILENAME);
			string dependenciesPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_stPath), DEPENDENCIES_FILENAME);

			if (!AuthFile.Exists(projectInfoPath))
				throw new FileNotFoundException("Missing file in the library repository", projectInfoPath);
			if (!AuthFile.Exists(dependenciesPath))
				throw new FileNotFoundException("Missing file in the library repository", dependenciesPath);
		}

		/// <summary>
		/// True only when the required license is CodeMeter, so a library that needs OEM licensing
		/// reports false here.
		/// </summary>
		public bool LicenseRequired
		{
			get
			{
				uint firmCode, productCode;

				return GetRequiredLicenseInfo(out firmCode, out productCode);
			}
		}

		public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode)
		{
			string activationUrl, activationMail;

			return GetRequiredLicenseInfo(out firmCode, out productCode, out activationUrl, out activationMail);
		}

		/// <summary>
		/// Any license info that is not CodeMeter, including OEM or none, yields zeros, nulls and
		/// false.
		/// </summary>
		public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode, out string activationUrl, out string activationMail)
		{
			ICodeMeterLibraryLicenseInfo codeMeterInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
			if (codeMeterInfo != null)
			{
				firmCode = codeMeterInfo.FirmCode;
				productCode = codeMeterInfo.ProductCode;
				activationUrl = codeMeterInfo.ActivationUrl;
				activationMail = codeMeterInfo.ActivationMail;
				return true;
			}
			else
			{
				firmCode = 0;
				productCode = 0;
				activationUrl = null;
				activationMail = null;
				return false;
			}
		}

		/// <summary>
		/// Returns false for OEM licensing and for no licensing as well, not just for a failed
		/// CodeMeter check.
		/// </summary>
		public bool CheckLicense()
		{
			ICodeMeterLibraryLicenseInfo codeMeterInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
			if (codeMeterInfo != null)
			{
				return codeMeterInfo.CheckLicense();
			}
			return false;
		}

		public string PublicKeyToken()
		{
			return GetStrongNameInfo().PublicKeyToken;
		}

		public bool IsVerified()
		{
			return GetStrongNameInfo().IsVerified;
		}

		/// <summary>
		/// Caches the result. A path that is not a compiled library gets the default info, with a
		/// null token and verified set to true.
		/// </summary>
		private StrongNameInfo GetStrongNameInfo()
		{
			if (_strongNameInfo == null)
			{
				if (LibraryLoader.IsCompiledLibrary(this.Path))
				{
					using (AuthFileStream authFileStream = AuthFile.OpenRead(this.Path))
					{
						Compression.Zip.ZipFile zipFile = new Compression.Zip.ZipFile(authFileStream);
						_strongNameInfo = new StrongNameInfo(zipFile);
						zipFile.Close();
					}
				}
				else
				{
					_strongNameInfo = new StrongNameInfo();
				}
			}

			return _strongNameInfo;
		}

		/// <summary>
		/// Dongle licensing takes precedence over OEM licensing. If dongle licensing lacks either
		/// code, the OEM flag is checked next, then empty info is used. The empty info is cached so
		/// project info is not read again, but it is reported as null.
		/// </summary>
		public ILibraryLicenseInfo RequiredLicenseInfo
		{
			get
			{
				if (_requiredLicenseInfo == null)
				{
					bool dongleLicensing = ProjectInfo.ContainsValue("ActivateDongleLicensing") && (bool)ProjectInfo.GetValue("ActivateDongleLicensing");
					bool oemLicensing = ProjectInfo.ContainsValue("ActivateOEMLicensing") && (bool)ProjectInfo.GetValue("ActivateOEMLicensing");

					if (dongleLicensing)
					{
						// The codes are stored as int and cast to uint, so a negative value wraps
						// to a large unsigned number.
						uint? firmCode = ProjectInfo.ContainsValue("FirmCode") ? (uint?)((int)ProjectInfo.GetValue("FirmCode")) : null;
						uint? productCode = ProjectInfo.ContainsValue("ProductCode") ? (uint?)((int)ProjectInfo.GetValue("ProductCode")) : null;
						string activationUrl = ProjectInfo.ContainsValue("ActivationUrl") ? ProjectInfo.GetValue("ActivationUrl").ToString() : null;
						string activationMail = ProjectInfo.ContainsValue("ActivationMail") ? ProjectInfo.GetValue("ActivationMail").ToString() : null;
						if (firmCode != null && productCode != null)
						{
							_requiredLicenseInfo = new CodeMeterLibraryLicenseInfo(_stDisplayName, firmCode.Value, productCode.Value, activationUrl, activationMail);
							return _requiredLicenseInfo;
						}
					}

					if (oemLicensing)
					{
						_requiredLicenseInfo = new OEMLibraryLicenseInfo(_stDisplayName);
						return _requiredLicenseInfo;
					}

					_requiredLicenseInfo = new EmptyLibraryLicenseInfo(_stDisplayName);
				}

				return !(_requiredLicenseInfo is EmptyLibraryLicenseInfo) ? _requiredLicenseInfo : null;
			}
		}

		/// <summary>
		/// Both names are resolved against the directory that contains the library path.
		/// </summary>
		public readonly static string PROJECTINFO_FILENAME = "projectinfo";
		public readonly static string DEPENDENCIES_FILENAME = "dependencies";

		private string _stPath = null;
		private string _stTitle;
		private Version _version;
		private string _stCompany;
		private string _stDefaultNamespace;
		private string _stDisplayName;
		private Guid[] _categoryIds;
		private IProjectInfoObject _projectInfo;
		private string[] _dependencies;
		private StrongNameInfo _strongNameInfo;
		private ILibraryLicenseInfo _requiredLicenseInfo;
	}

	/// <summary>
	/// Holds the public key token and verification result read from a library zip by
	/// StrongName.GetInfo. The parameterless constructor stands for a library without a strong
	/// name: the token is null and the library counts as verified.
	/// </summary>
	internal class StrongNameInfo
	{
		public StrongNameInfo(Compression.Zip.ZipFile zipFile)
		{
			string publicKeyToken;
			bool verified;

			StrongName.GetInfo(zipFile, out publicKeyToken, out verified);
			PublicKeyToken = publicKeyToken;
			IsVerified = verified;
		}

		public StrongNameInfo()
		{
			PublicKeyToken = null;
			IsVerified = true;
		}

		public string PublicKeyToken { get; private set; }
		public bool IsVerified { get; private set; }

	}
}
