using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Renderer for the namespace column of a <see cref="LibraryTreeModel"/>.
    /// </summary>
    /// <remarks>
    /// Colorizes the namespaces of system libraries.
    /// </remarks>
    class LibraryNamespaceTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private LibraryTreeModel _model;

        public LibraryNamespaceTreeTableViewRenderer(LibraryTreeModel model)
            : base(false)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
        }

        /// <summary>
        /// Returns the brush that should be used for ForeColor. System libraries are colored gray.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>The <see cref="Brush"/> to use.</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Looks up the model node through the view. A node that is not a LibraryTreeNode is
            // drawn in black.
            var libraryNode = node.View.GetModelNode(node) as LibraryTreeNode;
            if (libraryNode?.GetNodeData().SystemLibrary == true)
            {
                // Returns a new brush on every call. This mirrors the grey used for system library
                // names in the name column.
                return new SolidBrush(Color.Gray);
            }
            return new SolidBrush(Color.Black);
        }
    }
}
