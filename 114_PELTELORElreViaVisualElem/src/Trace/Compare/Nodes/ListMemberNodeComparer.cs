/*
 * Orders list member nodes by VirtualIndex, ascending, or descending when built with false, by
 * negating the result. For indices 2 and 5 it returns a negative value when ascending and a
 * positive one when descending.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.ProjectCompare;

    internal sealed class ListMemberNodeComparer : IComparer<IDiffGenericListMemberNode>
    {
        bool _bSortAscending;

        internal ListMemberNodeComparer(
            bool bSortAscending)
        {
            _bSortAscending = bSortAscending;
        }

        public int Compare(IDiffGenericListMemberNode x, IDiffGenericListMemberNode y)
        {
            int iResult = x.VirtualIndex.CompareTo(y.VirtualIndex);
            if (_bSortAscending)
            {
                return iResult;
            }
            return -iResult;
        }
    }
}
