// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class ItemProgressEventArgs : EventArgs
    {
        public ItemProgressEventArgs(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems)
        {
        }
        public bool Cancel { get; set; }

        public int FinishedItems { get; set; }

        public int TotalItems { get; set; }

        public string CurrentItem { get; set; }

        public string CurrentComponent { get; set; }
    }
}
