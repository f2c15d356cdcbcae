using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Renderer for the version column of a <see cref="LibraryTreeModel"/>.
    /// </summary>
    /// <remarks>
    /// Colorizes the versions of system libraries.
    /// Further, tooltips for redirected libraries are added.
    /// </remarks>
    class LibraryEffectiveVersionTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        private LibraryTreeModel _model;

        public LibraryEffectiveVersionTreeTableViewRenderer(LibraryTreeModel model)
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
            // Uses the same colouring rule as the namespace column, so system libraries look the
            // same in every column.
            var libraryNode = node.View.GetModelNode(node) as LibraryTreeNode;
            if (libraryNode?.GetNodeData().SystemLibrary == true)
            {
                return new SolidBrush(Color.Gray);
            }
            return new SolidBrush(Color.Black);
        }

        /// <summary>
        /// Determines the width needed to draw the value of the cell without clipping it.
        /// Dependent on whether a tooltip is available for redirect indication, an additional padding width is required.
        /// </summary>
        /// <param name="node">The tree table view node that owns the cell.</param>
        /// <param name="nColumnIndex">The index of the column that owns the cell.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object on which the to be drawn.</param>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (NeedsTooltip(node, nColumnIndex))
            {
                // Adds 20 px so the 18 px info icon, drawn at the right edge in DrawCell, does not
                // cover the version text.
                return base.GetPreferredWidth(node, nColumnIndex, g) + 20;
            }
            else
            {
                return base.GetPreferredWidth(node, nColumnIndex, g);
            }
        }

        /// <summary>
        /// Draws the icon indicating that a tooltip is available.
        /// </summary>
        /// <param name="node">The tree table view node that owns the cell.</param>
        /// <param name="nModelColumnIndex">The index of the column that owns the cell.</param>
        /// <param name="g">The <see cref="Graphics"/> object on which the to be drawn.</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            // The text is drawn first, then the icon over the right 18 px of the node bounds, so
            // the icon stays visible when the column is narrow.
            base.DrawCell(node, nModelColumnIndex, g);

            // Draw redirection info icon, if a tooltip is available.
            if (NeedsTooltip(node, nModelColumnIndex))
            {
                Rectangle iconRect = node.Bounds;
                iconRect.X = iconRect.Right - 18;
                iconRect.Width = 18;
                g.DrawImageUnscaled(Strings.Info, iconRect);
            }
        }

        /// <summary>
        /// Determines whether a tooltip should be displayed for the given node and column.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            var libraryNode = node.View.GetModelNode(node) as LibraryTreeNode;
            // A cell gets a tooltip exactly when the model node returns non-null tooltip text.
            // That same test decides the extra width and the info icon.
            return (libraryNode != null) && (libraryNode.GetToolTipText(nColumnIndex) != null);
        }
    }
}
