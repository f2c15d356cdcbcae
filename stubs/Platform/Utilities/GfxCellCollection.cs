// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class GfxCellCollection
    {
        public int Count { get; set; }

        public void Add(object cell)
        {
            throw new NotImplementedException();
        }
    }
}
