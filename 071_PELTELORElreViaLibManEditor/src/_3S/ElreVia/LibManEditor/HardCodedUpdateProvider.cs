/*
 * Maps library display names to fixed replacement library names, using one static table shared by
 * the whole process. The table is filled with built-in pairs when the static singleton is created.
 * The first call to LookForHardCodedLibrary also merges pairs from the OEM customization value
 * "HardCodedLibs" under "ProjectEnvironment". Each lookup first rewrites an exact-version name
 * into its wildcard form, then matches the whole string against the table. On a hit it returns the
 * target name and also splits it into title and company.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// HardCodedUpdateProvider
	/// </summary>
	/// <remarks>
	///		<tags type="internal-topic">class</tags>
	/// </remarks>
	///
	internal class HardCodedUpdateProvider
	{
		/// <summary>
		/// Declared before _singleton on purpose: static initializers run in textual order, so the
		/// table must exist before the constructor's Add calls run.
		/// </summary>
		internal static LDictionary<string, string> _dictHardCodedLibs = new LDictionary<string, string>();
		/// <summary>
		/// Created once during static initialization. A second construction would throw, because
		/// Add rejects keys that are already present.
		/// </summary>
		internal static HardCodedUpdateProvider _singleton = new HardCodedUpdateProvider();
		/// <summary>
		/// Set to false before the OEM value is read, so the merge is attempted at most once per
		/// process, even if it throws and the exception is swallowed below.
		/// </summary>
		internal static bool _bNeedToLookForHardcodedOemLibs = true;
		
		private HardCodedUpdateProvider()
		{
			_dictHardCodedLibs.Add("AlarmManager Interfaces, * (Intern)", "Alarm Manager Interfaces, * (Intern)");
			_dictHardCodedLibs.Add("CmpErrors, * (System)", "CmpErrors Interfaces, * (System)");
			_dictHardCodedLibs.Add("Dataserver Interfaces 4, * (System)", "Data Server Interfaces, * (System)");
			_dictHardCodedLibs.Add("IBase, * (System)", "Base Interfaces, * (System)");
			_dictHardCodedLibs.Add("ICollections, * (System)", "Collections Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIecVarAccess8, * (System)", "IecVarAccess Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrv, * (System)", "IoDriver Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvBusControl, * (System)", "IoDriver Bus Control Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvCIPServices, * (System)", "IoDriver CIPService Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvDPV1C1, * (System)", "IoDriver DPV1C1 Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvDPV1C2, * (System)", "IoDriver DPV1C2 Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvEIPAcyclicServices, * (System)", "IoDriver EIPAcyclicService Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvHilscher, * (System)", "IoDriver Hilscher Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvParameter, * (System)", "IoDriver Parameter Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvPNAcyclicServices, * (System)", "IoDriver PNAcyclicService Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvProfibus, * (System)", "IoDriver Profibus Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvProfiNet, * (System)", "IoDriver ProfiNet Interfaces, * (System)");
			_dictHardCodedLibs.Add("IIoDrvProfiNetDevice, * (PELTELOR - DorraLix GmbH)", "IoDriver ProfiNet Device Interfaces, * (PELTELOR - DorraLix GmbH)");
			_dictHardCodedLibs.Add("Monitoringdata Interfaces 3, * (System)", "Monitoring Data Interfaces, * (System)");
			// Several source names may map to the same target; the keys must still be unique.
			_dictHardCodedLibs.Add("ISysTypes2, * (System)", "SysTypes Interfaces, * (System)");
			_dictHardCodedLibs.Add("SysTypes, * (System)", "SysTypes Interfaces, * (System)");
			// Matched only when the caller passes exactly this string.
			_dictHardCodedLibs.Add("#SysTypes", "SysTypes Interfaces, * (System)");
			_dictHardCodedLibs.Add("TraceMgr Interfaces, * (System)", "Trace Mgr Interfaces, * (System)");
			_dictHardCodedLibs.Add("VisuInterfaces, * (System)", "Visu2 Interfaces, * (System)");
			_dictHardCodedLibs.Add("Visu Interfaces, * (System)", "Visu2 Interfaces, * (System)");
		}
		
		/// <summary>
		/// 
		///		<para>
		///		Implements the <see cref="HardCodedUpdateProvider"/> element.
		///		</para>
		/// </summary>
		///
		internal static HardCodedUpdateProvider Singleton
		{
			get
			{
				return _singleton;
			}
		}

		/// <summary>
		/// 
		///		<para>
		///		Looks up the hard-coded replacement of a library.
		///		</para>
		/// </summary>
		/// <param name="stCurrentLibrary"></param>
		///
		internal string LookForHardCodedLibrary(string stCurrentLibrary, out string stHardCodedReplacementTitle,
            out string stCompany)
		{
        	// Both out values start empty, so every path that finds nothing, including a caught
        	// exception, leaves them empty unless the parse below has set stCompany.
        	stHardCodedReplacementTitle = string.Empty;
            stCompany = string.Empty;
		try {
			string stTargetLibrary;
			
			if (_bNeedToLookForHardcodedOemLibs) {
				_bNeedToLookForHardcodedOemLibs = false;
				if (APEnvironment.Engine.OEMCustomization.HasValue("ProjectEnvironment", "HardCodedLibs"))
				{
					System.Collections.Generic.IDictionary<string,string> dict = APEnvironment.Engine.OEMCustomization.GetValue("ProjectEnvironment", "HardCodedLibs") as System.Collections.Generic.IDictionary<string,string>;
					if (dict != null)
					{
						foreach (System.Collections.Generic.KeyValuePair<string, string> keyValuePair in dict)
						{
							// Entries with a null or empty value are skipped. Keys already in the
							// table are skipped too, so built-in pairs win over OEM pairs with the
							// same key.
							if (keyValuePair.Value != null && 
							    	keyValuePair.Value != String.Empty && 
							    	!_dictHardCodedLibs.ContainsKey(keyValuePair.Key))
								_dictHardCodedLibs[keyValuePair.Key] = keyValuePair.Value;
						}
					}
				}
			}
			
			stTargetLibrary = string.Empty;
			string stMyHardCodedReplacementTitle = string.Empty;
            AbstractVersion av = null;
			// we will also react on the following
			// Usermanagement, 1.1.0.0 (System) -> Usermanagement, * (System)
            if (Common.ParseDisplayName(stCurrentLibrary, out stMyHardCodedReplacementTitle, out av, out stCompany) && (av is ExactVersion))
            {
                // Only exact versions are rewritten; any other parse result leaves the input
                // unchanged. When the lookup then misses, stCompany keeps the parsed company, so
                // callers should test the return value.
                stCurrentLibrary = stMyHardCodedReplacementTitle + ", * (" + stCompany + ")";
            }
			if (_dictHardCodedLibs.TryGetValue(stCurrentLibrary, out stTargetLibrary))
			{
                // The result of this parse is not checked; it only fills the title and company out
                // values from the target.
                Common.ParseDisplayName(stTargetLibrary, out stHardCodedReplacementTitle, out av, out stCompany);

				return stTargetLibrary;
			}
		}
		catch
		{
		}
		// An empty string means there is no replacement, or the lookup threw.
		return string.Empty;
		}
	}
}
