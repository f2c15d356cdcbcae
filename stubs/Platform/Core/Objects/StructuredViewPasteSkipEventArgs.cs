// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Objects that a paste left out.</summary>
    public class StructuredViewPasteSkipEventArgs : EventArgs
    {
        public StructuredViewPasteSkipEventArgs(IEnumerable<string> objectNames)
        {
            ObjectNames = objectNames.ToArray();
        }

        public string[] ObjectNames { get; private set; }
    }
}
