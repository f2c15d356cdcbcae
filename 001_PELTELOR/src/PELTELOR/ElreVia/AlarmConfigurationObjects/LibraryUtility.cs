using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Adds the alarm manager library to an application unless the project or the application
    /// already refers to it.
    /// </summary>
    internal static class LibraryUtility
    {
        private const string ALARM_MANAGER_PLACEHOLDER = "AlarmManager";
        private const string ALARM_MANAGER_LIBRARY = "Alarm Manager, * (System)";

        /// <summary>
        /// False where the library could not be added (no library loader, or the load failed).
        /// </summary>
        public static bool TryToInsertAlarmManagerLibrary(int nProjectHandle, Guid gdApplication)
        {
            LibManObject.ILibraryLoader6 loader = APEnvironment.LibraryLoader;
            if (loader == null)
                return false;
            try
            {
                List<string> libraries = new List<string>(loader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
                if (gdApplication != Guid.Empty)
                    libraries.AddRange(loader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));
                string stCompany, stTitle, stVersion;
                foreach (string stLibrary in libraries)
                {
                    if (loader.ParseDisplayName(stLibrary, out stCompany, out stTitle, out stVersion) && stTitle == "Alarm Manager")
                        return true;
                }
                loader.LoadPlaceholderLibrary(ALARM_MANAGER_PLACEHOLDER, ALARM_MANAGER_LIBRARY, nProjectHandle, gdApplication, Guid.Empty, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
