// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The value of a cell whose kind (a fixed choice, a 32-bit range, a real, a text) says how it is edited.</summary>
    public abstract class GenericCellTreeTableViewCellData : IComparable
    {
        public abstract GenericCellDataType Type { get; }

        public virtual int CompareTo(object obj)
        {
            return string.Compare(ToString(), obj != null ? obj.ToString() : null, StringComparison.CurrentCulture);
        }
    }
}
