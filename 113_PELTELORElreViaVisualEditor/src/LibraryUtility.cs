/*
 * Adds particular system libraries to a project or application when no matching library is
 * referenced yet. Each public TryToInsert method fetches the library loader system instance and
 * calls LoadLibrary with a fixed placeholder and default display name. It reports success as a
 * bool and turns any exception into false. LoadLibrary gathers the project's and the application's
 * referenced libraries and asks FindCorrelatingLibIf whether one of them already has the same
 * title and version before loading anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.LibManObject;



using Element = System.Xml.XmlElement;


namespace PELTELOR.ElreVia.VisualEditor {
    internal static class LibraryUtility {

        #region some library/libman constants
        /// <summary>
        /// Each pair gives the placeholder name under which a library is inserted and the display
        /// name of its default resolution. The display name is also what existing references are
        /// compared against.
        /// </summary>
        private const string TraceManagerLibraryPlaceholder = "TraceManager";
        private const string TraceManagerLibraryDefaultResolution = "TraceManager, 3.4.1.0 (System)";

        private const string CmpTraceMgrLibraryPlaceholder = "CmpTraceMgr";
        private const string CmpTraceMgrLibraryDefaultResolution = "CmpTraceMgr, 3.5.0.0 (System)";

        private const string TrendStorageAccessLibraryPlaceholder = "VisuTrendStorageAccess";
        private const string TrendStorageAccessLibraryDefaultResolution = "VisuTrendStorageAccess, 3.5.4.0 (System)";

        private const string VisuGlobalClientManagerLibraryPlaceholder = "VisuGlobalClientManager";
        private const string VisuGlobalClientManagerDefaultResolution = "VisuGlobalClientManager, 3.5.2.0 (System)";
        #endregion

        /// <summary>
        /// tries to an application object if not open --> WARNGING TAKES DURATION!!!
        /// </summary>
        /// <param name="nProjectHandle">the project</param>
        /// <param name="gdApplication">the application</param>
        /// <returns>if succeded</returns>
        public static bool TryToInsertVisuGlobalClientManagerLibrary(int nProjectHandle, Guid gdApplication) {
            // True means the loader was available and LoadLibrary returned normally, which
            // includes the case where a matching library was already referenced and nothing was
            // loaded. A loader that does not implement ILibraryLoader6 yields false without any
            // attempt.
            bool bRetVal = false;
            try {
                ILibraryLoader6 loader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILibraryLoader).FullName) as ILibraryLoader6;
                if (loader != null) {
                    LoadLibrary(loader, nProjectHandle, gdApplication, VisuGlobalClientManagerLibraryPlaceholder, VisuGlobalClientManagerDefaultResolution);
                    bRetVal = true;
                }
            }
            catch { }
            return bRetVal;
        }

        /// <summary>
        /// tries to an application object if not open --> WARNGING TAKES DURATION!!!
        /// </summary>
        /// <param name="nProjectHandle">the project</param>
        /// <param name="gdApplication">the application</param>
        /// <returns>if succeded</returns>
        static internal bool TryToInsertTrendStorageAccessLibrary(int nProjectHandle, Guid gdApplication) {
            // Same flow as TryToInsertVisuGlobalClientManagerLibrary, for the trend storage access
            // library.
            bool bRetVal = false;
            try {
                ILibraryLoader6 loader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILibraryLoader).FullName) as ILibraryLoader6;
                if (loader != null) {
                    LoadLibrary(loader, nProjectHandle, gdApplication, TrendStorageAccessLibraryPlaceholder, TrendStorageAccessLibraryDefaultResolution);
                    bRetVal = true;
                }
            }
            catch { }
            return bRetVal;
        }

        /// <summary>
        /// tries to an application object if not open --> WARNGING TAKES DURATION!!!
        /// </summary>
        /// <param name="nProjectHandle">the project</param>
        /// <param name="gdApplication">the application</param>
        /// <returns>if succeded</returns>
        public static bool TryToInsertTraceManagerLibrary(int nProjectHandle, Guid gdApplication) {
            // Same flow again, for the trace manager library.
            bool bRetVal = false;
            try {
                ILibraryLoader6 loader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILibraryLoader).FullName) as ILibraryLoader6;
                if (loader != null) {
                    LoadLibrary(loader, nProjectHandle, gdApplication, TraceManagerLibraryPlaceholder, TraceManagerLibraryDefaultResolution);
                    bRetVal = true;
                }
            }
            catch { }
            return bRetVal;
        }

        /// <summary>
        /// tries to an application object if not open --> WARNGING TAKES DURATION!!!
        /// </summary>
        /// <param name="nProjectHandle">the project</param>
        /// <param name="gdApplication">the application</param>
        /// <returns>if succeded</returns>
        public static bool TryToInsertCmpTraceMgrLibrary(int nProjectHandle, Guid gdApplication) {
            // Same flow again, for the CmpTraceMgr library.
            bool bRetVal = false;
            try {
                ILibraryLoader6 loader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ILibraryLoader).FullName) as ILibraryLoader6;
                if (loader != null) {
                    LoadLibrary(loader, nProjectHandle, gdApplication, CmpTraceMgrLibraryPlaceholder, CmpTraceMgrLibraryDefaultResolution);
                    bRetVal = true;
                }
            }
            catch { }
            return bRetVal;
        }

        private static void LoadLibrary(ILibraryLoader6 loader, int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultResolutionDisplayNameToLoad) {
            List<string> libs = new List<string>();
            // Project-level references are read with Guid.Empty. The application's references are
            // appended only when an application is given, so the duplicate check covers both
            // levels.
            libs.AddRange(loader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
            if (Guid.Empty != gdApplication) {
                libs.AddRange(loader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));
            }

            // A reference with a matching title and version, at either level, stops the load
            // entirely.
            string stAvailableLib = FindCorrelatingLibIf(loader, stDefaultResolutionDisplayNameToLoad, libs);
            if (stAvailableLib == null) {
                // With no placeholder, the display name is loaded directly as a system library.
                // Otherwise a placeholder reference that resolves to that display name is added.
                if (stPlaceholderToLoad == null) {
                    loader.LoadSystemLibrary(stDefaultResolutionDisplayNameToLoad, nProjectHandle, gdApplication);
                }
                else {
                    loader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultResolutionDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
                }
            }
        }
        private static string FindCorrelatingLibIf(ILibraryLoader3 loader, string stLibtoLoad, IEnumerable<string> stsCurrentLibs) {
            string stTitle = null, stAffTo = null, stVers = null, stRetVal = null;
            // If the wanted display name cannot be parsed, no comparison takes place and null is
            // returned, which makes the caller load the library.
            if (loader.ParseDisplayName(stLibtoLoad, out stTitle, out stAffTo, out stVers)) {
                foreach (string stLibName in stsCurrentLibs) {
                    string stTestTitle = null, stTestAffTo = null, stTestVers = null;
                    // Only the title and version must match. The third parsed part is ignored,
                    // names that fail to parse are skipped, and the first matching entry in list
                    // order is returned.
                    if (loader.ParseDisplayName(stLibName, out stTestTitle, out stTestAffTo, out stTestVers) && stTestVers == stVers && stTestTitle == stTitle) {
                        stRetVal = stLibName; break;
                    }
                }
            }
            return stRetVal;
        }
    }
}
