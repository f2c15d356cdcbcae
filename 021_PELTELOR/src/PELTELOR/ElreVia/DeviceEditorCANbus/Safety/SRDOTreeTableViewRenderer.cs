using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// Renderer for special cells in SRDO window.
    /// </summary>
    class SRDOTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// BUTTON draws SRDOMappingLabelNode rows as pushbuttons and BOLD_LABEL sets them in bold;
        /// all other rows, and every row in LABEL mode, use the base label drawing.
        /// </summary>
        public enum RenderMode
        {
            BUTTON,
            BOLD_LABEL,
            LABEL
        };

        public SRDOTreeTableViewRenderer(RenderMode eMode, bool bPathEllipses): base(bPathEllipses)
        {
            _eMode = eMode;
        }

        /// <summary>
        /// Returns a ITreeTableViewRenderer for the BoldLabel RenderMode.
        /// </summary>
        public static ITreeTableViewRenderer BoldLabel
        {
            get
            {
                return s_BoldLabel;
            }
        }

        /// <summary>
        /// Returns a ITreeTableViewRenderer for the Button RenderMode.
        /// </summary>
        public static ITreeTableViewRenderer Button
        {
            get
            {
                return s_Button;
            }
        }

        /// <summary>
        /// Returns a ITreeTableViewRenderer for the Label RenderMode.
        /// </summary>
        public static ITreeTableViewRenderer Label
        {
            get
            {
                return s_Label;
            }
        }

        /// <summary>
        /// Draws a button with the value in the given cell and column of the
        /// given Node.
        /// </summary>
        /// <param name="node">The Node for which to draw.</param>
        /// <param name="nColumnIndex">The index of the Column for which to draw.</param>
        /// <param name="g">The Graphics used for drawing the cell.</param>
        /// <remarks>
        /// <para>
        /// This method handles
        /// - text coloring and background coloring,
        /// - using the text from ToString() (or null translation)
        /// - drawing text
        /// </para>
        /// <para>
        /// A subclass wants to override this to either define its own Value Label or
        /// call the base-class method and do a custom Value Label after that.
        /// If overridden, an override of GetBackColorBrush and GetForeColorBrush might
        /// be appropriate too.
        /// </para>
        /// </remarks>
        public void DrawButton(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Needs a node attached to a view and a column index valid for node.CellValues. A null
            // display string draws nothing, not even the background.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            ITreeTableNode childNode = view.GetModelNode(node);
            string text = this.ConvertToString(node.CellValues[nColumnIndex]);

            if (text != null)
            {
                Rectangle valueRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

                StringFormat fmt = this.GetStringFormat(view, nColumnIndex);

                // An empty value area is skipped before any brush is created.
                if (valueRect.Width <= 0 || valueRect.Height <= 0)
                {
                    return;
                }

                using (Brush backBrush = this.GetBackColorBrush(node, nColumnIndex))
                {
                    g.FillRectangle(backBrush, valueRect);
                }


                // The button is sized from the model node's value for this column, plus 10 pixels
                // of padding, and is never wider than the cell.
                SizeF textSize = g.MeasureString(childNode.GetValue(nColumnIndex) as string, view.Font);
                // correct textSize before using it and create a correct rectangle
                Rectangle rectangle = new Rectangle();
                rectangle.Width = Math.Min((int)textSize.Width + 10, valueRect.Width);
                rectangle.Height = valueRect.Height;
                if (rectangle.Width != valueRect.Width &&
                    fmt.Alignment == StringAlignment.Center)
                {
                    // Centres the button: cell width 101 and button width 41 give an offset of 50
                    // - 20 = 30, leaving 30 pixels on each side.
                    rectangle.X = valueRect.X + (int)((float)(valueRect.Width - 1) / 2 - (float)(rectangle.Width - 1) / 2);
                }
                else
                {
                    rectangle.X = valueRect.X;
                }
                rectangle.Y = valueRect.Y;

                // The button shows as pushed while its cell is being edited.
                if (node.IsEditing(nColumnIndex))
                {
                    ControlPaint.DrawButton(g, rectangle, ButtonState.Pushed);
                }
                else
                {
                    ControlPaint.DrawButton(g, rectangle, ButtonState.Normal);
                }

                using (Brush frontBrush = this.GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font fnt = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
                    {
                        // Text is laid out in the whole value area with the column's format, not
                        // in the button rectangle, so it lines up with plain label cells.
                        g.DrawString(text, fnt, frontBrush, valueRect, fmt);
                    }
                }
            }

        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Only BUTTON mode changes cell drawing. BOLD_LABEL acts through GetFontStyle, and
            // LABEL is left to the base class.
            switch (_eMode)
            {
                case RenderMode.BUTTON:
                    TreeTableView view = node.View;
                    ITreeTableNode childNode = view.GetModelNode(node);

                    if (childNode is SRDOMappingLabelNode)
                    {
                        this.DrawButton(node, nColumnIndex, g);
                    }
                    else
                    {
                        base.DrawCell(node, nColumnIndex, g);
                    }
                    break;
                default:
                    base.DrawCell(node, nColumnIndex, g);
                    break;
            }
        }

        /// <summary>
        /// To overwrite, just return another FontStyle
        /// </summary>
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (_eMode == RenderMode.BOLD_LABEL)
            {
                TreeTableView view = node.View;
                ITreeTableNode childNode = view.GetModelNode(node);
                if (childNode is SRDOMappingLabelNode)
                {
                    return System.Drawing.FontStyle.Bold;
                }
            }
            return base.GetFontStyle(node, nColumnIndex);
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // In a read-only view every row except SRDOMappingLabelNode rows is grayed. A new
            // brush is returned on each call, and DrawButton disposes it.
            if (node.View.ReadOnly && !(node.View.GetModelNode(node) is SRDOMappingLabelNode))
            {
                return new SolidBrush(Color.Gray);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        RenderMode _eMode;
        /// <summary>
        /// One shared renderer per mode, all without path ellipses, handed out by the BoldLabel,
        /// Button and Label properties.
        /// </summary>
        private static ITreeTableViewRenderer s_BoldLabel = new SRDOTreeTableViewRenderer(RenderMode.BOLD_LABEL, false);
        private static ITreeTableViewRenderer s_Button = new SRDOTreeTableViewRenderer(RenderMode.BUTTON, false);
        private static ITreeTableViewRenderer s_Label = new SRDOTreeTableViewRenderer(RenderMode.LABEL, false);
    } // class SRDOTreeTableViewRenderer
}
