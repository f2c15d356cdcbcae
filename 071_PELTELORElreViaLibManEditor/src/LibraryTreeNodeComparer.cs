using System.Collections.Generic;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Implements a comparer that can be used to sort <see cref="LibraryTreeNode"/> objects by their node text.
    /// </summary>
    class LibraryTreeNodeComparer : System.Collections.IComparer
    {
        /// <summary>
        /// A public static field that is not readonly, so callers can reassign it.
        /// </summary>
        public static LibraryTreeNodeComparer Instance = new LibraryTreeNodeComparer();

        private LibraryTreeNodeComparer()
        {
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Both arguments must be LibraryTreeNode; any other type, or null, throws instead of
            // being sorted.
            LibraryInfo dataX = ((LibraryTreeNode)x).GetNodeData().Info;
            LibraryInfo dataY = ((LibraryTreeNode)y).GetNodeData().Info;
            // Case-insensitive and culture-sensitive. A null NodeText sorts before any other text.
            return string.Compare(dataX.NodeText, dataY.NodeText, true);
        }

        #endregion
    }
}
