// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizationEventArgs : EventArgs
    {
        public LocalizationContent Content { get; set; }
    }
}
