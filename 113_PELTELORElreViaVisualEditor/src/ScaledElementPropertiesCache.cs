/*
 * Builds and caches, per visual element, the scaled drawing settings read from the element's
 * description tree and adjusted by the project's visualization style. The indexer is the entry
 * point: on a miss it runs the Determine helpers, which read attribute nodes through
 * Utilities.FindTypeNodesByAttribute and GetStructureChildValue, and stores an immutable
 * ScaledElementProperties under the element's Identification. Style lookups go through a lazily
 * derived StyleHelper set by SetStyleContext. InvalidateElement drops one entry; InvalidateStyle
 * drops all entries and forces the style to be derived again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
  internal class ScaledElementPropertiesCache
  {
    /// <summary>
    /// Null until SetStyleContext is called; every style lookup checks for null and falls back to
    /// tree values or fixed defaults, so the cache also works without a style.
    /// </summary>
    private ScaledElementPropertiesCache.StyleHelper _styleContext;
    /// <summary>
    /// Returns the cached properties, building them on first access; throws ArgumentNullException
    /// for a null element. Entries are keyed by Identification, so two element objects with the
    /// same Identification share one entry.
    /// </summary>
    public ScaledElementProperties this[PELTELOR.ElreVia.VisualElem.IVisualElem elem]
    {
      get
      {
        if (elem == null)
        {
          throw new System.ArgumentNullException("elem");
        }
        ScaledElementProperties result;
        if (!this._cache.TryGetValue(elem.Identification, out result))
        {
          PELTELOR.ElreVia.VisualElem.ITypeNodeTree descriptionTree = elem.DescriptionTree;
          // Nothing is cached when the tree is missing, so a later access for the same element
          // tries the lookup again.
          if (descriptionTree == null)
          {
            throw new ElementNotInstalledException(elem.TypeName);
          }

          bool bClipped = ScaledElementPropertiesCache.IsClippedFrame(descriptionTree);
          bool bDrawFrame = ScaledElementPropertiesCache.DoDrawFrame(descriptionTree);
          // Element-name overrides win over the tree's Clipping attribute: a TabControl is always
          // clipped and a GroupBox never is.
          if (elem.ElementName.Equals("TabControl"))
          {
            bClipped = true;
          }

          if (elem.ElementName.Equals("GroupBox"))
          {
            bClipped = false;
          }

          PELTELOR.ElreVia.VisualElem.ScaleType scaleType = ScaledElementPropertiesCache.DetermineFrameType(descriptionTree);
          int iFrameLineWidth = ScaledElementPropertiesCache.DetermineFrameLineWidth(descriptionTree);
          DashStyle dashStyle = ScaledElementPropertiesCache.DetermineFrameLineStyle(descriptionTree);
          System.Drawing.Color color = this.DetermineFrameColor(descriptionTree);
          string stText = this.DetermineText(descriptionTree);
          // Defaults for an element without text: no paint offset, black text, and the shared
          // static font and string format.
          PELTELOR.ElreVia.VisualElem.PaintOffsetDirection paintOffsetDirection = PELTELOR.ElreVia.VisualElem.PaintOffsetDirection.None;
          Color text_COLOR = ScaledElementPropertiesCache.s_DefaultFontColor;
          System.Drawing.Font font = ScaledElementPropertiesCache.s_DefaultFont;
          System.Drawing.StringFormat stringFormat = ScaledElementPropertiesCache.s_DefaultStringFormat;
          // Font and format come from the tree only when there is text to draw; that path
          // allocates a new Font per entry, while textless entries share the static default.
          if (stText != string.Empty)
          {
            font = this.DetermineFont(descriptionTree, out text_COLOR);
            stringFormat = this.DetermineTextFormat(descriptionTree);
          }
          else
          {
            // A textless TabControl takes its font from the style's Font-Standard entry when that
            // entry exists and is a font, otherwise it keeps the default font; in both cases it is
            // painted with a downward offset.
            if (elem.ElementName.Equals("TabControl"))
            {
              IVisualizationStyleEntry visualizationStyleEntry;
              if (this._styleContext != null && this._styleContext.Style != null && this._styleContext.Style.TryGetEntry("Font-Standard", out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Font)
              {
                string name = "Arial";
                short fontSize = 12;
                System.Drawing.FontStyle regular = System.Drawing.FontStyle.Regular;
                text_COLOR = System.Drawing.Color.Black;
                IVisualizationStyleFont visualizationStyleFont = (IVisualizationStyleFont)visualizationStyleEntry.Value;
                name = visualizationStyleFont.Name;
                fontSize = (short)visualizationStyleFont.Size;
                regular = visualizationStyleFont.Style;
                font = new System.Drawing.Font(name, fontSize, regular, GraphicsUnit.Pixel);
              }
              paintOffsetDirection = PELTELOR.ElreVia.VisualElem.PaintOffsetDirection.Down;
            }
          }
          // Border widths depend only on the element name and the style, never on the description
          // tree.
          int iControlFrameBorder = this.DetermineControlFrameBorder(elem.ElementName);
          int iControlTextFrameBorder = this.DetermineControlTextFrameBorder(elem.ElementName);
          // A GroupBox is stored with no frame and empty text whatever the tree says; its font and
          // format were already chosen from the original text above.
          if (elem.ElementName.Equals("GroupBox"))
          {
            Size proposedSize = new Size(10, 20);
            System.Windows.Forms.TextRenderer.MeasureText(stText, font);
            bDrawFrame = false;
            stText = string.Empty;
          }

          result = new ScaledElementProperties(scaleType, bClipped, bDrawFrame, iFrameLineWidth, dashStyle, color, stText, font, text_COLOR, stringFormat, iControlFrameBorder, iControlTextFrameBorder, paintOffsetDirection);
          // TryGetValue just missed this key, so Add cannot meet a duplicate; the entry stays
          // until InvalidateElement or InvalidateStyle removes it.
          this._cache.Add(elem.Identification, result);
        }
        return result;
      }
    }

    /// <summary>
    /// Drops one entry so the next indexer access rebuilds it from the current tree; removing a key
    /// that is not cached does nothing.
    /// </summary>
    public void InvalidateElement(PELTELOR.ElreVia.VisualElem.IVisualElem elem)
    {
      this._cache.Remove(elem.Identification);
    }
    /// <summary>
    /// Clears every entry and resets the existing style helper, keeping its project handle and
    /// object guid, so both entries and style are rebuilt on next use.
    /// </summary>
    public void InvalidateStyle()
    {
      this._cache.Clear();
      if (this._styleContext != null)
      {
        this._styleContext.InvalidateStyle();
      }
    }

    private static PELTELOR.ElreVia.VisualPaintCommands.ITextPropertiesService s_FontService = null;
    /// <summary>
    /// Creation is lazy and the service is shared by all cache instances; if creation throws, null
    /// is returned and, since the field stays null, creation is attempted again on the next access.
    /// </summary>
    private ITextPropertiesService TextPropertiesService
    {
      get
      {
        if (s_FontService == null)
        {
          try
          {
            s_FontService = (ITextPropertiesService)ComponentManager.Singleton.CreateInstance(Guids.TextPropertiesService);
          }
          catch
          {
          }
        }
        return s_FontService;
      }
    }

    /// <summary>
    /// Static defaults, so one Font and one StringFormat instance are handed to every entry that
    /// uses them rather than owned by any single entry.
    /// </summary>
    private static System.Drawing.Font s_DefaultFont = new System.Drawing.Font("Arial", 12f);
    private static System.Drawing.Color s_DefaultFontColor = System.Drawing.Color.Black;
    private static System.Drawing.StringFormat s_DefaultStringFormat = System.Drawing.StringFormat.GenericDefault;
    
    /// <summary>
    /// An absent DrawText value becomes an empty string, which is what the indexer tests to skip
    /// the font and format lookup.
    /// </summary>
    private string DetermineText(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tntElem)
    {
      object structureChildValue = ScaledElementPropertiesCache.GetStructureChildValue(tntElem, "DrawText");
      if (structureChildValue == null)
      {
        return string.Empty;
      }
      return (string)structureChildValue;
    }
    /// <summary>
    /// A hollow frame style yields a fully transparent frame color; any other style yields an
    /// opaque one, see GetColorFromObject.
    /// </summary>
    private System.Drawing.Color DetermineFrameColor(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      return this.GetColorFromObject(ScaledElementPropertiesCache.GetStructureChildValue(tnt, "DrawFrameColor"), ScaledElementPropertiesCache.IsHollow(tnt));
    }
    /// <summary>
    /// Builds an alignment bit set from the first OfflineTextProperties node and lets the
    /// text-properties service turn it into a StringFormat. A uint value is ORed in unchanged;
    /// strings map HCENTER to 1, RIGHT to 2, VCENTER to 4 and BOTTOM to 8, case-insensitively, and
    /// any other string adds nothing. Example: "hcenter" with "Bottom" gives 1 | 8 = 9. Without the
    /// service the flags go unused and GenericDefault is returned.
    /// </summary>
    private StringFormat DetermineTextFormat(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tntElem)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] textPropertiesNodes = Utilities.FindTypeNodesByAttribute(tntElem, "OfflineTextProperties");
      uint alignmentFlags = 0u;
      if (textPropertiesNodes.Length > 0)
      {
        PELTELOR.ElreVia.VisualElem.ITypeNode[] horizontalNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "TextHorizontalAlignment");
        object value;
        if (horizontalNodes.Length > 0 && horizontalNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
        {
          value = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)horizontalNodes[0]).Value;
          if (value != null)
          {
            if (value is uint)
            {
              alignmentFlags |= (uint)value;
            }
            else if (value is string)
            {
              string stHorizontal;
              if ((stHorizontal = ((string)value).ToUpperInvariant()) != null)
              {
                if (!(stHorizontal == "HCENTER"))
                {
                  if (stHorizontal == "RIGHT")
                  {
                    alignmentFlags |= 2u;
                  }
                }
                else
                {
                  alignmentFlags |= 1u;
                }
              }
            }
          }
        }
        PELTELOR.ElreVia.VisualElem.ITypeNode[] verticalNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "TextVerticalAlignment");
        if (verticalNodes.Length > 0 && verticalNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
        {
          value = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)verticalNodes[0]).Value;
          if (value is uint)
          {
            alignmentFlags |= (uint)value;
          }
          else if (value is string)
          {
            string stVertical;
            if ((stVertical = ((string)value).ToUpperInvariant()) != null)
            {
              if (!(stVertical == "VCENTER"))
              {
                if (stVertical == "BOTTOM")
                {
                  alignmentFlags |= 8u;
                }
              }
              else
              {
                alignmentFlags |= 4u;
              }
            }
          }
        }
      }

      if (this.TextPropertiesService != null)
        return this.TextPropertiesService.DetermineStringFormat(alignmentFlags);
      else
        return StringFormat.GenericDefault;
    }
    /// <summary>
    /// Only TabControl and GroupBox can get a style-defined border, from an Integer entry named
    /// TabControl-Frame-Border or GroupBox-Frame-Border; any other name, a missing style or a
    /// missing or non-integer entry gives 2.
    /// </summary>
    private int DetermineControlFrameBorder(string stElementName)
    {
      if (this._styleContext != null && this._styleContext.Style != null)
      {
        PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry visualizationStyleEntry;
        if (stElementName.Equals("TabControl") && this._styleContext.Style.TryGetEntry("TabControl-Frame-Border", out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Integer)
        {
          return (int)visualizationStyleEntry.Value;
        }
        else if (stElementName.Equals("GroupBox") && this._styleContext.Style.TryGetEntry("GroupBox-Frame-Border", out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Integer)
        {
          return (int)visualizationStyleEntry.Value;
        }
      }
      return 2;
    }
    /// <summary>
    /// Same pattern with the Text-Frame-Border entries and a default of 5.
    /// </summary>
    private int DetermineControlTextFrameBorder(string stElementName)
    {
      if (this._styleContext != null && this._styleContext.Style != null)
      {
        PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry visualizationStyleEntry;
        if (stElementName.Equals("TabControl") && this._styleContext.Style.TryGetEntry("TabControl-Text-Frame-Border", out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Integer)
        {
          return (int)visualizationStyleEntry.Value;
        }
        else if (stElementName.Equals("GroupBox") && this._styleContext.Style.TryGetEntry("GroupBox-Text-Frame-Border", out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Integer)
        {
          return (int)visualizationStyleEntry.Value;
        }
      }
      return 5;
    }
    /// <summary>
    /// Starts from Arial, 12, Regular, black and overrides these from the first
    /// OfflineTextProperties node, which holds either a font description in its EditorType node or
    /// separate FontName, FontHeight, FontFlags and FontColor nodes. The size is applied in pixels,
    /// not points.
    /// </summary>
    private System.Drawing.Font DetermineFont(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tntElem, out Color cFont)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] textPropertiesNodes = Utilities.FindTypeNodesByAttribute(tntElem, "OfflineTextProperties");
      string fontName = "Arial";
      short fontSize = 12;
      FontStyle fontStyle = System.Drawing.FontStyle.Regular;
      cFont = System.Drawing.Color.Black;
      if (textPropertiesNodes.Length > 0)
      {
        PELTELOR.ElreVia.VisualElem.ITypeNode[] editorTypeNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "EditorType");
        // The EditorType node is considered only when exactly one is found; zero or several pass
        // null, which IsNewFontConfiguration rejects.
        PELTELOR.ElreVia.VisualElem.ITypeNode typeNode = (editorTypeNodes.Length != 1) ? null : editorTypeNodes[0];
        PELTELOR.ElreVia.VisualElem.IFontDescription fontDescription;
        if (this.IsNewFontConfiguration(typeNode, out fontDescription))
        {
          System.Diagnostics.Debug.Assert(fontDescription != null, "fontDesc != null");
          PELTELOR.ElreVia.VisualElem.INamedFontDescription namedFontDescription = fontDescription as PELTELOR.ElreVia.VisualElem.INamedFontDescription;
          PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry visualizationStyleEntry;
          // A named description whose identifier matches a Font entry in the style takes name,
          // size and style from that entry, otherwise the description's own values apply; the
          // color always comes from the description.
          if (namedFontDescription != null && this._styleContext != null && this._styleContext.Style != null && this._styleContext.Style.TryGetEntry(namedFontDescription.Identifier, out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Font)
          {
            IVisualizationStyleFont visualizationStyleFont = (IVisualizationStyleFont)visualizationStyleEntry.Value;
            fontName = visualizationStyleFont.Name;
            fontSize = (short)visualizationStyleFont.Size;
            fontStyle = visualizationStyleFont.Style;
          }
          else
          {
            fontName = fontDescription.Name;
            fontSize = (short)fontDescription.Size;
            fontStyle = fontDescription.Style;
          }
          // A named style color is resolved against the style, falling back to its original color;
          // any other color value is cast directly to Color.
          if (fontDescription.Color is PELTELOR.ElreVia.VisualElem.INamedStyleColor)
          {
            cFont = this.DeriveStyleColor((PELTELOR.ElreVia.VisualElem.INamedStyleColor)fontDescription.Color);
          }
          else
          {
            cFont = (System.Drawing.Color)fontDescription.Color;
          }
        }
        else
        {
          // Legacy layout: each value is taken only when its node is a basic node holding the
          // expected type (string name, short height, uint flags), so a wrong type keeps the
          // default; without the text-properties service the flags are ignored and the style stays
          // Regular.
          uint fontFlags = 0u;
          PELTELOR.ElreVia.VisualElem.ITypeNode[] fontNameNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "FontName");
          object value;
          string nodeFontName;
          if (fontNameNodes.Length > 0 && fontNameNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
          {
            value = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)fontNameNodes[0]).Value;
            nodeFontName = (value as string);
            if (nodeFontName != null)
            {
              fontName = nodeFontName;
            }
          }
          PELTELOR.ElreVia.VisualElem.ITypeNode[] fontHeightNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "FontHeight");
          if (fontHeightNodes.Length > 0 && fontHeightNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
          {
            value = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)fontHeightNodes[0]).Value;
            if (value != null && value is short)
            {
              fontSize = (short)value;
            }
          }
          PELTELOR.ElreVia.VisualElem.ITypeNode[] fontFlagsNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "FontFlags");
          if (fontFlagsNodes.Length > 0 && fontFlagsNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
          {
            value = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)fontFlagsNodes[0]).Value;
            if (value != null && value is uint)
            {
              fontFlags = (uint)value;
            }
          }
          if (this.TextPropertiesService != null)
          {
            fontStyle = this.TextPropertiesService.DetermineFontStyle(fontFlags);
          }
          PELTELOR.ElreVia.VisualElem.ITypeNode[] fontColorNodes = Utilities.FindTypeNodesByAttribute(textPropertiesNodes[0], "FontColor");
          if (fontColorNodes.Length > 0 && fontColorNodes[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
          {
            // Font colors are never treated as hollow, so the result is always opaque; without a
            // FontColor node the color stays black.
            cFont = this.GetColorFromObject(((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)fontColorNodes[0]).Value, false);
          }
        }
      }
      return new System.Drawing.Font(fontName, fontSize, fontStyle, GraphicsUnit.Pixel);
    }
    /// <summary>
    /// True only when the node holds an ArrayList whose first element is an IFontDescription,
    /// returned through fontDesc; a null node, a non-list value or an empty list all give false
    /// with fontDesc null.
    /// </summary>
    private bool IsNewFontConfiguration(PELTELOR.ElreVia.VisualElem.ITypeNode tnFont, out PELTELOR.ElreVia.VisualElem.IFontDescription fontDesc)
    {
      fontDesc = null;
      PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue structuredTypeNodeHasValue = tnFont as PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue;
      if (structuredTypeNodeHasValue == null)
      {
        return false;
      }
      ArrayList arrayList = structuredTypeNodeHasValue.Value as ArrayList;
      if (arrayList == null)
      {
        return false;
      }
      if (arrayList.Count < 1)
      {
        return false;
      }
      fontDesc = (arrayList[0] as PELTELOR.ElreVia.VisualElem.IFontDescription);
      return fontDesc != null;
    }
    /// <summary>
    /// Converts a stored color value to a Color, defaulting to black: a uint is taken as a raw ARGB
    /// value and a named style color is resolved through DeriveStyleColor, while other types keep
    /// black. The alpha byte is then forced: hollow clears it, otherwise it is set to 0xFF.
    /// Example: uint 0x00FF0000 becomes 0xFFFF0000, opaque red, or stays 0x00FF0000, transparent,
    /// when hollow.
    /// </summary>
    private System.Drawing.Color GetColorFromObject(object obj, bool bHollow)
    {
      uint argb;
      Color color = System.Drawing.Color.Black;
      argb = (uint)color.ToArgb();
      if (obj != null)
      {
        if (obj is uint)
        {
          argb = (uint)obj;
        }
        else if (obj is PELTELOR.ElreVia.VisualElem.INamedStyleColor)
        {
          argb = (uint)this.DeriveStyleColor((PELTELOR.ElreVia.VisualElem.INamedStyleColor)obj).ToArgb();
        }
      }
      if (bHollow)
      {
        argb &= 16777215u;
      }
      else
      {
        argb |= 4278190080u;
      }
      // In the default unchecked context the cast keeps the bit pattern, so opaque colors become
      // negative ints, which FromArgb accepts.
      return System.Drawing.Color.FromArgb((int)argb);
    }
    /// <summary>
    /// Hollow means DrawFrameStyle is the number 5 as a short or int, or the string PS_HOLLOW in
    /// any case; anything else, including no value, is not hollow.
    /// </summary>
    private static bool IsHollow(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      object structureChildValue = ScaledElementPropertiesCache.GetStructureChildValue(tnt, "DrawFrameStyle");
      if (structureChildValue != null)
      {
        if (structureChildValue is short)
        {
          return (short)structureChildValue == 5;
        }
        if (structureChildValue is int)
        {
          return (int)structureChildValue == 5;
        }
        if (structureChildValue is string)
        {
          string a = (string)structureChildValue;
          if (a.Equals("PS_HOLLOW", System.StringComparison.OrdinalIgnoreCase))
          {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Reads the same DrawFrameStyle value as IsHollow. An int is cast straight to DashStyle; the
    /// strings PS_SOLID, PS_DASH, PS_DOT, PS_DASHDOT and PS_DASHDOTDOT map case-insensitively to
    /// the matching DashStyle, and a short, any other string or no value gives Solid.
    /// </summary>
    private static DashStyle DetermineFrameLineStyle(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      object structureChildValue = ScaledElementPropertiesCache.GetStructureChildValue(tnt, "DrawFrameStyle");
      if (structureChildValue != null)
      {
        if (structureChildValue is int)
        {
          return (System.Drawing.Drawing2D.DashStyle)((int)structureChildValue);
        }
        if (structureChildValue is string)
        {
          string a;
          if ((a = ((string)structureChildValue).ToUpperInvariant()) != null)
          {
            if (!(a == "PS_SOLID"))
            {
              if (!(a == "PS_DASH"))
              {
                if (!(a == "PS_DOT"))
                {
                  if (!(a == "PS_DASHDOT"))
                  {
                    if (a == "PS_DASHDOTDOT")
                    {
                      return System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    }
                  }
                  else
                  {
                    return System.Drawing.Drawing2D.DashStyle.DashDot;
                  }
                }
                else
                {
                  return System.Drawing.Drawing2D.DashStyle.Dot;
                }
              }
              else
              {
                return System.Drawing.Drawing2D.DashStyle.Dash;
              }
            }
            else
            {
              return System.Drawing.Drawing2D.DashStyle.Solid;
            }
          }
        }
      }
      return System.Drawing.Drawing2D.DashStyle.Solid;
    }
    /// <summary>
    /// A short or int DrawFrameWidth value is the width; anything else gives 1.
    /// </summary>
    private static int DetermineFrameLineWidth(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      object structureChildValue = ScaledElementPropertiesCache.GetStructureChildValue(tnt, "DrawFrameWidth");
      if (structureChildValue != null)
      {
        if (structureChildValue is short)
        {
          return (short)structureChildValue;
        }
        if (structureChildValue is int)
        {
          return (int)structureChildValue;
        }
      }
      return 1;
    }
    /// <summary>
    /// Clipping and frame drawing both come from boolean attributes that default to false.
    /// </summary>
    private static bool IsClippedFrame(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      return ScaledElementPropertiesCache.GetBoolValue(tnt, "Clipping", false);
    }
    /// <summary>
    /// Maps the first ScaleType node's string case-insensitively to Anisotropic, Fixed or
    /// Scrollable; no node, a non-string value or any other text gives Isotropic.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ScaleType DetermineFrameType(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] array = Utilities.FindTypeNodesByAttribute(tnt, "ScaleType");
      if (array.Length != 0 && array[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode && ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode)array[0]).Value is string)
      {
        PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicTypeNode = (PELTELOR.ElreVia.VisualElem.IBasicTypeNode)array[0];
        string text = (string)basicTypeNode.Value;
        if (string.Compare(text, "ANISOTROPIC", System.StringComparison.OrdinalIgnoreCase) == 0)
        {
          return PELTELOR.ElreVia.VisualElem.ScaleType.Anisotropic;
        }
        if (string.Compare(text, "FIXED", System.StringComparison.OrdinalIgnoreCase) == 0)
        {
          return PELTELOR.ElreVia.VisualElem.ScaleType.Fixed;
        }
        if (string.Compare(text, "SCROLLABLE", System.StringComparison.OrdinalIgnoreCase) == 0)
        {
          return PELTELOR.ElreVia.VisualElem.ScaleType.Scrollable;
        }
      }
      return PELTELOR.ElreVia.VisualElem.ScaleType.Isotropic;
    }
    private static bool DoDrawFrame(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt)
    {
      return ScaledElementPropertiesCache.GetBoolValue(tnt, "DrawFrame", false);
    }
    /// <summary>
    /// No matching node or a non-basic first node returns the default, but a basic node whose value
    /// is not a bool returns false rather than the default.
    /// </summary>
    private static bool GetBoolValue(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt, string stNodeAttr, bool bDefaultValue)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] array = Utilities.FindTypeNodesByAttribute(tnt, stNodeAttr);
      if (array.Length == 0)
      {
        return bDefaultValue;
      }
      if (array[0] is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
      {
        PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicTypeNode = (PELTELOR.ElreVia.VisualElem.IBasicTypeNode)array[0];
        return basicTypeNode.Value is bool && (bool)basicTypeNode.Value;
      }
      return bDefaultValue;
    }
    private static object GetStructureChildValue(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt, string stNodeAttr)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] tns = Utilities.FindTypeNodesByAttribute(tnt, stNodeAttr);
      return ScaledElementPropertiesCache.GetStructureChildValue(tns, stNodeAttr);
    }
    /// <summary>
    /// For each node in order, the node's own attribute value names a child; the first basic child
    /// of a structured node whose Name matches that text case-insensitively and whose value is not
    /// null is returned. Children with null values and non-structured nodes are passed over, and
    /// null is returned when nothing matches.
    /// </summary>
    private static object GetStructureChildValue(PELTELOR.ElreVia.VisualElem.ITypeNode[] tns, string stNodeAttr)
    {
      PELTELOR.ElreVia.VisualElem.ITypeNode[] array = tns;
      for (int i = 0; i < array.Length; i++)
      {
        PELTELOR.ElreVia.VisualElem.ITypeNode typeNode = array[i];
        string attributeValue = typeNode.Attributes.GetAttributeValue(stNodeAttr);
        PELTELOR.ElreVia.VisualElem.IStructuredTypeNode structuredTypeNode = typeNode as PELTELOR.ElreVia.VisualElem.IStructuredTypeNode;
        if (structuredTypeNode != null)
        {
          IEnumerator enumerator = structuredTypeNode.GetEnumerator();
          try
          {
            while (enumerator.MoveNext())
            {
              PELTELOR.ElreVia.VisualElem.ITypeNode childTypeNode = (PELTELOR.ElreVia.VisualElem.ITypeNode)enumerator.Current;
              PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicTypeNode = childTypeNode as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
              if (basicTypeNode != null)
              {
                if (((PELTELOR.ElreVia.VisualElem.ITypeNode)basicTypeNode).Name.Equals(attributeValue, System.StringComparison.OrdinalIgnoreCase))
                {
                  if (basicTypeNode.Value != null)
                  {
                    object value = basicTypeNode.Value;
                    return value;
                  }
                }
              }
            }
          }
          finally
          {
            // Disposes the enumerator when it supports IDisposable, as foreach would, including on
            // the early return above.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
              disposable.Dispose();
            }
          }
        }
        
      }
      return null;
    }
    /// <summary>
    /// Looks up the color's CanonicalName as a Color entry in the current style; with no style or
    /// no matching Color entry, OriginalColor is returned.
    /// </summary>
    private System.Drawing.Color DeriveStyleColor(PELTELOR.ElreVia.VisualElem.INamedStyleColor styleColor)
    {
      System.Diagnostics.Debug.Assert(styleColor != null, "styleColor != null");
      if (this._styleContext == null || this._styleContext.Style == null)
      {
        return styleColor.OriginalColor;
      }
      PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry visualizationStyleEntry;
      if (this._styleContext.Style.TryGetEntry(((PELTELOR.ElreVia.VisualElem.INamedStyleObject)styleColor).CanonicalName, out visualizationStyleEntry) && visualizationStyleEntry.Type == VisualizationStyleEntryType.Color)
      {
        return (System.Drawing.Color)visualizationStyleEntry.Value;
      }
      return styleColor.OriginalColor;
    }

    /// <summary>
    /// Replaces any earlier context; entries already cached are kept and still hold values derived
    /// from the previous context until invalidated.
    /// </summary>
    internal void SetStyleContext(int nProjectHandle, System.Guid objectGuid)
    {
      this._styleContext = new ScaledElementPropertiesCache.StyleHelper(nProjectHandle, objectGuid);
    }
    /// <summary>
    /// Derives the visualization style for one project handle and object guid on first access to
    /// Style and keeps it until InvalidateStyle.
    /// </summary>
    internal class StyleHelper
    {
      private int _nProjectHandle;
      private System.Guid _objectGuid;
      private bool _bStyleDerived;
      private PELTELOR.ElreVia.VisualStyles.IVisualizationStyle _style;
      public PELTELOR.ElreVia.VisualStyles.IVisualizationStyle Style
      {
        get
        {
          if (this._bStyleDerived)
          {
            return this._style;
          }
          // The flag is set before deriving, so a null result is kept too and not derived again
          // until InvalidateStyle resets it.
          this._bStyleDerived = true;

          this._style = Utilities.DeriveStyleCached(this._nProjectHandle, this._objectGuid);
          return this._style;
        }
      }
      public StyleHelper(int nProjectHandle, System.Guid objectGuid)
      {
        this._nProjectHandle = nProjectHandle;
        this._objectGuid = objectGuid;
      }

      internal void InvalidateStyle()
      {
        this._bStyleDerived = false;
        this._style = null;
      }
    }
    /// <summary>
    /// Keyed by element Identification; filled only by the indexer and emptied by the two
    /// Invalidate methods.
    /// </summary>
    private System.Collections.Generic.Dictionary<System.Guid, ScaledElementProperties> _cache = new System.Collections.Generic.Dictionary<System.Guid, ScaledElementProperties>();
  }
}
