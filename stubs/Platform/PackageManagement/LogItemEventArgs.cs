// Stand-in for the platform's package interfaces: an item that was executed, for the log.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class LogItemEventArgs : EventArgs
    {
        public LogItemEventArgs(IItem item, string stCurrentTargetProfile)
        {
            Item = item;
            CurrentTargetProfile = stCurrentTargetProfile;
        }

        public IItem Item { get; private set; }

        public string CurrentTargetProfile { get; private set; }
    }
}
