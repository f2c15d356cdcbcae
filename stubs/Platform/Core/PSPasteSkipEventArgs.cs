// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core
{
    public class PSPasteSkipEventArgs : EventArgs
    {
        public PSPasteSkipEventArgs(IEnumerable<string> objectNames)
        {
            ObjectNames = objectNames.ToArray();
        }

        public string[] ObjectNames { get; private set; }
    }
}
