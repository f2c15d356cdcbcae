// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class DragData
    {
        public DragData()
        {
        }
        public Guid[] ObjectGuids { get; set; }

        public byte[] ObjectData { get; set; }

        public int SourceProcessHandle { get; set; }

        public int SourceProjectHandle { get; set; }

        public Guid SourceStructuredViewGuid { get; set; }
    }
}
