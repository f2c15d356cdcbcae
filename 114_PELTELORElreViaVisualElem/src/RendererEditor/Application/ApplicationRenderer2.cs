using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewRenderer interface.
    /// This renderer provides a graphic representation of an Application.
    /// </summary>
    internal sealed class ApplicationRenderer2 : IPropertyViewRenderer
    {
        /// <summary>
        /// The Application icon.
        /// </summary>
        private Icon _icon;

        /// <summary>
        /// The constructor.
        /// </summary>
        internal ApplicationRenderer2()
        {
            // The icon is loaded once in the constructor and reused for every drawn cell.
            _icon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
        }

        #region Interface members: IPropertyViewRenderer

        /// <summary>
        /// This method draws the Application name.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="g">Graphics</param>
        /// <implements>IPropertyViewRenderer.DrawCell</implements>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (nodeDescription.Value != null)
            {
                string stValue = GetStringRepresentation(nodeDescription, nColumnIndex);
                if (!string.IsNullOrEmpty(stValue))
                {
                    Rectangle textRectangle = nodeDescription.Bounds;
                    Rectangle iconRect = nodeDescription.Bounds;
                    // The icon sits 1 px inside the cell. The text starts 2 px after the icon and
                    // 2 px down. For example, with a 16 px icon in a 100 px wide cell, the text
                    // gets 82 px.
                    iconRect.X += 1;
                    iconRect.Y += 1;
                    iconRect.Width = _icon.Width;
                    iconRect.Height = _icon.Height;
                    g.DrawIcon(_icon, iconRect);
                    textRectangle.X += _icon.Width + 2;
                    textRectangle.Y += 2;
                    textRectangle.Width -= _icon.Width + 2;
                    // Cuts the text to fit the width that remains after the icon.
                    stValue = GetTruncatedText(stValue, textRectangle.Width, nodeDescription.Font);
                    using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                        g.DrawString(stValue, nodeDescription.Font, brush, textRectangle);
                }
            }
        }

        /// <summary>
        /// The whole Cell is editable.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="g">Graphics</param>
        /// <returns>Rectangle</returns>
        /// <implements>IPropertyViewRenderer.GetEditableArea</implements>
        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        /// <summary>
        /// The preferred width of the Cell is the width of its bounds.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="g">Graphics</param>
        /// <returns>int</returns>
        /// <implements>IPropertyViewRenderer.GetPreferredWidth</implements>
        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// This method returns the Application name as String.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <returns>string</returns>
        /// <implements>IPropertyViewRenderer.GetStringRepresentation</implements>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (nodeDescription.Value == null)
            {
                return string.Empty;
            }
            else
            {
                string stValue = nodeDescription.Value.ToString();
                return stValue;
            }
        }
        #endregion

        #region private methods
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int iTextWidth = TextRenderer.MeasureText(stText, font).Width;

            // Removes one character at a time from just before the "...", measuring again each
            // time. For example, "Application" becomes "Applicat..." once that fits. If no amount
            // of removal fits, only "..." is left.
            if (iTextWidth > iColWidth)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(stText).Append("...");
                int iTextIndex = stText.Length - 1;
                while (iTextWidth > iColWidth && 0 <= iTextIndex)
                {
                    sb.Remove(iTextIndex, 1);
                    stText = sb.ToString();
                    iTextWidth = TextRenderer.MeasureText(stText, font).Width;
                    --iTextIndex;
                }
            }

            return stText;
        }
        #endregion
    }
}
