/*
 * Immutable holder for the scaled drawing settings of one visual element: scale type, clipping,
 * frame pen settings, text with its font, color and format, control frame borders and paint offset
 * direction. All values are fixed in the constructor and exposed only through read-only
 * properties. ScaledElementPropertiesCache creates the instances and stores one per element.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
  internal class ScaledElementProperties
  {
    private ScaleType _scaleType;
    private bool _bClipped;
    private bool _bDrawFrame;
    private int _iFrameLineWidth;
    private DashStyle _dsFrame;
    private System.Drawing.Color _cFrame;
    private string _stText;
    /// <summary>
    /// The font is held by reference, not copied; the cache hands the same static default Font to
    /// many instances.
    /// </summary>
    private System.Drawing.Font _font;
    private System.Drawing.Color _cFont;
    private System.Drawing.StringFormat _sfText;
    private PaintOffsetDirection _paintOffsetDirection;

    /// <summary>
    /// Border sizes supplied by the cache, which reads them from style entries for TabControl and
    /// GroupBox or uses its defaults of 2 and 5.
    /// </summary>
    private int _iControlFrameBorder;
    private int _iControlTextFrameBorder;

    /// <summary>
    /// Requires a font and throws ArgumentNullException without one, and turns a null text into an
    /// empty string so Text is never null; no other argument is checked, so the string format may
    /// be null.
    /// </summary>
    public ScaledElementProperties(ScaleType sc, bool bClipped, bool bDrawFrame, int iFrameLineWidth, DashStyle dsFrame, System.Drawing.Color frameColor, string stText, System.Drawing.Font font, System.Drawing.Color cFont, System.Drawing.StringFormat sfText, int iControlFrameBorder, int iControlTextFrameBorder, PaintOffsetDirection paintOffsetDirection)
    {
      if (font == null)
      {
        throw new System.ArgumentNullException("font");
      }
      if (stText == null)
      {
        stText = string.Empty;
      }
      this._scaleType = sc;
      this._bClipped = bClipped;
      this._bDrawFrame = bDrawFrame;
      this._iFrameLineWidth = iFrameLineWidth;
      this._dsFrame = dsFrame;
      this._cFrame = frameColor;
      this._stText = stText;
      this._font = font;
      this._cFont = cFont;
      this._sfText = sfText;
      this._iControlFrameBorder = iControlFrameBorder;
      this._iControlTextFrameBorder = iControlTextFrameBorder;
      this._paintOffsetDirection = paintOffsetDirection;
    }

    internal PaintOffsetDirection PaintOffsetDirection
    {
      get { return _paintOffsetDirection; }
    }

    internal int ControlFrameBorder
    {
      get { return _iControlFrameBorder; }
    }

    internal int ControlTextFrameBorder
    {
      get { return _iControlTextFrameBorder; }
    }

    internal ScaleType ScaleType
    {
      get { return _scaleType; }
    }

    public bool Clipped
    {
      get { return _bClipped; }
    }
    public bool DrawFrame
    {
      get { return _bDrawFrame; }
    }
    public System.Drawing.Color FrameColor
    {
      get { return _cFrame; }
    }
    
    public int FrameLineWidth
    {
      get { return _iFrameLineWidth; }
    }
    public DashStyle DashStyle
    {
      get { return _dsFrame; }
    }
    public string Text
    {
      get { return _stText; }
    }
    public System.Drawing.Font Font
    {
      get { return _font; }
    }
    public System.Drawing.Color FontColor
    {
      get { return _cFont; }
    }
    public System.Drawing.StringFormat TextFormat
    {
      get { return _sfText; }
    }
  }
}
