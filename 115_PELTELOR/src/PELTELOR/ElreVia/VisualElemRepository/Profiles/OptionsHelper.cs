namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;

	using PELTELOR.ElreVia.Utilities;
	using WorkspaceObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Options;

	#endregion

	/// <summary>
	/// Helper class to deal with options (save e.g.)
	/// </summary>
	class OptionsHelper
	{
		private const string ACTIVE_PROFILE_KEY = "ActiveVisuProfile";
		private const string ACTIVE_EXTENSIONS_KEY = "ActiveVisuExtensions";
		private const string LIBRARIES_TO_ADD_KEY = "LibrariesToAdd";
		/// <summary>
		/// These key names are persisted in project and user options, so renaming any of them loses
		/// existing settings.
		/// </summary>
		private const string DONTASKFORPROFILEASSIGNMENT = "DontAskForProfileAssignInExistingProject";

		/// <summary>
		/// The same subkey name is used under the SOFTWARE_User, Project and ProjectUser roots;
		/// changing it hides every value already stored.
		/// </summary>
		internal const string SUB_KEY = "{40450F57-0AA3-4216-96F3-5444ECB29763}";

		#region properties accessing profile device options

		/// <summary>
		/// Gets the active visualization profile (can be formaly known or unknown profile) for the project.	Valid is 
		/// 	- empty (no profile is known, but old device info is set since its active visu profile is set reference)
		/// 	- known profile (profile exists like 0x99 changes are possible)
		/// 	- unknown profile (profile does not exist, e.g. 0x7F000000 cannot change project)
		/// 
		///	If it should be checked if a project had a valid profile assigned use
		/// 
		///	  Null != (IVisualizationProfileInfo) OptionsHelper.ActiveProfile
		///
		///	If the information are not present (e.g. profile not added to the project) null is returned.
		/// </summary>
		public static IVisualizationProfile ActiveProfile
		{
			get	{ return LoadProfileFromOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY); }
		}

		/// <summary>
		/// Gets the base64 encoded string of the archived active visualization profile. This is helpfull to check if
		/// an active profile is baset on a previous installed version of ElreVia.
		/// </summary>
		/// <remarks>
		/// This is needed for instance to check if a project is compatible with a device meaning the visualization profile
		/// is known.
		/// </remarks>
		public static string ActiveProfileRawValue
		{
			get { return LoadProfileRawValueFromOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY); }
		}

		/// <summary>
		/// Gets the active extensions for the visualization device profile (can be formaly known or unknown profile) for the project.	
		/// Valid is 
		///		- null (no extensions is known, but old device info is set since its active visu extension is set reference)
		/// 	- known profile Array (profile exists like 0x99 changes are possible)
		/// 	- unknown profile Array(profile or extension does not exist, e.g. 0x7F000000 cannot change project)
		/// </summary>
		public static IVisualizationProfile[] ActiveExtensions
		{
			get { return LoadExtensionsFromOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY); }
		}

		/// <summary>
		/// Gets the base64 encoded strings of the archived active visualization profiles. This is helpfull to check if
		/// an active profile is baset on a previous installed version of ElreVia.
		/// </summary>
		/// <remarks>
		/// This is needed for instance to check if a project is compatible with a device meaning the visualization profiles
		/// are known.
		/// </remarks>
		public static string ActiveExtensionsRawValue
		{
			get { return LoadExtensionsRawValueFromOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY); }
		}

		#endregion

		#region methods accessing profile device options
		/// <summary>
		/// Determines whether the workspace object of the primary project may be modified.
		/// </summary>
		/// <returns>
		/// true if a valid project property object can be manipulated; otherwise, false.
		/// </returns>
		public static bool IsGetOptionsObjectToModify()
		{
			// Only a read handle is taken here, so asking the question does not itself open the
			// object for modification.
			IMetaObject moWorkspace = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle,	Guids.WorkspaceObject);
			return APEnvironment.ObjectMgr.IsObjectToModify(moWorkspace);
		}

		/// <summary>
		/// The caller gets the object opened for modification and passes it to SetActiveProfile or
		/// SetActiveExtensions.
		/// </summary>
		public static IMetaObject GetOptionsObjectToModify()
		{
			IMetaObject moWorkspace = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guids.WorkspaceObject);
			return moWorkspace;
		}

		/// <summary>
		/// Sets the active profile (can be formaly known or unknown profile) for the project.	Valid is 
		/// 	- known profile (profile exists like 0x99 changes are possible)
		/// 	- unknown profile (profile does not exist, e.g. 0x7F000000 cannot change project)
		/// </summary>
		/// <param name="profile">IVisualizationProfile possible ro be (known | unknown)</param>
		public static void SetActiveProfile(IVisualizationProfile profile, IMetaObject moWorkspace)
		{
			if (moWorkspace == null)
			{
				throw new ArgumentNullException("moWorkspace");
			}

			if (!(moWorkspace.Object is IWorkspaceObject))
			{
				throw new ArgumentException("moWorkspace");
			}

			// write via archive
			IWorkspaceObject wo = (IWorkspaceObject) moWorkspace.Object;

			// save to options for own project
			SaveProfileToOptions(GetProjectOptionKey(), ACTIVE_PROFILE_KEY, profile);

			// set binary
			ChunkedMemoryStream cms = new ChunkedMemoryStream();
			APEnvironment.OptionStorage.Save(OptionRoot.Project, cms);
			// This replaces the workspace object's whole option block, not just this key, so every
			// other project-level option is rewritten from the current storage as well.
			wo.OptionData = cms.ToArray();
		}

		/// <summary>
		/// Sets the active extensions for the visualization profile (can be formaly known or unknown profile) for the project.	
		/// Valid is 
		/// 	- known profile Array (profile exists like 0x99 changes are possible)
		/// 	- unknown profile Array(profile or extension does not exist, e.g. 0x7F000000 cannot change project)
		/// </summary>
		/// <param name="extensions">List of IVisualizationProfile Interfaces possible ro be (0 | known | unknown)</param>
		public static void SetActiveExtensions(IVisualizationProfile[] extensions, IMetaObject moWorkspace)
		{
			if (moWorkspace == null)
			{
				throw new ArgumentNullException("moWorkspace");
			}

			if (!(moWorkspace.Object is IWorkspaceObject))
			{
				throw new ArgumentException("moWorkspace");
			}

			// write via archive
			IWorkspaceObject wo = (IWorkspaceObject) moWorkspace.Object;

			// save to options for own project
			SaveExtensionsToOptions(GetProjectOptionKey(), ACTIVE_EXTENSIONS_KEY, extensions);

			// set binary
			ChunkedMemoryStream cms = new ChunkedMemoryStream();
			APEnvironment.OptionStorage.Save(OptionRoot.Project, cms);
			wo.OptionData = cms.ToArray();
		}

		/// <summary>
		/// Property stores in option storage at project level, whether to ask for assigning a visu profile when opening
		/// an existing project not having a profile assigned yet.
		/// </summary>
		public static bool DontAskForProfileAssignInExistingProject
		{
			get
			{
				IOptionKey key = GetProjectUserOptionKey();

				// An absent value, or one stored with a type other than bool, counts as false, so
				// the question is asked by default.
				if (key == null || !key.HasValue(DONTASKFORPROFILEASSIGNMENT, typeof(bool)))
				{
					return false;
				}

				return (bool) key[DONTASKFORPROFILEASSIGNMENT];
			}
			set
			{
				// Stored under ProjectUser, so the flag is kept per user and project and is not
				// part of the project option block copied into the workspace object.
				IOptionKey key = GetProjectUserOptionKey();
				key[DONTASKFORPROFILEASSIGNMENT] = value;
			}
		}
		#endregion

		#region private methods accessing profile device options

		private static string LoadProfileRawValueFromOptions(IOptionKey key, string stValue)
		{
			// A value stored with a type other than string is treated as absent and gives null.
			if (key != null && key.HasValue(stValue, typeof (string)))
			{
				return (string) key[stValue];
			}

			return null;
		}

		/// <summary>
		/// Loads the archived profile from the options.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="stValue"></param>
		/// <returns>IVisualizationProfile, possible to have a valid archive or an archive when opening a project for instance, otherwise null</returns>
		private static IVisualizationProfile LoadProfileFromOptions(IOptionKey key, string stValue)
		{
			string archive = LoadProfileRawValueFromOptions(key, stValue);

			if (archive != null)
			{
				// needed on exception (archive has moved from another project)
				try
				{
					return new ArchiveAsStringWrapper(archive).LoadedObject as IVisualizationProfile;
				}
				catch
				{
				}
			}

			return null;
		}

		private static string LoadExtensionsRawValueFromOptions(IOptionKey key, string stValue)
		{
			// A missing count, or one not stored as int, means no extensions were saved, and null
			// is returned instead of an empty string.
			if (key != null && key.HasValue(stValue + "Length", typeof (int)))
			{
				try
				{
					StringBuilder sb = new StringBuilder();
					int count = (int) key[stValue + "Length"];

					for (int i = 0; i < count; i++)
					{
						// The raw value is the plain concatenation of every entry's base64 text
						// with no separator, so it is only good for comparing whole values, not
						// for splitting back into entries.
						sb.Append((string) key[stValue + "_" + i]);
					}
					return sb.ToString();
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Loads the archived extensions from the options.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="stValue"></param>
		/// <returns>array of IVisualizationProfile or an array when opening a project for instance, otherwise null</returns>
		private static IVisualizationProfile[] LoadExtensionsFromOptions(IOptionKey key, string stValue)
		{
			if (key != null && key.HasValue(stValue + "Length", typeof (int)))
			{
				try
				{
					List<IVisualizationProfile> lstExtensions = new List<IVisualizationProfile> ();
					int count = (int) key[stValue + "Length"];

					for (int i = 0; i < count; i++)
					{
						// Each entry is read as a string and unarchived; one missing or unreadable
						// entry aborts the whole array and the method returns null, never a
						// partial array. An entry that loads as something other than
						// IVisualizationProfile becomes a null element.
						lstExtensions.Add(new ArchiveAsStringWrapper((string) key[stValue + "_" + i]).LoadedObject as IVisualizationProfile);
					}

					return lstExtensions.ToArray();
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Save a streamed params element to options
		/// </summary>
		/// <param name="key">the option key to write to</param>
		/// <param name="stValue">the name of the value property</param>
		/// <param name="profile">the element to save</param>
		private static void SaveProfileToOptions(IOptionKey key, string stValue, IVisualizationProfile profile)
		{
			Debug.Assert(key != null);
			Debug.Assert(stValue != null);

			// A null profile throws ArgumentNullException from the wrapper before the key is
			// touched, so the old value is kept.
			key[stValue] = new ArchiveAsStringWrapper(profile).SerializeString;
		}

		/// <summary>
		/// Save a streamed params array to options
		/// </summary>
		/// <param name="key">the option key to write to</param>
		/// <param name="stValue">the name of the value property</param>
		/// <param name="extensions">the extensions to save</param>
		private static void SaveExtensionsToOptions(IOptionKey key, string stValue, IVisualizationProfile[] extensions)
		{
			Debug.Assert(key != null);
			Debug.Assert(stValue != null);

			// Layout is a count plus numbered entries: three extensions give
			// "ActiveVisuExtensionsLength" = 3 and "ActiveVisuExtensions_0" through "_2". Entries
			// with an index at or above a smaller new count stay in storage, but are never read
			// because readers stop at the count.
			key[stValue + "Length"] = extensions.Length;

			// A null element makes the ArchiveAsStringWrapper constructor throw, after the count
			// and earlier entries have already been written; a null array throws at the Length
			// read before anything is written.
			for (int i = 0; i < extensions.Length; i++)
			{
				IVisualizationProfile profile = extensions[i];
				key[stValue + "_" + i] = new ArchiveAsStringWrapper(profile).SerializeString;
			}
		}
		#endregion

		#region repository sources

		private const string REPOSITORY_SOURCES_KEY = "RepositorySources";

		/// <summary>
		/// Reads the repository sources stored in the user options (a count and numbered archived
		/// sources, as the extensions are stored); null when none are stored.
		/// </summary>
		public static RepositorySourceCollection LoadRepositorySources()
		{
			IOptionKey key = GetUserOptionKey();
			if (key == null || !key.HasValue(REPOSITORY_SOURCES_KEY + "Length", typeof(int)))
			{
				return null;
			}

			RepositorySourceCollection coll = new RepositorySourceCollection();
			int count = (int) key[REPOSITORY_SOURCES_KEY + "Length"];
			for (int i = 0; i < count; i++)
			{
				RepositorySource src = new ArchiveAsStringWrapper((string) key[REPOSITORY_SOURCES_KEY + "_" + i]).LoadedObject as RepositorySource;
				if (src != null)
				{
					coll.AddLoaded(src);
				}
			}
			return coll;
		}

		public static void StoreRepositorySources(RepositorySourceCollection sources)
		{
			Debug.Assert(sources != null);

			IOptionKey key = GetUserOptionKey();
			key[REPOSITORY_SOURCES_KEY + "Length"] = sources.Count;
			for (int i = 0; i < sources.Count; i++)
			{
				key[REPOSITORY_SOURCES_KEY + "_" + i] = new ArchiveAsStringWrapper((RepositorySource) sources[i]).SerializeString;
			}
		}
		#endregion

		#region option keys

		/// <summary>
		/// Key used to store configurations within ElreVia options
		/// </summary>
		private static IOptionKey GetUserOptionKey()
		{
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.SOFTWARE_User).CreateSubKey(SUB_KEY);
		}

		/// <summary>
		/// Key used to store configurations within ElreVia options
		/// </summary>
		internal static IOptionKey GetProjectOptionKey()
		{
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
		}

		/// <summary>
		/// Key used to store configurations within ElreVia options
		/// </summary>
		private static IOptionKey GetProjectUserOptionKey()
		{
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY);
		}

		#endregion

		private class ArchiveAsStringWrapper
		{
			public ArchiveAsStringWrapper(IArchivable objToSave)
			{
				if (objToSave == null)
				{
					throw new ArgumentNullException("objToSave");
				}

				_objToSave = objToSave;
			}

			public ArchiveAsStringWrapper(string stSerialized)
			{
				if (stSerialized == null)
				{
					throw new ArgumentNullException("stSerialized");
				}

				// Exactly one of the two fields is set per instance; which constructor ran decides
				// whether LoadedObject or SerializeString may be used, and the other getter throws
				// InvalidOperationException.
				_stSerializeString = stSerialized;
			}

			public IArchivable LoadedObject
			{
				get
				{
					if (_stSerializeString == null)
					{
						throw new InvalidOperationException("no string for loading assigned");
					}

					// The text is base64 of the binary archive written by SerializeString;
					// malformed base64 throws FormatException here, which the callers in this
					// class swallow and turn into a null result.
					byte[] bytes = Convert.FromBase64String(_stSerializeString);
					IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
					ChunkedMemoryStream cms = new ChunkedMemoryStream(bytes);
					ar.Initialize(cms);

					return ar.Load();
				}
			}

			public string SerializeString
			{
				get
				{
					if (_objToSave == null)
					{
						throw new InvalidOperationException("ob object for saving assigned");
					}

					IArchiveWriter aw = APEnvironment.CreateBinaryArchiveWriter();
					ChunkedMemoryStream cms = new ChunkedMemoryStream();
					aw.Initialize(cms, Encoding.UTF8);
					aw.Save(_objToSave);

					// Base64 keeps the binary archive storable as a plain string option value and
					// round-trips exactly through Convert.FromBase64String in LoadedObject.
					return Convert.ToBase64String(cms.ToArray());
				}
			}

			private IArchivable _objToSave;

			private string _stSerializeString;
		}
	}
}
