using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// Provide Information about parent.. to which it will notify if default value of any of the child is changed
    /// </summary>
    [TypeGuid("{0A4A0A23-8738-42A3-AA84-F4BF514715A6}")]
    public class ChildDefaultValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// ChildDefaultChangeList
        /// </summary>
        public List<IDataElementNode6> ChildDefaultChangeList { get; set; }

        /// <summary>
        /// nonDefaultValueSetByUser
        /// </summary>
        public bool NonDefaultValueSetByUser { get; set; }

        /// <summary>
        /// ParentParameter
        /// </summary>
        public IDataElementNode6 ParentParameter { get; set; }

        /// <summary>
        /// ChildDefaultValueChangedEventArgs
        /// </summary>
        /// <param name="nonDefaultValueSetByUser">nonDefaultValueSetByUser</param>
        /// <param name="parentParameter">parentParameter</param>
        /// <param name="childDefaultChangeList">childDefaultChangeList</param>
        public ChildDefaultValueChangedEventArgs(bool nonDefaultValueSetByUser, IDataElementNode6 parentParameter, List<IDataElementNode6> childDefaultChangeList)
        {
            // Stores the three arguments as given, with no null check and no copy, so
            // ChildDefaultChangeList is the caller's own list. Any later change to that list is
            // seen by every handler holding these args.
            NonDefaultValueSetByUser = nonDefaultValueSetByUser;
            ParentParameter = parentParameter;
            // The setters stay public, so one handler can replace the parent or the list before
            // the next handler reads it.
            ChildDefaultChangeList = childDefaultChangeList;
        }
    }
}
