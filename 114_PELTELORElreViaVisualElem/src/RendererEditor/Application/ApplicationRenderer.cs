using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewRenderer interface.
    /// This renderer provides a graphic representation of an Application.
    /// </summary>
    internal sealed class ApplicationRenderer : IPropertyViewRenderer
    {
        /// <summary>
        /// The default icon for valid Applications.
        /// </summary>
        private Icon _iconDefault;
        /// <summary>
        /// The icon in the case of a missing Application.
        /// </summary>
        private Icon _iconProblem;
        /// <summary>
        /// The whole name of the Application, which contains the visualization manager.
        /// </summary>
        private string _stMyFullyQualifiedApplication;

        /// <summary>
        /// The constructor.
        /// </summary>
        internal ApplicationRenderer(int nProjectHandle, Guid owningObjectGuid)
        {
            // Find Application, which contains the visualization manager
            IMetaObjectStub ownerApplication = null;
            try
            {
                // An invalid owning guid is tolerated, and the name of the owning application then
                // stays null. This only affects cells whose value is empty.
                ownerApplication =
                    APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, owningObjectGuid, typeof(IApplicationObject));
            }
            catch (InvalidObjectGuidException)
            {
            }

           if (ownerApplication != null)
            {
                _stMyFullyQualifiedApplication = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(ownerApplication);
            }

            _iconDefault = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
            _iconProblem = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.Problem.ico");
        }

        #region Interface members: IPropertyViewRenderer

        /// <summary>
        /// This method draws the concatenated Application name.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="g">Graphics</param>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (nodeDescription.Value != null)
            {
                string stApplication = nodeDescription.Value.ToString();
                bool bValueSet = false;
                // An empty value is shown as the owning application. bValueSet records that this
                // fallback supplied the name, so the default icon is kept.
                if(string.IsNullOrEmpty(stApplication))
                {
                    stApplication = _stMyFullyQualifiedApplication;
                    bValueSet = !string.IsNullOrEmpty(_stMyFullyQualifiedApplication);
                }
                if (!string.IsNullOrEmpty(stApplication))
                {
                    Rectangle textRectangle = nodeDescription.Bounds;
                    Icon iconToDraw = _iconDefault;
                    NameGuidObject model = nodeDescription.Value as NameGuidObject;
                    // A value that is not a NameGuidObject is always drawn with the problem icon,
                    // even if it has text.
                    if (model == null)
                    {
                        // Use the icon for the missing Application.
                        iconToDraw = _iconProblem;
                    }
                    else
                    {
                        // An unresolved guid marks the name as problematic, unless the name came
                        // from the owning-application fallback.
                        if (Guid.Empty.Equals(model.Guid) && !bValueSet)
                        {
                            // Use the icon for the missing Application.
                            iconToDraw = _iconProblem;
                        }
                    }
                    // ResourceManager may return null for either icon. Then the text uses the full
                    // cell width with no offset.
                    if (iconToDraw != null)
                    {
                        Rectangle iconRect = nodeDescription.Bounds;
                        iconRect.X += 1;
                        iconRect.Y += 1;
                        iconRect.Width = iconToDraw.Width;
                        iconRect.Height = iconToDraw.Height;
                        g.DrawIcon(iconToDraw, iconRect);
                        textRectangle.X += iconToDraw.Width + 2;
                        textRectangle.Y += 2;
                        textRectangle.Width -= iconToDraw.Width + 2;
                    }
                    stApplication = GetTruncatedText(stApplication, textRectangle.Width, nodeDescription.Font);
                    using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                        g.DrawString(stApplication, nodeDescription.Font, brush, textRectangle);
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
        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// This method returns the Application as Fully Qualified String.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <returns>string</returns>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (nodeDescription.Value == null)
            {
                return string.Empty;
            }
            else
            {
                // For an unresolved NameGuidObject, the text is wrapped in the error format. An
                // empty name is returned unchanged.
                string stValue = nodeDescription.Value.ToString();
                NameGuidObject model = nodeDescription.Value as NameGuidObject;
                if (model != null)
                {
                    // A name without a valid Application is marked as error.
                    if (Guid.Empty.Equals(model.Guid))
                    {
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            return String.Format(Strings.NoValidApplication_Error, stValue);
                        }
                    }
                }

                return stValue;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Same truncation as in ApplicationRenderer2: characters are removed until the text plus
        /// "..." fits. If nothing fits, only "..." remains.
        /// </summary>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int iTextWidth = TextRenderer.MeasureText(stText, font).Width;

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
