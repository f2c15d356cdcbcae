// Stand-in for the platform's package interfaces: the progress of the post-install actions; Cancel stops them.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class PostInstallActionProgressEventArgs : EventArgs
    {
        public PostInstallActionProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents, string stCurrentAction, int nFinishedActions, int nTotalActions)
        {
            CurrentComponent = stCurrentComponent;
            FinishedComponents = nFinishedComponents;
            TotalComponents = nTotalComponents;
            CurrentAction = stCurrentAction;
            FinishedActions = nFinishedActions;
            TotalActions = nTotalActions;
        }

        public bool Cancel { get; set; }

        public string CurrentComponent { get; private set; }

        public int FinishedComponents { get; private set; }

        public int TotalComponents { get; private set; }

        public string CurrentAction { get; private set; }

        public int FinishedActions { get; private set; }

        public int TotalActions { get; private set; }
    }
}
