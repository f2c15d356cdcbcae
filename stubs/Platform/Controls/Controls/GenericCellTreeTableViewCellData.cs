// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewCellData
    {
        public virtual int CompareTo(object obj) { throw new NotImplementedException(); }

        public virtual GenericCellDataType Type { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
