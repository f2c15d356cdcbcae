// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCSynEdTextCell
    {
        public CFCSynEdTextCell(ICFCViewModel adapter, object id)
        {
        }
        public bool AutoTextPrepared { get; set; }

        public long? ItemId { get; set; }

        public object Parent { get; set; }

        public void BeginEdit()
        {
            throw new NotImplementedException();
        }
        public void BeginEdit(char value)
        {
            throw new NotImplementedException();
        }
    }
}
