// Stand-in for the platform's package interfaces: the progress of the items of a component; Cancel stops the installation.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class ItemProgressEventArgs : EventArgs
    {
        public ItemProgressEventArgs(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems)
        {
            CurrentComponent = stCurrentComponent;
            CurrentItem = stCurrentItem;
            FinishedItems = nFinishedItems;
            TotalItems = nTotalItems;
        }

        public bool Cancel { get; set; }

        public string CurrentComponent { get; private set; }

        public string CurrentItem { get; private set; }

        public int FinishedItems { get; private set; }

        public int TotalItems { get; private set; }
    }
}
