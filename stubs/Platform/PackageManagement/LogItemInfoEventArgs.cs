// Stand-in for the platform's package interfaces: what an item did (a pattern with its arguments), for the log.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class LogItemInfoEventArgs : EventArgs
    {
        public LogItemInfoEventArgs(IItem item, string stCurrentTargetProfile, string stPattern, object[] args)
        {
            Item = item;
            CurrentTargetProfile = stCurrentTargetProfile;
            Pattern = stPattern;
            Args = args;
        }

        public IItem Item { get; private set; }

        public string CurrentTargetProfile { get; private set; }

        public string Pattern { get; private set; }

        public object[] Args { get; private set; }
    }
}
