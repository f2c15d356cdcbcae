// Stand-in for the platform's package interfaces: the progress of the components of an installation; Cancel stops it.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class ComponentProgressEventArgs : EventArgs
    {
        public ComponentProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents)
        {
            CurrentComponent = stCurrentComponent;
            FinishedComponents = nFinishedComponents;
            TotalComponents = nTotalComponents;
        }

        public bool Cancel { get; set; }

        public string CurrentComponent { get; private set; }

        public int FinishedComponents { get; private set; }

        public int TotalComponents { get; private set; }
    }
}
