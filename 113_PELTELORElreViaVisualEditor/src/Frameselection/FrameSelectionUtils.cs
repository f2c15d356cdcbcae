/*
 * Builds a dotted namespace string for a navigator node from the namespace nodes above it in the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    internal static class FrameSelectionUtils
    {
        /// <summary>Ableitet des libmanager-Namespaces von dem gegebenen viusNode</summary>
        internal static String DeriveNamespace(IVisuNavigatorVisuNode node)
        {
            // node is no argument validation but could be null (no selection)
            Debug.Assert(node != null, "node != null");

            // Example: a node under namespace B, which sits under namespace A, yields B then A;
            // after reversing, the result is "A.B". With no namespace ancestors the result is an
            // empty string.
            List<String> names = new List<String>();
            foreach (var parent in GetNamespaceParents(node))
            {
                names.Add(parent.Namespace);
            } 

            // Reverse because we iterate from inner to outer:
            names.Reverse();
            return String.Join(".", names.ToArray());
        }

        /// <summary>
        /// A lazy iterator that walks from the node's parent up to the root. It skips ancestors
        /// that are not namespace nodes but keeps climbing past them, and it never includes the
        /// node itself.
        /// </summary>
        private static IEnumerable<IVisuNavigatorNamespaceNode> GetNamespaceParents(IVisuNavigatorVisuNode node)
        {
            Debug.Assert(node != null, "node != null");

            IVisuNavigatorNode parent = node.Parent;
            while (parent != null)
            {
                IVisuNavigatorNamespaceNode namespaceNode = parent as IVisuNavigatorNamespaceNode;
                if (namespaceNode != null)
                {
                    yield return namespaceNode;
                }
                parent = parent.Parent;
            }

        }
    }
}
