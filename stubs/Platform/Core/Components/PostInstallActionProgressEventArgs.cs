// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PostInstallActionProgressEventArgs : EventArgs
    {
        public PostInstallActionProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents, string stCurrentAction, int nFinishedActions, int nTotalActions)
        {
        }
        public bool Cancel { get; set; }

        public int FinishedActions { get; set; }

        public int TotalActions { get; set; }

        public string CurrentAction { get; set; }

        public int FinishedComponents { get; set; }

        public int TotalComponents { get; set; }

        public object CurrentComponent { get; set; }
    }
}
