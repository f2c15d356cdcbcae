/*
 * Draws a property-view cell for a font size value as one line of text and builds the text that is
 * shown. DrawCell gets its text from GetStringRepresentation. A value implementing IFontSizeObject
 * is shown as its expression, with its unit in angle brackets, and a plain string is shown
 * unchanged. GetEditableArea and GetPreferredWidth both return the node's bounds unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
  public class FontSizeObjectRenderer : IPropertyViewRenderer
  {
    public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      // Only the description is checked up front, so a null g with a null value returns without
      // drawing or throwing.
      if (nodeDescription == null)
        throw new ArgumentNullException("nodeDescription");

      if (nodeDescription.Value != null)
      {
        if (g == null)
          throw new ArgumentNullException("g");

        // Rectangle is a struct, so this copy can be changed without moving the node's bounds; X
        // 10 and Width 100 become X 12 and Width 98, keeping the right edge fixed.
        Rectangle textRect = nodeDescription.Bounds;
        textRect.X += 2;
        textRect.Width -= 2;

        // Long text ends in an ellipsis, '&' is drawn literally rather than as a mnemonic, and the
        // line is centred vertically.
        TextFormatFlags flags = 
          TextFormatFlags.EndEllipsis |
          TextFormatFlags.NoPrefix |
          TextFormatFlags.SingleLine |
          TextFormatFlags.VerticalCenter;

        TextRenderer.DrawText(g, GetStringRepresentation(nodeDescription, nColumnIndex), nodeDescription.Font, textRect, nodeDescription.ForeColor, Color.Transparent, flags);
      }
    }

    #region IPropertyViewRenderer Member
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "do nothing")]
    public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      Rectangle retVal = nodeDescription.Bounds;
      return retVal;
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "can not be null")]
    public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      int iReturn;
      iReturn = nodeDescription.Bounds.Width;
      return iReturn;
    }

    public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
    {
      string _sReturn = null;
      IFontSizeObject exprValue = nodeDescription.Value as IFontSizeObject;
      if (exprValue != null)
      {
        // Expression "12" with Unit "pt" gives "12 <pt>", and an empty unit gives "12"; an empty
        // expression gives "" even when a unit is set.
        _sReturn = string.IsNullOrEmpty(exprValue.Expression) ? string.Empty : exprValue.Expression + (string.IsNullOrEmpty(exprValue.Unit) ? string.Empty : " <" + exprValue.Unit + ">");
      }
      else
      {
        // A value that is neither a font size object nor a string yields null here, which the
        // return turns into an empty string.
        _sReturn = nodeDescription.Value as string;
      }
      return _sReturn ?? string.Empty;
    }
    #endregion
  }

}
