/*
 * Draws the composer mapping tree-table cells: a small icon and a single-line label, then marks
 * derived from the model TreeNode. These are a connector line whose colour, style and width show
 * direction, link state and selection, input/output arrows, and an "ST" mark for expression
 * mappings. DrawCell does all painting and calls DrawArrow for the arrows. GetEditableArea and
 * GetPreferredWidth reserve room for the icon so that editing and sizing match the drawn label.
 * Two shared instances, with and without middle-ellipsis shortening, are exposed through static
 * properties that hide the base class ones.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    public class MappingIconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Shared instances returned by NormalString and PathString.
        /// </summary>
        private static readonly ITreeTableViewRenderer s_normalString =
            new MappingIconLabelTreeTableViewRenderer(false);

        private static readonly ITreeTableViewRenderer s_pathString =
            new MappingIconLabelTreeTableViewRenderer(true);

        /// <summary>
        /// Initializes a new instance of the MappingIconLabelTreeTableViewRenderer class.
        /// </summary>
        /// <param name="bPathEllipses">
        /// <see langword="true"/> if the string value should be shortened 
        /// with ellipses in the middle, <see langword="false"/> otherwise.
        /// </param>
        public MappingIconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        #region ITreeTableViewRenderer Members

        /// <summary>
        /// Draws in two passes: the icon and label from the cell data, then the connection marks
        /// derived from the model node. Throws for a null node or graphics, or for a node without a
        /// view. The model node must be a TreeNode, because it is dereferenced without a check.
        /// </summary>
        public override void DrawCell(
            TreeTableViewNode node, int nColumnIndex,
            Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException(
                    "The node is not associated with a view.");

            // Cell values that are not icon-label data skip the first pass, leaving iLabelWidth at
            // 0.
            IconLabelTreeTableViewCellData iconCellData =
                node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;

            Rectangle bounds = node.GetBounds(
                nColumnIndex, CellBoundsPortion.Content);

            int iLabelWidth = 0;

            if (iconCellData != null)
            {
                if (iconCellData.Image != null)
                {
                    // The icon is drawn only when the content area is wider than the icon plus 4
                    // pixels. It is placed 2 pixels in and centred vertically; for example, a
                    // 16-pixel icon in a 20-pixel-high cell sits 2 pixels below the top.
                    if (bounds.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
                        g.DrawImage(
                            iconCellData.Image,
                            bounds.Left + 2,
                            bounds.Top + ((bounds.Height - SystemInformation.SmallIconSize.Height) / 2),
                            SystemInformation.SmallIconSize.Width,
                            SystemInformation.SmallIconSize.Height);
                    }
                }
                string stringValue = ConvertToString(iconCellData);
                // The label starts past the icon and a 6-pixel gap even when the icon was not
                // drawn, so a narrow cell can leave a zero or negative width and skip the text.
                bounds.X = bounds.X + (SystemInformation.SmallIconSize.Width + 6);
                bounds.Width = bounds.Width - (SystemInformation.SmallIconSize.Width + 6);
                if (stringValue != null && bounds.Width > 0)
                {
                    // Line breaks become two spaces so multi-line labels stay on one row; CRLF is
                    // replaced first, so it yields two spaces rather than four.
                    stringValue = stringValue.Replace("\r\n", "  ");
                    stringValue = stringValue.Replace("\r", "  ");
                    stringValue = stringValue.Replace("\n", "  ");

                    StringFormat fmt = GetStringFormat(view, nColumnIndex);

                    using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
                        g.FillRectangle(backBrush, bounds);

                    using (Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
                    using (Font font = new Font(
                        view.Font, GetFontStyle(node, nColumnIndex)))
                    {
                        g.DrawString(
                            stringValue, font, foreBrush,
                            bounds, fmt);

                        // Right end of the drawn text plus 16 pixels; the right-to-left connector
                        // line starts there.
                        iLabelWidth = bounds.Left + (int)g.MeasureString(stringValue, font).Width + 16;
                    }
                }
            } 

            TreeNode modelNode = node.View.GetModelNode(node) as TreeNode;

            // bDraw enables the second pass, bDrawFull chooses a solid line over a lightened
            // dash-dot one, and bIsSTElement marks an expression mapping.
            bool        bDraw = false;
            bool        bDrawFull = false;
            bool        bPaintRightToLeft = false;
            bool        bIsInput = modelNode.IsInput;
            bool        bIsOutput = modelNode.IsOutput;
            bool        bIsPOUPool = modelNode.TopLevelPOUPool;
            bool        bParentNode = false;
            bool        bIsSTElement = false;

            if (((Control)node.View).RightToLeft == RightToLeft.Yes)
            {
                bPaintRightToLeft = true;
            }
            if (modelNode is DataElementNode)
            {
                bDraw = true;
            }
            if (modelNode is ComposerNode)
            {
                bDraw = true;

                IIoMapping map = (modelNode as ComposerNode).FindMapping;
                if (map != null && map.Connection is IIoExpression)
                {
                    bDrawFull = true;
                    bIsSTElement = true;
                }
            }
            // Any existing link forces a solid line, whatever the node type.
            if (modelNode.LinkedNodes.Count > 0)
            {
                bDraw = true;
                bDrawFull = true;
            }

            // Node is collapsed, mark icon with property arrow
            if (!node.Expanded && modelNode.HasChildren)
            {
                // A collapsed parent takes on its children's directions and shows a solid line if
                // a child is linked, but bParentNode keeps it in the view's default colour.
                bParentNode = true;

                bIsInput |= modelNode.ChildIsInput;
                bIsOutput |= modelNode.ChildIsOutput;

                if (modelNode.HasChildLink)
                {
                    bDraw = true;
                    bDrawFull = true;
                }
            }

            if (bDraw)
            {
                Color color = ((Control)node.View).ForeColor;

                // A colour is chosen only when exactly one direction applies: POU pool nodes are
                // light gray, inputs light green and outputs red. Nodes with both directions or
                // neither keep the view's fore colour.
                if (!bParentNode && bIsInput != bIsOutput)
                {
                    if (bIsPOUPool)
                    {
                        color = Color.LightGray;
                    }
                    else
                    {
                        if (bIsInput)
                        {
                            color = Color.LightGreen;
                        }
                        if (bIsOutput)
                        {
                            color = Color.Red;
                        }
                    }
                }

                Brush   brush;
                Pen     pen;

                if (bDrawFull)
                {
                    brush = new SolidBrush(color);

                    // Selected nodes get a 3-pixel pen.
                    if (!modelNode.DrawSelected)
                    {
                        pen = new Pen(brush);
                    }
                    else
                    {
                        pen = new Pen(brush, 3.0f);
                    }

                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                else
                {
                    // Nodes drawn without a solid line use a much lighter tint of the colour with
                    // a dash-dot pattern.
                    brush = new SolidBrush(ControlPaint.LightLight(color));
                    pen = new Pen(brush);

                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                }

                if (!bPaintRightToLeft)
                {
                    // Draw line from icon
                    Rectangle iconBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);
                    // Left to right, the line runs from the cell's outer left edge to the icon, at
                    // the icon's vertical centre.
                    bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Complete);

                    g.DrawLine(pen, bounds.Left, iconBounds.Top + iconBounds.Height / 2, iconBounds.Left, iconBounds.Top + iconBounds.Height / 2);
                }
                else
                {
                    // Right to left, it runs from the end of the label to the view's right edge;
                    // with no label iLabelWidth is 0, so it starts at x 0.
                    Rectangle viewBounds = ((Control)node.View).Bounds;

                    g.DrawLine(pen, iLabelWidth, bounds.Top + bounds.Height / 2, viewBounds.Right, bounds.Top + bounds.Height / 2);
                }

                // Draw input/output triangles
                if (bIsInput || bIsOutput)
                {
                    // Not in ST-Element
                    if (!bIsSTElement)
                    {
                        // Draw triangles if there is enough space to draw it
                        Rectangle iconBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);

                        // Arrows need more than 26 pixels to the left of the icon, a condition
                        // that right-to-left painting skips.
                        if (iconBounds.Left > 26 || bPaintRightToLeft)
                        {
                            bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Complete);

                            // With both directions, two arrows are drawn side by side; offsets are
                            // measured from the left edge, or from the right edge when painting
                            // right to left.
                            if (bIsInput && bIsOutput != false)
                            {
                                if (bPaintRightToLeft)
                                {
                                    DrawArrow(g, bounds, true, bPaintRightToLeft, 25, bIsPOUPool);
                                    DrawArrow(g, bounds, false, bPaintRightToLeft, 10, bIsPOUPool);
                                }
                                else
                                {
                                    DrawArrow(g, bounds, true, bPaintRightToLeft, 5, bIsPOUPool);
                                    DrawArrow(g, bounds, false, bPaintRightToLeft, 20, bIsPOUPool);
                                }
                            }
                            else
                            {
                                // A single arrow sits 20 pixels in from the reference edge.
                                DrawArrow(g, bounds, bIsInput, bPaintRightToLeft, 20, bIsPOUPool);
                            }
                        }
                    }
                }
                // Draw "Structured Text"-Icon in ST-Elements
                if (bIsSTElement)
                {
                    GetStringFormat(view, nColumnIndex);

                    Brush arrowBrush = new SolidBrush(Color.Black);
                    // "ST" is drawn 25 pixels left of the cell's right edge, vertically centred on
                    // its measured height.
                    bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Complete);
                    {

                        using (Font font = new Font(((Control)view).Font, GetFontStyle(node, nColumnIndex)))
                        {
                            string stString = "ST";

                            SizeF size = g.MeasureString(stString, font);

                            g.DrawString(stString,
                                font, arrowBrush,
                                bounds.Right - 25, bounds.Top + ((bounds.Height - size.Height) / 2));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one arrow as a 6-pixel-wide, 6-pixel-long line, with an arrow cap at its left end
        /// for inputs and at its right end for outputs. bDrawConfig receives the right-to-left flag
        /// and switches the reference edge from left to right. For example, left to right at offset
        /// 20, an input spans Left+17 to Left+23 and an output spans Left+23 to Left+29.
        /// </summary>
        internal void DrawArrow(Graphics g, Rectangle bounds, bool bIsInput, bool bDrawConfig, int iOffsetX, bool bIsPOUPool)
        {
            int iSize = 6;
            Brush brush;

            Color color;
            if (bIsPOUPool)
            {
                color = Color.LightGray;
            }
            else if (bIsInput)
            {
                color = Color.LightGreen;
            }
            else
            {
                color = Color.Red;
            }

            brush = new SolidBrush(color);

            Pen arrowpen = new Pen(brush, iSize);

            if (bIsInput)
            {
                arrowpen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                arrowpen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            }
            else
            {
                color = Color.Red;
                arrowpen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                arrowpen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            }


            // Plus 3 for right-to-left inputs and for left-to-right outputs, minus 3 otherwise.
            if ((bDrawConfig && bIsInput) || (!bDrawConfig && !bIsInput))
            {
                iOffsetX += iSize / 2;
            }
            else
            {
                iOffsetX -= iSize / 2;
            }

            if (!bDrawConfig)
            {
                g.DrawLine(
                    arrowpen,
                    bounds.Left + iOffsetX,
                    bounds.Top + bounds.Height / 2,
                    bounds.Left + iOffsetX + iSize,
                    bounds.Top + bounds.Height / 2);
            }
            else
            {
                g.DrawLine(
                    arrowpen,
                    bounds.Right - iOffsetX,
                    bounds.Top + bounds.Height / 2,
                    bounds.Right - iOffsetX + iSize,
                    bounds.Top + bounds.Height / 2);
            }
        }

        public override Rectangle GetEditableArea(
            TreeTableViewNode node, int nColumnIndex,
            Graphics g)
        {
            Rectangle bounds = base.GetEditableArea(
                node, nColumnIndex, g);

            // The editable text area starts after the icon plus 4 pixels and shrinks by the same
            // amount.
            bounds.X = bounds.X + (SystemInformation.SmallIconSize.Width + 4);
            bounds.Width = bounds.Width - (SystemInformation.SmallIconSize.Width + 4);

            return bounds;
        }

        public override int GetPreferredWidth(
            TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Adds the icon width plus 4 pixels to the base label width.
            return base.GetPreferredWidth(node, nColumnIndex, g)
                + (SystemInformation.SmallIconSize.Width + 4);
        }

        #endregion

        #region LabelTreeTableViewRenderer Members
        protected override string ConvertToString(object value)
        {
            // Values that are not icon-label data render as an empty string; otherwise only the
            // label text is converted.
            IconLabelTreeTableViewCellData cellData = value as IconLabelTreeTableViewCellData;
            if (cellData == null)
                return string.Empty;
            else
                return base.ConvertToString(cellData.Label);
        }

        protected override Brush GetForeColorBrush(
            TreeTableViewNode node, int nColumnIndex)
        {
            TreeNode modelNode = node.View.GetModelNode(node) as TreeNode;
            
            // Nodes with an object guid whose object type is assignable to IModuleSlotObject are
            // drawn in gray text.
            if (modelNode != null && modelNode.ObjectGuid != Guid.Empty && typeof(IModuleSlotObject).IsAssignableFrom(modelNode.ObjectType))
            {
                return new SolidBrush(Color.Gray);
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The new modifier hides the base class's static NormalString and PathString, so these
        /// return instances of this renderer.
        /// </summary>
        public static new ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }

        public static new ITreeTableViewRenderer PathString
        {
            get { return s_pathString; }
        }
        #endregion
    }
}
