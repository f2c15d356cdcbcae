/*
 * Makes sure a library is referenced by a project or application, adding it only when no
 * referenced library matches its company and version. Both public entry points go through
 * TryLoadLibrary, which turns any exception from loading into a false result. LoadLibrary gathers
 * the display names referenced by the project and, for a non-empty application Guid, by the
 * application, and then loads either a placeholder library or a system library.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DataSourceObject
{
	static public class LibraryUtility
	{
		public static bool TryToInsertDriverLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
		{
     
			return TryLoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName);
		}

		public static bool TryToInsertDataServerLibrary(int nProjectHandle, Guid gdApplication)
		{
			// Uses the fixed placeholder "DataServer" together with the display name held in
			// Common.DataServerLibraryToUse.
			return TryLoadLibrary(nProjectHandle, gdApplication, "DataServer", Common.DataServerLibraryToUse);
		}

		private static bool TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
		{
			if (stPlaceholder == null)
				throw new ArgumentNullException("stPlaceholder");
			if (stDefaultDisplayName == null)
				throw new ArgumentNullException("stDefaultDisplayName");

			// Any exception yields false; true means either the library was loaded or a matching
			// one was already referenced.
			try
			{
      
				LoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultDisplayNameToLoad)
		{
			if (stDefaultDisplayNameToLoad == null)
				throw new ArgumentNullException("stsLibsToLoad");

			List<string> lstAllEffectiveLibs = new List<string>();

			// Project-level references are read with Guid.Empty and application references are
			// appended; duplicates between the two lists do not matter, since only one match is
			// sought.
			lstAllEffectiveLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null)); // Projekt
			if (Guid.Empty != gdApplication)
				lstAllEffectiveLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));

			if (FindCorrelatingLibIf(stDefaultDisplayNameToLoad, lstAllEffectiveLibs) == null) 
			{
				// When CompilerVersions.GE_V34 holds, the library is loaded through its
				// placeholder with no correlating library; otherwise it is loaded as a system
				// library by display name.
				if (CompilerVersions.GE_V34 && stPlaceholderToLoad != null)
				{
					APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty /* no correlating library */, true);
				}
				else
				{
					APEnvironment.LibraryLoader.LoadSystemLibrary(stDefaultDisplayNameToLoad, nProjectHandle, gdApplication);
				}

			}
		}

		
		/// <summary>
		/// A referenced library correlates when its parsed company and version equal those of the
		/// wanted one; titles are parsed but not compared. If the wanted name cannot be parsed,
		/// null is returned and the caller goes on to load it; unparsable referenced names are
		/// skipped.
		/// </summary>
		private static string FindCorrelatingLibIf(string stLibtoLoad, IEnumerable<string> stsCurrentLibs)
		{
			Debug.Assert(stLibtoLoad != null);
			Debug.Assert(stsCurrentLibs != null);
			string stCompanyToLdad, stTitleToLoad, stVersionToLoad;
			if (false == APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stCompanyToLdad, out stTitleToLoad,out stVersionToLoad))
				return null;

			foreach (string stCur in stsCurrentLibs)
			{
				string stCurTitel, stCurCompany,stCurVersion;
				if (APEnvironment.LibraryLoader.ParseDisplayName(stCur, out stCurCompany, out stCurTitel, out stCurVersion))
				{
					if (stCurVersion == stVersionToLoad && stCurCompany == stCompanyToLdad)
						return stCur;
				}
			}
			return null;
		}
	}
}
