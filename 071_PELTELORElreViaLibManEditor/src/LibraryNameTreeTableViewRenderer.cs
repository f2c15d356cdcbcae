using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Renderer for the name column of a <see cref="LibraryTreeModel"/>.
    /// </summary>
    /// <remarks>
    /// Draws the library icons and the library name.
    /// </remarks>
    class LibraryNameTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// Private so the shared Singleton is the only instance; the renderer keeps no per-cell
        /// state, so one instance serves every cell.
        /// </summary>
        private LibraryNameTreeTableViewRenderer()
        {
        }
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static readonly LibraryNameTreeTableViewRenderer Singleton = new LibraryNameTreeTableViewRenderer();

        #region ITreeTableViewRenderer Members

        /// <summary>
        /// Draws the library icon and name in a view cell.
        /// </summary>
        /// <param name="node">The tree table view node that owns the cell.</param>
        /// <param name="g">The <see cref="Graphics"/>object on which the to be drawn.</param>
        /// <param name="nColumnIndex">The index of the column that owns the cell.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="g"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        public void DrawCell(global::PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            var view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell value may be something else or null; then nothing is drawn, with no
            // exception.
            LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
            if (data != null)
            {
                var bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
                var stateImage = StateToImage(data.Info.State);
                if (stateImage != null)
                {
                    // The icon is skipped when the cell is no wider than the icon plus its 2 px
                    // margins on both sides. With a 16 px small icon, the cell must be at least 21
                    // px wide.
                    if (bounds.Width > (SystemInformation.SmallIconSize.Width + 4))
                    {
                        // The left margin is 2 px. The icon is centred vertically: with a 16 px
                        // icon in a 20 px cell, it starts 2 px below the top.
                        g.DrawImageUnscaled(stateImage,
                            bounds.Left + 2,
                            bounds.Top + (bounds.Height - SystemInformation.SmallIconSize.Height) / 2,
                            SystemInformation.SmallIconSize.Width,
                            SystemInformation.SmallIconSize.Height);
                    }
                }

                // The text always starts after the icon slot, even when no icon was drawn, so
                // names stay aligned. The 6 px is the 2 px left margin plus 4 px of spacing.
                // GetEditableArea and GetPreferredWidth use the same offset and must be kept in
                // step with it.
                bounds.X += SystemInformation.SmallIconSize.Width + 6;
                bounds.Width -= SystemInformation.SmallIconSize.Width + 6;
                // Width can become zero or negative in narrow columns; the text is then skipped,
                // but the error underline below is still computed from these bounds.
                if ((data.Info.NodeText != null) && (bounds.Width > 0))
                {
                    // Fill the background of the rectangle.
                    using (var background = new SolidBrush(Color.Transparent))
                    {
                        g.FillRectangle(background, bounds);
                    }

                    // Draw the library name.
                    Color textColor = data.SystemLibrary ? Color.Gray : Color.Black;
                    // NoPrefix keeps an ampersand in a library name from being drawn as a mnemonic
                    // underline.
                    TextRenderer.DrawText(g, data.Info.NodeText, view.Font, bounds, textColor,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix |
                        TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                }

                // Determine the bounds of the library name without uriComponents and version (but chars < > are needed)
                Rectangle rectOnlyLibraryName = bounds;
                // The name is measured with characters on both sides, and the width of those two
                // characters alone is subtracted. This keeps the padding TextRenderer adds at the
                // ends out of the result, so only the name is measured. For example, 120 px for
                // "<name>" minus 14 px for "<>" gives a 106 px underline. A null NodeText
                // concatenates as empty, so the width becomes about zero.
                rectOnlyLibraryName.Width = TextRenderer.MeasureText("<" + data.Info.NodeText + ">", view.Font).Width - TextRenderer.MeasureText("<>", view.Font).Width;

                // Draw an underscore under the library name if the library is missing or has errors.
                switch (data.Info.ErrorState)
                {
                    case LibraryErrorState.Error:
                        // Draw a blue waved line for a regular error.
                        DrawWavyLine(g, Pens.Blue, rectOnlyLibraryName);
                        break;

                    // A collapsed node shows the dependency error on itself. An expanded node
                    // leaves it to its child nodes.
                    case LibraryErrorState.DependencyError:
                        // Draw a gray waved line for a dependency error, but only if the node is not currently expanded.
                        // This has already been visualized for its child nodes in this case.
                        if (!node.Expanded)
                        {
                            DrawWavyLine(g, Pens.Gray, rectOnlyLibraryName);
                        }
                        break;

                    case LibraryErrorState.NoError:
                        // Nothing to do
                        break;

                    default:
                        // New LibraryErrorState values must be handled here, or they are drawn
                        // without an underline in release builds.
                        System.Diagnostics.Debug.Assert(false, "Unknown LibraryErrorState.");
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a zigzag with a 4 px period: a 1 px rise, then a 2 px fall, ending 2 to 4 px above
        /// the bottom of rect. A zero or negative width draws nothing. The last step may extend up
        /// to 3 px past rect.Right.
        /// </summary>
        private void DrawWavyLine(Graphics g, Pen pen, Rectangle rect)
        {
            for (int i = rect.Left; i < rect.Right; i += 4)
            {
                g.DrawLine(pen, i, rect.Bottom - 3, i + 1, rect.Bottom - 4);
                g.DrawLine(pen, i + 1, rect.Bottom - 4, i + 3, rect.Bottom - 2);
            }
        }

        // Images for library states.
        private static Image s_imageManagedLibrary;
        private static Image s_imageUnavailableLibrary;
        private static Image s_imageUnavailableOptionalLibrary;
        private static Image s_imageUnlicensedLibrary;

        /// <summary>
        /// Static initialization for setting up the images
        /// </summary>
        static LibraryNameTreeTableViewRenderer()
        {
            // All four icons are loaded once, the first time the type is used. An exception thrown
            // here makes the type unusable for the rest of the process.
            Icon icoManagedLib = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");
            Icon icoUnavailableLib = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), "PELTELOR.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");
            Icon icoUnavailableOptLib = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), "PELTELOR.ElreVia.LibManEditor.Resources.UnavailableOptionalLibrary.ico");
            Icon icoUnlicensedLib = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode), "PELTELOR.ElreVia.LibManEditor.Resources.UnlicensedLibrary.ico");
            // FromHicon copies the icon into a bitmap, so each state image has a fixed size from
            // here on.
            s_imageManagedLibrary = Bitmap.FromHicon(icoManagedLib.Handle);
            s_imageUnavailableLibrary = Bitmap.FromHicon(icoUnavailableLib.Handle);
            s_imageUnavailableOptionalLibrary = Bitmap.FromHicon(icoUnavailableOptLib.Handle);
            s_imageUnlicensedLibrary = Bitmap.FromHicon(icoUnlicensedLib.Handle);
        }

        /// <summary>
        /// Gets the image for a state.
        /// </summary>
        /// <param name="state">The state for which the image is requested.</param>
        /// <returns>The image.</returns>
        private static Image StateToImage(LibraryState state)
        {
            // UnavailableOptional and UnavailableNotRequired share one image. Any other state gets
            // null, and DrawCell then leaves the icon slot empty.
            switch (state)
            {
                case LibraryState.Available:
                    return s_imageManagedLibrary;
                case LibraryState.Unavailable:
                    return s_imageUnavailableLibrary;
                case LibraryState.UnavailableOptional:
                case LibraryState.UnavailableNotRequired:
                    return s_imageUnavailableOptionalLibrary;
                case LibraryState.Unlicensed:
                    return s_imageUnlicensedLibrary;
            }

            return null;
        }

        /// <summary>
        /// Determines the area where in-place editing can be activated.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <param name="g">The <see cref="Graphics"/> object on which the to be drawn.</param>
        /// <returns>The editable area of the cell.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <see langword="null"/>.</exception>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Return the bounds of the value portion
            var bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            // Uses the same icon-slot offset as DrawCell, so editing covers only the text area.
            bounds.X += (SystemInformation.SmallIconSize.Width + 6);
            bounds.Width -= (SystemInformation.SmallIconSize.Width + 6);
            return bounds;
        }

        /// <summary>
        /// Determines the width needed to draw the value of the cell without clipping it.
        /// </summary>
        /// <param name="node">The tree table view node that owns the cell.</param>
        /// <param name="nColumnIndex">The index of the column that owns the cell.</param>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> object on which the to be drawn.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="g"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            var view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
            if ((data != null) && (!String.IsNullOrEmpty(data.Info.NodeText)))
            {
                var size = TextRenderer.MeasureText(data.Info.NodeText, view.Font);
                // Includes the icon slot, so the column is wide enough for icon and name. The
                // error underline is not counted, because it is drawn under the text.
                return size.Width + (SystemInformation.SmallIconSize.Width + 6);
            }
            // With no data or no text, the width is still enough for the icon slot.
            return (SystemInformation.SmallIconSize.Width + 6);
        }

        /// <summary>
        /// Gets the string representation of the value of the cell. This string is used for tooltips and search algorithms.
        /// </summary>
        /// <param name="node">The tree table view node that owns the cell.</param>
        /// <param name="nColumnIndex">The index of the column that owns the cell.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <see langword="null"/>.</exception>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            LibraryTreeNodeData data = node.CellValues[nColumnIndex] as LibraryTreeNodeData;
            if (data == null)
            {
                return String.Empty;
            }
            // Can return null when the data exists but NodeText is null; String.Empty is returned
            // only when there is no data.
            return data.Info.NodeText;
        }

        #endregion
    }
}
