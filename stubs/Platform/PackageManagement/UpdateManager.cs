// Stand-in for the platform's package update search, which asks the store server for updates of
// the installed packages. There is no store server here: a search finds no update.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class UpdateManager
    {
        static readonly UpdateManager s_instance = new UpdateManager();

        public static UpdateManager Instance()
        {
            return s_instance;
        }

        /// <summary>Whether the updates are searched regularly.</summary>
        public bool TimerRunning { get; private set; }

        public void StartTimer()
        {
            TimerRunning = true;
        }

        public void StopTimer()
        {
            TimerRunning = false;
        }

        /// <summary>The updates found by the last search, by package id.</summary>
        public IDictionary<string, IUpdateInfo> GetUpdateDictionary()
        {
            return new Dictionary<string, IUpdateInfo>();
        }

        public IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates()
        {
            return GetUpdateDictionary();
        }

        public IAsyncResult BeginSearchForNewPackageUpdates()
        {
            return Task.Run(() => SearchForNewPackageUpdates());
        }

        public IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result)
        {
            return ((Task<IDictionary<string, IUpdateInfo>>)result).Result;
        }
    }
}
