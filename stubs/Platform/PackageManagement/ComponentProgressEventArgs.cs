// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class ComponentProgressEventArgs : EventArgs
    {
        public ComponentProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents)
        {
        }
        public bool Cancel { get; set; }

        public int FinishedComponents { get; set; }

        public int TotalComponents { get; set; }

        public string CurrentComponent { get; set; }
    }
}
