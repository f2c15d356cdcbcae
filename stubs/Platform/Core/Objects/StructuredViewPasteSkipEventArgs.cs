// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class StructuredViewPasteSkipEventArgs : EventArgs
    {
        public string[] ObjectNames { get; set; }

        public StructuredViewPasteSkipEventArgs(string[] objectNames)
        {
            ObjectNames = objectNames;
        }
    }
}
