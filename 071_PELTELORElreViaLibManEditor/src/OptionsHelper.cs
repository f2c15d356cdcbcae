/*
 * Reads and writes the library manager editor's settings in the option storage, under one fixed
 * subkey below the personal, project-user or machine root. Each getter checks HasValue with the
 * expected type before casting, so a missing or wrongly typed entry gives a default instead of an
 * exception. Settings for the find-library dialog sit one level deeper, in a subkey per
 * caller-supplied GUID, so each dialog identity keeps its own values. The key helpers call
 * CreateSubKey on every access instead of caching a key. The find pick list is kept most-recent
 * first and capped at 16 entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManEditor
{
	internal static class OptionsHelper
	{
		#region library download options

		public static bool LibraryDownloadNotSupported
		{
			get
			{
				// Read from the machine root and has no setter; false when the entry is absent or
				// is not a bool.
				return MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_NOT_SUPPORTED, typeof(bool)) && (bool)MachineOptionKey[LIBRARY_DOWNLOAD_NOT_SUPPORTED];
			}
		}
		
		public static string LibraryDownloadDefaultServer
		{
			get
			{
				// When the machine root holds no string, the built-in server address below is
				// returned instead.
				if (MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_DEFAULT_SERVER, typeof(string)))
				{
					return (string)MachineOptionKey[LIBRARY_DOWNLOAD_DEFAULT_SERVER];
				}
				else
				{
					return "https://store.library-host.example/Libs/";
				}
			}
		}

		public static ArrayList LibraryDownloadServers
		{
			get
			{
				// A stored list wins even when it is empty; the default server is used only when
				// no list is stored at all.
				if (OptionKey.HasValue(LIBRARY_DOWNLOAD_SERVERS, typeof(ArrayList)))
				{
					return (ArrayList)OptionKey[LIBRARY_DOWNLOAD_SERVERS];
				}

				// This fallback list is built fresh on each read and is not written back. It holds
				// the default server only if that string is not blank, otherwise it is empty.
				ArrayList servers = new ArrayList();

				string defaultServer = LibraryDownloadDefaultServer;
				if (!String.IsNullOrWhiteSpace(defaultServer))
				{
					servers.Add(defaultServer);
				}

				return servers;
			}
			set
			{
				// Once written, later reads return this personal list and no longer fall back to
				// the default server.
				OptionKey[LIBRARY_DOWNLOAD_SERVERS] = value;
			}
		}

		#endregion


		#region find library dialog options

        /// <summary>
        /// Returns null when this persistency key has no string stored; the subkey is opened
        /// through GetOptionKey on each call.
        /// </summary>
        public static string GetCompanyFilter(Guid persistencyKey)
		{
            if (GetOptionKey(persistencyKey).HasValue(COMPANY_FILTER, typeof(string)))
			{
                return (string)GetOptionKey(persistencyKey)[COMPANY_FILTER];
			}
            return null;
		}

        public static void SetCompanyFilter(Guid persistencyKey, string stCompanyFilter)
        {
            (GetOptionKey(persistencyKey))[COMPANY_FILTER] = stCompanyFilter;
        }

        public static bool GetGroupByCategory(Guid persistencyKey)
		{
            if (GetOptionKey(persistencyKey).HasValue(GROUP_BY_CATEGORY, typeof(bool)))
			{
                return (bool)GetOptionKey(persistencyKey)[GROUP_BY_CATEGORY];
			}
			// Grouping by category defaults to on when nothing is stored.
			return true;
		}

        public static void SetGroupByCategory(Guid persistencyKey, bool bGroupByCategory)
        {
            (GetOptionKey(persistencyKey))[GROUP_BY_CATEGORY] = bGroupByCategory;
        }

        public static bool GetExpertMode(Guid persistencyKey)
		{
            if (GetOptionKey(persistencyKey).HasValue(EXPERT_MODE, typeof(bool)))
			{
                return (bool)GetOptionKey(persistencyKey)[EXPERT_MODE];
			}
			// Expert mode defaults to off when nothing is stored.
			return false;
		}

        public static void SetExpertMode(Guid persistencyKey, bool bExpertMode)
        {
            (GetOptionKey(persistencyKey))[EXPERT_MODE] = bExpertMode;
        }

        #endregion


		#region library manager options

		public static bool LibraryBrowser2ListView
		{
			get
			{
				return OptionKey.HasValue(LIBRARY_BROWSER_2_LIST_VIEW, typeof(bool)) && (bool)OptionKey[LIBRARY_BROWSER_2_LIST_VIEW];
			}

			set
			{
				OptionKey[LIBRARY_BROWSER_2_LIST_VIEW] = value;
			}
		}

		public static bool LibraryBrowser2AdvancedLibraries
		{
			get
			{
				return OptionKey.HasValue(LIBRARY_BROWSER_2_ADVANCED_LIBRARIES, typeof(bool)) && (bool)OptionKey[LIBRARY_BROWSER_2_ADVANCED_LIBRARIES];
			}

			set
			{
				OptionKey[LIBRARY_BROWSER_2_ADVANCED_LIBRARIES] = value;
			}
		}

		public static string ExportLibrariesDirectory
		{
			get
			{
				if (OptionKey.HasValue(EXPORT_LIBRARY_DIRECTORY, typeof(string)))
					return (string)OptionKey[EXPORT_LIBRARY_DIRECTORY];
				return null;
			}

			set
			{
				OptionKey[EXPORT_LIBRARY_DIRECTORY] = value;
			}
		}

		public static bool CheckForUpdatesOnLoad
		{
			get
			{
				// Stored per project and user; when unset, the default follows
				// Common.EnableSimplifiedLibraryHandling.
				if (ProjectUserOptionKey.HasValue(CHECK_FOR_UPDATES_ON_LOAD, typeof(bool)))
				{
					return (bool)ProjectUserOptionKey[CHECK_FOR_UPDATES_ON_LOAD];
				}

				return Common.EnableSimplifiedLibraryHandling;
			}

			set
			{
				ProjectUserOptionKey[CHECK_FOR_UPDATES_ON_LOAD] = value;
			}
		}

		#region library find dialog options
		public static bool FindLibraryMatchCase
		{
			get
			{
				return OptionKey.HasValue(FIND_LIBRARY_MATCH_CASE, typeof(bool)) && (bool)OptionKey[FIND_LIBRARY_MATCH_CASE];
			}

			set
			{
				OptionKey[FIND_LIBRARY_MATCH_CASE] = value;
			}
		}

		public static bool FindLibraryIncludeComments
		{
			get
			{
				return OptionKey.HasValue(FIND_LIBRARY_INCLUDE_COMMENTS, typeof(bool)) && (bool)OptionKey[FIND_LIBRARY_INCLUDE_COMMENTS];
			}

			set
			{
				OptionKey[FIND_LIBRARY_INCLUDE_COMMENTS] = value;
			}
		}

		public static string[] FindLibraryPickList
		{
			get
			{
				if (OptionKey.HasValue(FIND_LIBRARY_PICK_LIST, typeof(string[])))
					return (string[])OptionKey[FIND_LIBRARY_PICK_LIST];
				// An empty array instead of null, so AddToFindLibraryPickList can wrap the result
				// directly.
				return new string[0];
			}
		}

		/// <summary>
		/// Moves st to the front without duplicating it, then trims from the end. Example: [a, b,
		/// c] plus "b" becomes [a, c] after Remove and [b, a, c] after Insert; with 16 entries and
		/// a new "z", the list grows to 17 and the last entry is dropped.
		/// </summary>
		public static void AddToFindLibraryPickList(string st)
		{
			var list = new LList<string>(FindLibraryPickList);
			list.Remove(st);
			list.Insert(0, st);
			while (list.Count > MaxFindLibraryPickListCount)
				list.RemoveAt(list.Count - 1);

			OptionKey[FIND_LIBRARY_PICK_LIST] = list.ToArray();
		}
		#endregion

		#endregion


		#region Private members

		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Personal).CreateSubKey(SUB_KEY);
			}
		}

        private static IOptionKey GetOptionKey(Guid persistencyKey)
        {
            // Format "B" renders the GUID in braces, and that string names a per-caller subkey
            // nested under SUB_KEY in the personal root.
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Personal).CreateSubKey(SUB_KEY).CreateSubKey(persistencyKey.ToString("B"));
        }

		private static IOptionKey ProjectUserOptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY);
			}
		}

		private static IOptionKey MachineOptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY);
			}
		}

		/// <summary>
		/// Upper bound applied by AddToFindLibraryPickList.
		/// </summary>
		private const int MaxFindLibraryPickListCount = 16;

		private static readonly string LIBRARY_DOWNLOAD_NOT_SUPPORTED	= "LibraryDownloadNotSupported";
		private static readonly string LIBRARY_DOWNLOAD_DEFAULT_SERVER	= "LibraryDownloadDefaultServer";
		private static readonly string LIBRARY_DOWNLOAD_SERVERS			= "LibraryDownloadServers";
        private static readonly string COMPANY_FILTER					= "CompanyFilter";
        private static readonly string GROUP_BY_CATEGORY				= "GroupByCategory";
        private static readonly string EXPERT_MODE						= "ExpertMode";
		private static readonly string CHECK_FOR_UPDATES_ON_LOAD		= "CheckForUpdatesOnLoad";
		private static readonly string	FIND_LIBRARY_MATCH_CASE			= "FindLibraryMatchCase";
		private static readonly string	FIND_LIBRARY_INCLUDE_COMMENTS	= "FindLibraryIncludeComments";
		private static readonly string	FIND_LIBRARY_PICK_LIST			= "FindLibraryPickList";
		private static readonly string LIBRARY_BROWSER_2_LIST_VIEW = "LibraryBrowser2ListView";
		private static readonly string LIBRARY_BROWSER_2_ADVANCED_LIBRARIES = "LibraryBrowser2AdvancedLibraries";
		private static readonly string EXPORT_LIBRARY_DIRECTORY = "ExportLibraryDirectory";
        private static readonly string SUB_KEY = "{816F0281-00D5-4d94-AF82-41F3F6A77C51}";
		#endregion
	}
}
