// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class StructuredViewPasteNodeEventArgs : EventArgs
    {
        public PELTELOR.ElreVia.Utilities.IException Exception { get; set; }

        public string Name { get; set; }

        public object ObjectGuid { get; set; }

        public StructuredViewPasteNodeEventArgs(object name, object arg1, object objectGuid, object arg3, object properties, object exception)
        {
        }
    }
}
