// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class PSPasteEventArgs : EventArgs
    {
        public object Exception { get; set; }

        public object Properties { get; set; }

        public object Object { get; set; }

        public object ObjectGuid { get; set; }

        public PELTELOR.ElreVia.PropertyView.IParentNode ParentNode { get; set; }

        public object Name { get; set; }
    }
}
