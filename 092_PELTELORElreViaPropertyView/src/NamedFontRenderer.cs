/*
 * Draws a tree-table cell whose value is a font description as text, rendered in that same font.
 * DrawCell reads the IFontDescription from the node's cell values and picks a label: the localized
 * name for named fonts, otherwise "name; size in points", otherwise a string built from the font
 * itself. It appends a weight suffix taken from the additional style flags, then draws the label
 * in a copy of the font shrunk to fit the cell. One shared instance is exposed through Singleton,
 * and the width and editable-area methods defer to the base renderer.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// Custom rendere for named fonts to render the font name or if the font name is empty the font style.
    /// </summary>
    public class NamedFontRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Created once when the type is initialized and returned by Singleton; DrawCell keeps all
        /// per-cell data in locals.
        /// </summary>
        private static NamedFontRenderer s_Singleton = new NamedFontRenderer();
        /// <summary>
        /// creates a new <see cref="NamedFontRenderer"/>.
        /// </summary>
        public NamedFontRenderer() : base(false)
        { 
            
        }
        /// <summary>
        /// <see cref="ITreeTableViewRenderer.DrawCell"/>.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            // The view's ForeColor colors the text, so the view must be a WinForms Control; any
            // other view type makes this cast throw InvalidCastException.
            System.Windows.Forms.Control view = (System.Windows.Forms.Control)node.View;
            // A null View passes the cast above, so it is checked separately here.
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // The cell value must implement IFontDescription, or the cast throws.
            IFontDescription fDev = (IFontDescription)node.CellValues[nColumnIndex];

            StringFormat leftFormat = _leftFormat;
            // calculate the boundaries
            Rectangle rectCell = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludeOpenButton);
            
            // Holds only the weight suffix; it stays empty unless the description also implements
            // IAdditionalFontStyle and one of the tested weights is set.
            string stFontName = string.Empty;
            
            if (fDev is IAdditionalFontStyle)
            {
                FontStyleFlags fs = ((IAdditionalFontStyle)fDev).AdditionalFontStyle;
                // The order of the tests sets precedence: Light, then Medium, Bold and Black, each
                // checked with Italic first. Flags Light|Bold therefore yield the light text, and
                // Italic alone adds nothing. For Bold|Italic the first four tests fail and the
                // fifth picks font_bold_italic.
                if ((fs & FontStyleFlags.Light) == FontStyleFlags.Light && (fs & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                    stFontName += Strings.font_light_italic;
                else if ((fs & FontStyleFlags.Light) == FontStyleFlags.Light)
                    stFontName += Strings.font_light;
                else if ((fs & FontStyleFlags.Medium) == FontStyleFlags.Medium && (fs & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                    stFontName += Strings.font_medium_italic;
                else if ((fs & FontStyleFlags.Medium) == FontStyleFlags.Medium)
                    stFontName += Strings.font_medium;
                else if ((fs & FontStyleFlags.Bold) == FontStyleFlags.Bold && (fs & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                    stFontName += Strings.font_bold_italic;
                else if ((fs & FontStyleFlags.Bold) == FontStyleFlags.Bold)
                    stFontName += Strings.font_bold;
                else if ((fs & FontStyleFlags.Black) == FontStyleFlags.Black && (fs & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                    stFontName += Strings.font_black_italic;
                else if ((fs & FontStyleFlags.Black) == FontStyleFlags.Black)
                    stFontName += Strings.font_black;
            }

            using (Brush b = new SolidBrush(view.ForeColor))
            {
                // The description's Size is converted from pixels to points here, so the stored
                // size is treated as pixels; the font is disposed when the using block ends.
                using (Font f = new Font(fDev.Name,
                    Utilities.FontSizePx2Pt(fDev.Size), fDev.Style, GraphicsUnit.Point))
                {
                    string stValue;
                    // a named font should be displayed with its name.
                    INamedFontDescription namedFont = (fDev as INamedFontDescription);
                    // Label precedence: a named font shows its localized name; otherwise a
                    // non-empty Name shows "name; size"; otherwise the text comes from
                    // ConvertToString on the font, passed through AdaptFontSize.
                    if (namedFont != null)
                        stValue = namedFont.LocalizedName;
                    else if (!string.IsNullOrEmpty(fDev.Name))
                    {
                        // Prefers the fractional DoubleFontSize when the description implements
                        // IFontDescription3 and that value exceeds 0.1; otherwise it falls back to
                        // Size.
                        float size = (fDev is IFontDescription3 && (float)((IFontDescription3)fDev).DoubleFontSize > 0.1 ? (float)((IFontDescription3)fDev).DoubleFontSize : fDev.Size);
                        // The converted size is rounded to a whole number of points, so the label
                        // reads like "Arial; 10".
                        stValue = fDev.Name + "; " + Math.Round(Utilities.FontSizePx2Pt(size), 0);

                    }
                    else
                        stValue = Utilities.AdaptFontSize(ConvertToString(f));
                    
                    // reduce the height of the font so that it fits into 
                    // the cell
                    Font drawFont = Utilities.LimitFontHeightToRectangle(f.Name, f, g, rectCell);

                    if (!string.IsNullOrEmpty(stFontName))
                    {
                        // The weight suffix follows the label after "; ", for example "Arial; 10;
                        // " followed by the localized bold text.
                        stValue += "; " + stFontName;
                    }

                    // Moves the text start 2 pixels right and narrows the rectangle by the same
                    // amount, so the right edge stays where it was.
                    rectCell.X += 2;
                    rectCell.Width -= 2;
                    g.DrawString(stValue, drawFont, b, rectCell, leftFormat);

                    // LimitFontHeightToRectangle may hand back f itself; only a separate font is
                    // disposed here, because f is disposed by its using block.
                    if (drawFont != f)
                        drawFont.Dispose();
                }
            }
        }
        /// <summary>
        /// <see cref="ITreeTableViewRenderer.GetEditableArea"/>.
        /// </summary>
        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetEditableArea(node, nColumnIndex, g);
        }
        /// <summary>
        /// <see cref="ITreeTableViewRenderer.GetPreferredWidth"/>.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g);
        }
        /// <summary>
        /// Gets the one instance of this renderer
        /// </summary>
        public static ITreeTableViewRenderer Singleton
        {
            get{return s_Singleton;}
        }
    }
}
