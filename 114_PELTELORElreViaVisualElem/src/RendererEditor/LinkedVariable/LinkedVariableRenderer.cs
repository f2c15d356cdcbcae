/*
 * Draws a linked-variable property cell in the property view and supplies its text. Two
 * placeholder values appear only as localized captions. Any other value is drawn as text, with a
 * small push button at the cell's right edge that carries the linked-variable icon. The icon is
 * loaded from the engine's resource manager when the renderer is created.
 */
using System;
using System.Resources;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.PropertyView;

using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
    internal sealed class LinkedVariableRenderer : IPropertyViewRenderer
    {
        /// <summary>
        /// Loaded once per renderer instance. If it is null, DrawCell still draws the button but
        /// leaves out the icon.
        /// </summary>
        private Icon _icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LinkedVariableRenderer), "PELTELOR.ElreVia.VisualElem.Resources.LinkedVariable.ico");

        #region IPropertyViewRenderer Members
        
        /// <summary>
        /// Draws nothing unless the node, its value and the graphics are all non-null. A non-string
        /// value is drawn as empty text, with the button.
        /// </summary>
        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            if (null != nodeDescription && null != nodeDescription.Value && null != g)
            {
                Rectangle rect    = nodeDescription.Bounds;
                Pen pen           = new Pen(Color.Black);

                String stText = nodeDescription.Value as String;
                if (null == stText)
                {
                    stText = String.Empty;
                }
                // The two placeholder values get only their localized captions and no button,
                // matching the editor, which also leaves out the link button for them.
                if ("<toggle/tap variable>".Equals(stText))
                {
                        stText = Strings.LinkedVariable_Text;
                }
                else if ("<NOT toggle/tap variable>".Equals(stText))
                {
                    stText = Strings.LinkedVariableInverted_Text;
                }
                else
                {
                    // The button is a square one pixel inside the cell's top and right edges. For
                    // example, with a cell 20 high whose right edge is at 300, the button is 18x18
                    // at x=281, y=top+1.
                    Rectangle rectButton = new Rectangle();
                    rectButton.Height = rect.Height - 2;
                    rectButton.Width  = rectButton.Height;
                    rectButton.X      = rect.Right - rectButton.Width - 1;
                    rectButton.Y      = rect.Top + 1;


                    ControlPaint.DrawButton(g, rectButton, ButtonState.Normal);

                    Rectangle rectIcon = new Rectangle();
                    rectIcon.X      = rectButton.X;
                    rectIcon.Y      = rectButton.Y;
                    rectIcon.Height = rectButton.Height;


                    // The icon takes the button's position and height but keeps its own width, so
                    // a wider icon spills past the button.
                    if (null != _icon)
                    {
                        rectIcon.Width = _icon.Width;
                        g.DrawIcon(_icon, rectIcon);
                    }
                }
                // The text is drawn across the whole cell rectangle, so long text can run under
                // the button.
                using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                    g.DrawString(stText, nodeDescription.Font, brush, rect);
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

        /// <summary>
        /// Returns the value only when it is a string; null or any other type gives an empty
        /// string.
        /// </summary>
        public String GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (null == nodeDescription.Value)
            {
                return String.Empty;
            }
            String stText = nodeDescription.Value as String;
            if (null == stText)
            {
                return String.Empty;
            }

            return stText; 
        }
        #endregion IPropertyViewRenderer Members
    }
}
