/*
 * Shows a navigator's visualizations as a tree table with a single column. The constructor
 * registers that column and then calls Refill. Refill clears the roots, asks a new
 * VisuNodeTreeBuilder for fresh roots and adds them. It then sorts the whole tree from the
 * sentinel: project nodes come before namespace nodes, and everything else is ordered by text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    internal class VisuModel : AbstractTreeTableModel
    {
        private readonly IVisuNavigator _navigator;

        internal VisuModel(IVisuNavigator navigator)
        {
            if (navigator == null)
                throw new ArgumentNullException("navigator");

            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new VisuNodeRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            _navigator = navigator;

            Refill();
        }

        internal void Refill()
        {
            // Clearing first means a repeated Refill replaces the roots rather than adding a
            // second copy of them.
            UnderlyingModel.ClearRootNodes();

            // A new builder is created on each refill because a builder caches its roots after the
            // first build.
            var builder = new VisuNodeTreeBuilder(_navigator);
            foreach (var visu in builder.RootNodes)
                UnderlyingModel.AddRootNode(visu);

            Sort();
        }

        private void Sort()
        {
            // Sorting starts at the sentinel, so the root nodes are ordered as well as the nodes
            // below them.
            Sort(Sentinel, true, new SortByNameComparer());
        }

        private class SortByNameComparer : IComparer, IComparer<VisuNodeBase>
        {
            /// <summary>
            /// Null comes before non-null, and a project node comes before a namespace node in
            /// either argument order. Otherwise the order is the culture-sensitive text order from
            /// string.Compare. For example, project "Zeta" against namespace "Alpha" gives -1.
            /// </summary>
            public int Compare(VisuNodeBase x, VisuNodeBase y)
            {
                // I'll just go and assume that "something" is before "nothing" :-(
                if (x == null && y == null) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                if (x is VisuNodeProject && y is VisuNodeNamespace) return -1;
                if (x is VisuNodeNamespace && y is VisuNodeProject) return 1;

                // no other way for me yet, but to call string.Compare
                return string.Compare(x.Text, y.Text);
            }

            public int Compare(object x, object y)
            {
                Debug.Assert(x == null || x is VisuNodeBase, "x == null || x is VisuNodeBase");
                Debug.Assert(y == null || y is VisuNodeBase, "y == null || y is VisuNodeBase");
                // This overload serves callers that use the non-generic IComparer. A non-node
                // argument fails the assertion in debug builds and throws on the cast otherwise.
                return Compare((VisuNodeBase) x, (VisuNodeBase) y);
            }
        }

        public IEnumerable<IVisuNavigatorNode> AllNavigatorNodes
        {
            get
            {
                // Only the sentinel's direct children are yielded, which are the root nodes.
                // Deeper nodes are not included.
                for (int n = 0; n < Sentinel.ChildCount; n++)
                {
                    yield return (VisuNodeBase) Sentinel.GetChild(n);
                }
            }
        }
    }
}
