// Stand-in for the platform (declared from what its callers use): the libraries that libraries
// depend on, as the library manager knows them (a dependency is named by its display name).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class LibraryCollector
    {
        public static string LibraryDisplayNameFromDependency(string strDependency)
        {
            string stName = strDependency != null ? strDependency.Trim() : null;
            return string.IsNullOrEmpty(stName) ? null : stName;
        }

        /// <summary>The libraries the given ones depend on, directly or not (those the library manager finds), each once.</summary>
        public static IManagedLibrary[] CollectDependantLibraries(IManagedLibrary[] libraries)
        {
            IManagedLibraryManager manager = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager>();
            List<IManagedLibrary> result = new List<IManagedLibrary>();
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Queue<IManagedLibrary> toVisit = new Queue<IManagedLibrary>();
            foreach (IManagedLibrary library in libraries)
            {
                if (library != null && seen.Add(library.DisplayName))
                    toVisit.Enqueue(library);
            }
            while (toVisit.Count > 0)
            {
                IManagedLibrary library = toVisit.Dequeue();
                foreach (string stDependency in library.Dependencies ?? new string[0])
                {
                    string stName = LibraryDisplayNameFromDependency(stDependency);
                    if (stName == null || !seen.Add(stName))
                        continue;
                    IManagedLibraryRepository repository;
                    IManagedLibrary dependency = manager != null ? manager.FindLibrary(stName, out repository) : null;
                    if (dependency != null)
                    {
                        result.Add(dependency);
                        toVisit.Enqueue(dependency);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
