/*
 * Holds string constants for symbol and type names, and a comparer that orders data source items
 * by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourceObject
{
    internal class SymbolConstants
    {
        public const string NAMEPREFIX = "__";
        public const string NAMESEPARATOR = "__";
        public const string IBASETREENODE = "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode";
        public const string BRANCHTYPE = "Data_Server.SymbolicVarsBase.BranchTreeNode";
        public const string LEAFTYPE = "DataItemLeafTreeNode";
        public const string LEAFTYPE_COMPONENTS = "DataItemLeafTreeNodeComponent";
        /// <summary>
        /// Has the same value as LEAFTYPE.
        /// </summary>
        public const string LEAFTYPE_COMPONENTS_BEFORE341 = "DataItemLeafTreeNode";
        public const string LEAFTYPEBASE = "Data_Server.SymbolicVarsBase.LeafTreeNode";
    }

    internal class SymbolPathEntryComparer : IComparer
    {
        #region IComparer Members
        /// <exception cref="T:System.InvalidOperationException">Neither <paramref name="x"/> nor <paramref name="y"/> is an <see cref="IDataSourceItem"/>.</exception>
        public int Compare(object x, object y)
        {
            var xi = x as IDataSourceItem;
            var yi = y as IDataSourceItem;
            // A null argument also fails the as cast, so a null on either side throws here too.
            if (xi == null || yi == null) 
            {
                throw new InvalidOperationException("Cannot compare objects that are not of type IDataSourceItem");
            }

            // Ordinal comparison that ignores case, so "abc" and "ABC" compare equal and order
            // follows character codes, not culture rules.
            return string.Compare(xi.Name, yi.Name, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }

}
