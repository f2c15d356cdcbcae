/*
 * Draws a trend-recording property cell as the given icon followed by the value text. The text is
 * cut down with an ellipsis when it is wider than the room left beside the icon. The cell stays
 * blank when the value's string form is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
 
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView; // needed for IPropertyViewRenderer, IPropertyViewNodeDescription
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2
{
    internal sealed class TrendRecording2Renderer : IPropertyViewRenderer
    {
        private Icon _icon;                                                                                                // default icon

        internal TrendRecording2Renderer(Icon icon)
        {
            _icon = icon;
        }

        #region IPropertyViewRenderer Members

        /// <summary>
        /// Only the value's null check comes first; _icon is used without a check, so the renderer
        /// needs a non-null icon from its constructor.
        /// </summary>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (null != nodeDescription.Value)
            {
                String stText = GetStringRepresentation(nodeDescription, nColumnIndex);
                if (!String.IsNullOrEmpty(stText))
                {
                    Rectangle rectValue = nodeDescription.Bounds;
                    Rectangle rectIcon = nodeDescription.Bounds;

                    // With a 16-pixel icon, the icon sits at (X+1, Y+1). The text starts at X+18,
                    // 2 pixels below the top, and is 18 pixels narrower than the cell.
                    rectIcon.X += 1;
                    rectIcon.Y += 1;
                    rectIcon.Width = _icon.Width;
                    rectIcon.Height = _icon.Height;

                    g.DrawIcon(_icon, rectIcon);

                    rectValue.X += _icon.Width + 2;
                    rectValue.Y += 2;
                    rectValue.Width -= _icon.Width + 2;

                    stText = GetTruncatedText(stText, rectValue.Width, nodeDescription.Font);

                    using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                        g.DrawString(stText, nodeDescription.Font, brush, rectValue);
                }
            }
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        public String GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (null == nodeDescription.Value)
            {
                return String.Empty;
            }
            return nodeDescription.Value.ToString();
        }

        /// <summary>
        /// Returns the text unchanged if it fits. Otherwise it appends "..." and removes one
        /// character at a time from just before the ellipsis, measuring each time, until the text
        /// fits or no original characters are left. For example, "ABCDEF" becomes "ABCDE...", then
        /// "ABCD...", and so on. The first removal happens even if adding the ellipsis alone would
        /// have fit, because the loop starts from the width measured without it.
        /// </summary>
        internal String GetTruncatedText(String stText, int iColWidth, Font font)
        {
            int iTextWidth = TextRenderer.MeasureText(stText, font).Width;
            if (iTextWidth > iColWidth)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(stText).Append("...");
                int iIndex = stText.Length - 1;
                while ((iTextWidth > iColWidth) && (iIndex >= 0))
                {
                    builder.Remove(iIndex, 1);
                    stText = builder.ToString();
                    iTextWidth = TextRenderer.MeasureText(stText, font).Width;
                    --iIndex;
                }
            }
            return stText;
        }
        #endregion IPropertyViewRenderer Members
    }
}
