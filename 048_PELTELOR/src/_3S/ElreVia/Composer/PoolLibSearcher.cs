/*
 * Caches pool library lookups by title and company. The first query for a pair calls
 * LibH.FindPoolLibByTitleAndCompany, and later queries read the stored handle. The cache is
 * emptied when the library loader reports a library set change or the primary project switches,
 * because either can change which project handle a pair resolves to.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// When searching pool libraries by title and company several times, this class helps to
    /// gain back some of the lost performance.
    /// </summary>
    class PoolLibSearcher
    {
        private Dictionary<Pair<String, String>, int> m_cache;

        public PoolLibSearcher()
        {
            m_cache = new Dictionary<Pair<string, string>, int>(StrPairEqCmp.Instance);

            ILibraryLoader10 ll = (ILibraryLoader10)OH.GetSystemInstance<ILibraryLoader>();
            ll.LibrarySetChanged += OnLibrarySetChanged;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        public int FindByTitleAndCompany(String stTitle, String stCompany)
        {
            int result = -1;
            // A -1 result is cached too, so a repeated miss skips the search until the next clear.
            if (!m_cache.TryGetValue(Fun.Pair(stTitle, stCompany), out result))
            {
                result = LibH.FindPoolLibByTitleAndCompany(stTitle, stCompany);
                m_cache.Add(Fun.Pair(stTitle, stCompany), result);
            }
            return result;
        }

        void OnLibrarySetChanged(Object sender, LibrarySetChangedEventArgs e)
        {
            // Only events whose AppObjectGuid is empty clear the cache. Events naming an
            // application keep the cached handles.
            if (e.AppObjectGuid == Guid.Empty)
            {
                m_cache.Clear();
            }
        }

        public void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            m_cache.Clear();
        }
    }
}
