/*
 * Draws a monitoring box for one watched variable of a CFC element and lets the user prepare a
 * value to write or force. The constructor resolves the display mode, which a displaymode
 * attribute may override, and picks a shared converter. Paint calls GetSize first. GetSize
 * estimates the width from a worst-case literal length for the variable's type times a measured
 * average character width. Paint then formats the live and prepared values through GetTextDisplay
 * and colours the box by flow-control or boolean state. Converters, font, brushes and pens are
 * static, and UpdateGdiObjects rebuilds the GDI objects from editor options.
 */
using System;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Each instance is bound to one item, one variable reference and its online counterpart; only
    /// the static members are shared across instances.
    /// </summary>
    public class WatchBox : ICFCWatchBox
    {
        /// <summary>
        /// Throws for a null item, varRef or onlineVarRef. onlineState is stored as given and is
        /// read later only by PrepareValue, which passes its online application to the change/force
        /// value service.
        /// </summary>
        public WatchBox(ICFCItem item, IVarRef varRef, IOnlineVarRef onlineVarRef, DisplayMode displayMode, bool bShowPreparedValue,
            bool bFlowControlEnabled, OnlineState onlineState)
        {
            if (item == null)
                throw new ArgumentNullException("element");
            if (varRef == null)
                throw new ArgumentNullException("varRef");
            if (onlineVarRef == null)
                throw new ArgumentNullException("onlineVarRef");

            _item = item;
            _varRef = varRef;
            _onlineVarRef = onlineVarRef;
            // _varRef must already be assigned at this point, because GetEffectiveDisplayMode
            // reads it to look up a displaymode attribute; if it were still null, the global mode
            // would come back unchanged.
            _displayMode = GetEffectiveDisplayMode(displayMode);
            _bShowPreparedValue = bShowPreparedValue;
            _bFlowControl = bFlowControlEnabled;
            _onlineState = onlineState;

            // Any mode other than Binary or Hexadecimal, including unknown values, falls through
            // to the decimal converter; GetSize switches on the same _displayMode with the same
            // decimal default.
            switch (_displayMode)
            {
                case DisplayMode.Binary:
                    _converter = s_binaryConverter;
                    break;
                case DisplayMode.Decimal:
                default:
                    _converter = s_decimalConverter;
                    break;
                case DisplayMode.Hexadecimal:
                    _converter = s_hexadecimalConverter;
                    break;
            }
        }
        
        /// <summary>
        /// Builds a box with no item or variable reference. _size stays empty, and GetSize returns
        /// it unchanged because _varRef is null, so this box has zero size.
        /// </summary>
        public WatchBox(bool bFlowControlEnabled)
        {
            _size = Size.Empty;
            _bFlowControl = bFlowControlEnabled;
        }

        /// <summary>
        /// Runs once before first use: it creates one IEC converter per display mode and the first
        /// set of shared drawing objects.
        /// </summary>
        static WatchBox()
        {
            s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
            s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            UpdateGdiObjects();
        }

        /// <summary>
        /// Disposes each previously created shared font, brush, pen and string format, then
        /// recreates them from the current OptionsHelper values. The null-conditional calls let the
        /// first run from the static constructor pass with nothing to dispose yet. Because the
        /// objects are static, a rebuild affects every box at once.
        /// </summary>
        private static void UpdateGdiObjects()
        {
            s_font?.Dispose();
            s_foregroundBrush?.Dispose();
            s_backgroundBrush?.Dispose();
            s_borderBrush?.Dispose();
            s_borderPen?.Dispose();
            s_brushFlowControlReachedForeground?.Dispose();
            s_brushFlowControlReachedForegroundForced?.Dispose();
            s_brushFlowControlReachedBackground?.Dispose();
            s_brushFlowControlReachedBorder?.Dispose();
            s_penFlowControlReachedBorder?.Dispose();
            s_brushFlowControlNotReachedForeground?.Dispose();
            s_brushFlowControlNotReachedForegroundForced?.Dispose();
            s_brushFlowControlNotReachedBackground?.Dispose();
            s_stringFormat?.Dispose();

            // Watch text uses 85% of the editor font size, so a 10 pt option font gives 8.5 pt.
            s_font = new Font(OptionsHelper.Font, OptionsHelper.FontSize * 0.85f);

            // Alpha 128 makes the monitoring colours about half transparent.
            s_foregroundBrush = new SolidBrush(Color.FromArgb(128, OptionsHelper.MonitoringForegroundColor));
            s_backgroundBrush = new SolidBrush(Color.FromArgb(128, OptionsHelper.MonitoringBackgroundColor));
            // Borders use a darker shade of the background colour, so the outline matches the
            // fill.
            s_borderBrush = new SolidBrush(ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));
            s_borderPen = new Pen(ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));

            s_brushFlowControlReachedForeground = new SolidBrush(Color.FromArgb(128, OptionsHelper.FlowControlForegroundColor));
            // Forced values get semi-transparent red text, here for reached boxes and likewise in
            // the not-reached variant below.
            s_brushFlowControlReachedForegroundForced = new SolidBrush(Color.FromArgb(128, Color.Red));
            s_brushFlowControlReachedBackground = new SolidBrush(Color.FromArgb(128, OptionsHelper.FlowControlBackgroundColor));
            s_brushFlowControlReachedBorder = new SolidBrush(ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));
            s_penFlowControlReachedBorder = new Pen(ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));

            // Not-reached flow-control boxes use fixed gray text on white rather than option
            // colours.
            s_brushFlowControlNotReachedForeground = new SolidBrush(Color.FromArgb(128, Color.Gray));
            s_brushFlowControlNotReachedForegroundForced = new SolidBrush(Color.FromArgb(128, Color.Red));
            s_brushFlowControlNotReachedBackground = new SolidBrush(Color.FromArgb(128, Color.White));
            // These come from the shared Brushes and Pens sets, so they are assigned rather than
            // created and are left out of the dispose list above.
            s_brushFlowControlNotReachedBorder = Brushes.Gray;
            s_penFlowControlNotReachedBorder = Pens.Gray;

            // Text is centered horizontally and vertically on a single unclipped line, and '&' is
            // shown literally because hotkey prefixes are turned off.
            s_stringFormat = new StringFormat(StringFormat.GenericDefault);
            s_stringFormat.Alignment = StringAlignment.Center;
            s_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            s_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            s_stringFormat.LineAlignment = StringAlignment.Center;
            s_stringFormat.Trimming = StringTrimming.None;

            // Clearing the cached average character size makes the next GetSize call with a
            // Graphics object measure the new font again. Until then, sizes computed without
            // Graphics have zero character width.
            s_avgCharSize = Size.Empty;
        }

        public ICFCItem Item { get { return _item; } }
        public IOnlineVarRef OnlineVarRef { get { return _onlineVarRef; } }

        /// <summary>
        /// Marks the box as released. Paint then leaves the value text empty, although the colour
        /// choosers still read the online reference.
        /// </summary>
        public void Release()
        {
            _bReleased = true;
        }

        public Rectangle Bounds
        {
            // Combines the current location with Size, which may trigger a size calculation
            // without a Graphics object.
            get { return new Rectangle(Location, Size); }
        }

        public Size Size
        {
            get
            {
                // Returns the cached size when one exists. Otherwise it calls GetSize without
                // Graphics, which can only produce a character width if the shared average
                // character size was already measured.
                if (_size == Size.Empty)
                    return GetSize();
                else
                    return _size;
            }
        }

        /// <summary>
        /// Reflects the flags set during the last Paint. _bPreparedValueShortened is only updated
        /// when a prepared value is formatted, so otherwise it keeps its earlier state.
        /// </summary>
        internal bool IsShortened
        {
            get { return _bPreparedValueShortened || _bMonitoringValueShortened; }
        }

        public Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }

        /// <summary>
        /// When set, Paint draws only the coloured box and outline, with empty text.
        /// </summary>
        internal bool ReachedOnly { get;set;}

        public string ValueString
        {
            get
            {
                try
                {
                    // works for native and IEC_STRING types. WSTRING not supported
                    TypeClass typeClass = TypeClass.None;
                    // Uses the declared watch type's class directly, without resolving subrange or
                    // reference types as GetTextDisplay does; with no type, the converter gets
                    // TypeClass.None.
                    if (_varRef.WatchExpression.Type != null)
                        typeClass = _varRef.WatchExpression.Type.Class;
                    // A null value from SafeGetValue is passed on to the converter as is; any
                    // exception from the converter or the references ends up as "???".
                    return _converter.GetLiteralText(SafeGetValue(), typeClass);
                }
                catch
                {
                    // Crash if accessing invalid panel
                    return "???";
                }
            }
        }

        internal IVarRef VarRef
        {
            get { return _varRef; }
        }

        /// <summary>
        /// Draws in a fixed order: background fill, outline, optional F or C icon, shortening
        /// arrow, and then the text, so each later step paints over the earlier ones. The box
        /// starts at _location.X and is centered vertically within nHeight.
        /// </summary>
        public void Paint(Graphics gfx, int nHeight, Color backgroundColor)
        {
            bool bForced = false;
            bool bConstant = false;
            if (gfx == null)
                throw new ArgumentNullException("gfx");

            // Measuring with the Graphics object first can fill the shared average character size
            // and _size, and the width check below depends on them.
            Size sizeShortString = GetSize(gfx);

            string sValue = string.Empty, sPreparedValue  = string.Empty;
            // Value text is only produced when the box has a width, has not been released and the
            // reference is reachable. Otherwise the strings stay empty and only the coloured box
            // is drawn.
            if (_size.Width > 0 && !_bReleased && _onlineVarRef.State != VarRefState.Unreachable)
            {
                bForced = _onlineVarRef.Forced;
                bConstant = _varRef.GetFlag(VarRefFlag.Persistent);
                // A reachable but non-valid state shows "???" instead of a value.
                if (_onlineVarRef.State == VarRefState.Valid)
                {
                    // This call also sets _bMonitoringValueShortened, which decides below whether
                    // the shortening arrow is drawn.
                    sValue = GetTextDisplay(_onlineVarRef.Value, _onlineVarRef.Expression.Type,
                        out _bMonitoringValueShortened);
                    // Rebuilds the shared GDI objects from the options on each paint of a valid
                    // value. This also clears the cached average character size, so the next
                    // GetSize with Graphics measures the font again.
                    UpdateGdiObjects();
                    // The prepared value is wrapped as " <...>" after the live value, and its own
                    // shortening flag is set by this call.
                    if (_bShowPreparedValue && _onlineVarRef.PreparedValue != null)
                    {
                        sPreparedValue = " <" + GetTextDisplay(_onlineVarRef.PreparedValue, _onlineVarRef.Expression.Type, 
                            out _bPreparedValueShortened) + ">";
                    }
                }
                else
                    sValue = "???";
            }

            //// Fill rectangle
            gfx.FillRectangle(
                GetBackgroundBrush(),
                _location.X, _location.Y + (nHeight - sizeShortString.Height) / 2,
                sizeShortString.Width, sizeShortString.Height);
            // The fill above and this outline share one vertical offset, (nHeight - box height) /
            // 2. With nHeight 20 and a box 14 pixels high, the box starts 3 pixels below
            // _location.Y.
            gfx.DrawRectangle(GetBorderPen(),
                _location.X, _location.Y + (nHeight - sizeShortString.Height) / 2,
                sizeShortString.Width, sizeShortString.Height);

            //// Draw forced                  

            // where to draw the text (and the next arrow if shortened)
            int nWidthToDrawText;

            // A forced value shows a dark red square with "F" at the left edge. The "C" square for
            // the persistent flag only appears when the value is not forced. The square's side is
            // Bounds.Height, the cached box height.
            if (bForced)
            {
                // the 'F' Icon
                var rcIcon = new Rectangle(
                    new Point(_location.X, _location.Y + (nHeight - sizeShortString.Height) / 2),
                    new Size(Bounds.Height, Bounds.Height));
                gfx.FillRectangle(Brushes.DarkRed, rcIcon);
                gfx.DrawString("F", s_font, Brushes.White, rcIcon, s_stringFormat);
            }
            else if(bConstant)
            {
                // the 'C' Icon
                var rcIcon = new Rectangle(
                    new Point(_location.X, _location.Y + (nHeight - sizeShortString.Height) / 2),
                    new Size(Bounds.Height, Bounds.Height));
                gfx.FillRectangle(Brushes.DarkGreen, rcIcon);
                gfx.DrawString("C", s_font, Brushes.White, rcIcon, s_stringFormat);                
            }


            // Text normally spans the full box width; a shortened value gives a strip as wide as
            // the box is high to the arrow.
            nWidthToDrawText = sizeShortString.Width;
            if (IsShortened)
            {
                // Draw shortened arrow
                nWidthToDrawText -= sizeShortString.Height;
                // The arrow is a right-pointing triangle 4 pixels wide and 8 high, centered on the
                // middle of the row. For _location (100, 50), nHeight 20, a box width of 50 and a
                // height of 14, the text keeps 36 pixels, so x runs from 136 to 140 and y from 56
                // to 64.
                int y = _location.Y + nHeight / 2;
                int y1 = y - 4;
                int y2 = y + 4;
                int x = _location.X + nWidthToDrawText;
                int x2 = x + 4;
                // s_threePoints is one static buffer shared by all boxes and overwritten here on
                // each shortened paint.
                s_threePoints[0].X = x; s_threePoints[0].Y = y1;
                s_threePoints[1].X = x2; s_threePoints[1].Y = y;
                s_threePoints[2].X = x; s_threePoints[2].Y = y2;
                gfx.FillPolygon(s_borderBrush, s_threePoints);
            }

            // With ReachedOnly set, no text is drawn. Otherwise the value and any prepared-value
            // suffix are centered in the text width left after the arrow strip.
            gfx.DrawString(
                ReachedOnly ? string.Empty :
                string.IsNullOrEmpty(sPreparedValue) ? sValue : sValue + sPreparedValue,
                s_font,
                GetForegroundBrush(),
                new RectangleF(_location.X, _location.Y + (nHeight - sizeShortString.Height) / 2, nWidthToDrawText, sizeShortString.Height),
                s_stringFormat);
        }

        /// <summary>
        /// 63 characters of letters, digits and underscore; GetSize divides their measured width by
        /// 63 to get an average character width.
        /// </summary>
        static readonly string TEST_STRING = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";

        /// <summary>
        /// Formats one value for display and reports through bShortend whether text was dropped.
        /// Strings and reals are shortened; all other classes pass through the selected converter
        /// unchanged. Any exception, for example from a failed cast or a null type, yields "???"
        /// with the flag as set so far.
        /// </summary>
        string GetTextDisplay(object value, ICompiledType type, out bool bShortend)
        {
            bShortend = false;

            // determine string value
            string sValue = string.Empty;
            try
            {
                TypeClass type_class = type.Class;
                // Subrange and reference types are formatted by the class of the type they refer
                // to.
                if (type_class == TypeClass.Subrange || type_class == TypeClass.Reference)
                    type_class = type.DeRefType.Class;

                switch (type_class)
                {
                    case TypeClass.String:
                    case TypeClass.WString:
                        sValue = (string)value;
                        char cQuote = type_class == TypeClass.String ? '\'' : '\"';
                        // Strings longer than 10 characters keep only the first 10 and lose the
                        // closing quote as a sign of shortening, so the 12-character ABCDEFGHIJKL
                        // becomes 'ABCDEFGHIJ with no trailing quote. STRING values use single
                        // quotes and WSTRING values double quotes.
                        if (sValue.Length > 10)
                        {
                            sValue = sValue.Substring(0, 10);
                            bShortend = true;
                        }
                        sValue = cQuote + sValue;
                        if (!bShortend)
                        {
                            sValue += cQuote;
                        }
                        break;

                    case TypeClass.Real:
                    case TypeClass.LReal:
                        string sFullValue;
                        // A float value is cast as float and anything else as double. A value of
                        // any other boxed type makes the cast throw, and the result becomes "???".
                        if (value is float)
                        {
                            var fValue = (float)value;
                            // Format G3 keeps three significant digits in the invariant culture,
                            // so 3.14159 becomes "3.14".
                            sValue = fValue.ToString("G" + 3, NumberFormatInfo.InvariantInfo);
                        }
                        else
                        {
                            var dValue = (double)value;
                            sValue = dValue.ToString("G" + 3, NumberFormatInfo.InvariantInfo);
                        }
                        sFullValue = _converter.GetLiteralText(value, type_class);
                        // The value counts as shortened whenever the three-digit text is not
                        // identical to the converter's full literal for the same value.
                        bShortend = sValue != sFullValue;
                        break;

                    default:
                        // All other classes, including enums and times, use the converter's
                        // literal text without shortening.
                        sValue = _converter.GetLiteralText(value, type_class);
                        break;
                }
            }
            catch
            {
                // Crash if accessing invalid panel
                sValue = "???";
            }
            return sValue;
        }

        /// <summary>
        /// Maximale Größe der Box anhand des Monitoringausdrucks bestimmen
        /// To get the right size call it with a Graphics object.
        /// Otherwise we only try to calculate the density, what can be quite faulty.
        /// </summary>
        Size GetSize()
        {
            // Without Graphics nothing is measured. While the shared average character size is
            // still empty, the result has zero height, and its width is at most the 30-pixel icon
            // allowance.
            return GetSize(null);
        }

        /// <summary>
        /// Computes _size as the average character size with its width multiplied by a worst-case
        /// character count for the variable's type. It then adds room for a shown prepared value
        /// and for the F/C icon, stores the result in _size and returns it.
        /// </summary>
        Size GetSize(Graphics gfx)
        {
            // Recomputes whenever a variable reference exists and either no size is cached yet or
            // an online reference is present; otherwise the cached or empty size is returned as
            // is.
            if (_size == Size.Empty && _varRef != null || _size != Size.Empty && _varRef != null && _onlineVarRef != null)
            {
                TypeClass typeClass = _varRef.WatchExpression.Type.Class;
                if (typeClass == TypeClass.Subrange || typeClass == TypeClass.Reference)
                    typeClass = _varRef.WatchExpression.Type.DeRefType.Class;
                // Each count is the length of a representative longest literal for the type and
                // display mode. For example, a DINT in hexadecimal uses "16#FFFFFFFF" (11
                // characters), and in decimal "-2147483647" (also 11).
                int nRequiredCharCount = 0;
                switch (typeClass)
                {
                    case TypeClass.Bool:
                    case TypeClass.Bit:
                        nRequiredCharCount = "FALSE".Length;
                        break;
                    case TypeClass.Byte:
                    case TypeClass.USInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#11111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "255".Length;
                                break;
                        }
                        break;
                    case TypeClass.Date:
                        nRequiredCharCount = "D#2004-08-13".Length;
                        break;
                    case TypeClass.DT:
                        nRequiredCharCount = "DT#2004-08-13-10:34:57.999".Length;
                        break;
                    case TypeClass.DInt:
                    case TypeClass.DWord:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#11111111111111111111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFFFFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "-2147483647".Length;
                                break;
                        }
                        break;
                    case TypeClass.Enum:
                        // Enums get a fixed allowance of 10 characters.
                        nRequiredCharCount = 10;
                        break;
                    case TypeClass.Int:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#1111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "-32767".Length;
                                break;
                        }
                        break;
                    case TypeClass.LInt:
                    case TypeClass.LWord:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFFFFFFFFFFFFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "-18446744073709551615".Length;
                                break;
                        }
                        break;
                    case TypeClass.Real:
                    case TypeClass.LReal:
                        // Reals are shown with three significant digits. The 3 digits plus 8
                        // characters for sign, point, exponent and a space give 11.
                        nRequiredCharCount = 3 + "-.E-308 ".Length;
                        break;
                    case TypeClass.Pointer:
                    case TypeClass.Reference:
                        // With a known application, the width follows its pointer size at two hex
                        // digits per unit, so a size of 8 gives 3 + 16 = 19 characters. Without an
                        // application guid, 19 characters are assumed.
                        if (_varRef.ApplicationGuid != Guid.Empty)
                            nRequiredCharCount = "16#".Length + APEnvironment.LanguageModelMgr.CalculatePointerSize(_varRef.ApplicationGuid) * 2;
                        else
                            nRequiredCharCount = "16#FFFFFFFFFFFFFFFF".Length;
                        break;
                    case TypeClass.SInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#11111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "-127".Length;
                                break;
                        }                        
                        break;
                    case TypeClass.String:
                    case TypeClass.WString:
                        // Strings allow the 10 characters that GetTextDisplay keeps, plus two
                        // quotes and a space: 13 in total.
                        nRequiredCharCount = 10 + "\'\' ".Length;
                        break;
                    case TypeClass.Time:
                        nRequiredCharCount = "T#-47d24h60m60s999.999ms".Length;
                        break;
                    case TypeClass.LTime:
                        nRequiredCharCount = "LTIME#1000d15h23m12s34ms2us44ns".Length;
                        break;
                    case TypeClass.TOD:
                        nRequiredCharCount = "TOD#23:59:59.999".Length;
                        break;
                    case TypeClass.UDInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#11111111111111111111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFFFFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "4294967295".Length;
                                break;
                        }
                        break;
                    case TypeClass.Word:
                    case TypeClass.UInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#1111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "65535".Length;
                                break;
                        }
                        break;
                    case TypeClass.ULInt:
                        switch (_displayMode)
                        {
                            case DisplayMode.Binary:
                                nRequiredCharCount = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
                                break;
                            case DisplayMode.Hexadecimal:
                                nRequiredCharCount = "16#FFFFFFFFFFFFFFFF".Length;
                                break;
                            case DisplayMode.Decimal:
                            default:
                                nRequiredCharCount = "18446744073709551615".Length;
                                break;
                        }
                        break;
                    // Other type classes get zero characters, so their width comes only from the
                    // icon allowance below, if it applies.
                    default:
                        nRequiredCharCount = 0;
                        break;
                }

                // The average character size is measured once per font build. Width is the
                // measured width of the test string divided by its length and rounded up; height
                // is the rounded-up line height. For example, 441.0 pixels / 63 gives 7.
                if (s_avgCharSize == Size.Empty && gfx != null)
                {
                    var sizeF = gfx.MeasureString(TEST_STRING, s_font, -1, s_stringFormat);
                    s_avgCharSize.Width = (int)Math.Ceiling(sizeF.Width / TEST_STRING.Length);
                    s_avgCharSize.Height = (int)Math.Ceiling(sizeF.Height);
                }
                // Size is a struct, so the width scaling below works on a copy and leaves
                // s_avgCharSize untouched.
                _size = s_avgCharSize;
                               
                // Any exception from the references here resets _size to empty, so the Size
                // property calls GetSize again on its next read.
                try
                {
                    // With a prepared value shown, the count is doubled and 2 is added. An INT in
                    // decimal (6 characters) becomes 6 * 2 + 2 = 14 characters, or 98 pixels at 7
                    // per character. Forced or persistent variables then get 30 more pixels.
                    if (_bShowPreparedValue && _onlineVarRef != null && _onlineVarRef.PreparedValue != null)
                    {
                        _size.Width *= nRequiredCharCount * 2 + 2;
                    }
                    else
                        _size.Width *= nRequiredCharCount;
                    
                    // add size for forced variables ('F' icon)
                    if ((_onlineVarRef != null && _onlineVarRef.Forced) || (_varRef != null && _varRef.GetFlag(VarRefFlag.Persistent)))
                        _size.Width += 30; // enough space for the arrow and the 'F' image

                }
                catch (Exception)
                {
                    // Crash if accessing invalid panel
                    _size = Size.Empty;
                }

            }
            return _size;
        }

        /// <summary>
        /// Looks for a displaymode attribute, first on the watched variable and then on its
        /// user-defined type's signature, and maps it to a display mode. Each missing link
        /// (expression, compile context, scope, variable, attribute) and any exception returns the
        /// global mode.
        /// </summary>
        private DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode)
        {
          // tolerate exceptions because we can't affort throwing exception while painting
          try
          {
            if (_varRef == null)
              return globalDisplayMode;

            // Only watch expressions that implement IExpression3 can resolve their variable; all
            // others keep the global mode.
            IExpression3 expression = _varRef.WatchExpression as IExpression3;
            if (expression == null)
              return globalDisplayMode;

            ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext( _varRef.ApplicationGuid);
            if (compileContext == null)
              return globalDisplayMode;

            // The variable is resolved against a global scope built from the application's compile
            // context.
            IScope scope = compileContext.CreateGlobalIScope();
            if (scope == null)
              return globalDisplayMode;

            IVariable variable = expression.GetVariable(scope);
            if (variable == null)
              return globalDisplayMode;

            string attr = variable.GetAttributeValue("displaymode");
            // The type's signature is consulted only when the variable itself has no attribute and
            // its original type is user-defined, so an attribute on the variable wins. The
            // signature must also be flagged as a type signature.
            if (attr == null && variable.OriginalType != null && variable.OriginalType.Class == TypeClass.Userdef)
            {
              IUserdefType userdefType = variable.OriginalType as IUserdefType;
              ISignature signature = scope[userdefType.SignatureId];
              if (signature != null && signature.GetFlag(SignatureFlag.IsTypeSignature))
                attr = signature.GetAttributeValue("displaymode");
            }

            if (attr == null)
              return globalDisplayMode;

            // Matching ignores case, so "HEX" or "Hex" both select hexadecimal; an unrecognised
            // value such as "octal" falls through to the global mode.
            switch (attr.ToLowerInvariant())
            {
              case "bin":
              case "binary":
                return DisplayMode.Binary;
              case "dec":
              case "decimal":
                return DisplayMode.Decimal;
              case "hex":
              case "hexadecimal":
                return DisplayMode.Hexadecimal;
            }
          }
          catch
          {
          }

          return globalDisplayMode;
        }
        /// <summary>
        /// Shared by all boxes. It stays zero until a GetSize call with Graphics measures the font,
        /// and is reset whenever UpdateGdiObjects rebuilds the drawing objects.
        /// </summary>
        static Size s_avgCharSize = Size.Empty;

        /// <summary>
        /// True only for references that implement IOnlineVarRef5, are under flow control and
        /// report Reached; any other reference counts as not reached.
        /// </summary>
        bool IsReached
        {
            get
            {
                IOnlineVarRef5 onlineVarRef = _onlineVarRef as IOnlineVarRef5;
                return (onlineVarRef != null && onlineVarRef.FlowControl && onlineVarRef.Reached);
            }
        }

        /// <summary>
        /// In flow-control mode, the text colour depends on the reached state, with red for forced
        /// values. Outside it, boolean values get white text over the blue or black fill chosen by
        /// GetBackgroundBrush, and everything else gets the option foreground.
        /// </summary>
        Brush GetForegroundBrush()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                {
                    if (_onlineVarRef.Forced)
                        return s_brushFlowControlReachedForegroundForced;
                    return s_brushFlowControlReachedForeground;
                }
                else
                {
                    if (_onlineVarRef.Forced)
                        return s_brushFlowControlNotReachedForegroundForced;
                    return s_brushFlowControlNotReachedForeground;
                }
            }
            else
            {
                // SafeGetValue returns null for non-valid or failing references, so such boxes
                // fall back to the option colour.
                object oValue = SafeGetValue();
                if (oValue is bool)
                    return Brushes.White;
            }
            return s_foregroundBrush;
        }

        /// <summary>
        /// Flow-control boxes are filled by reached state. Otherwise a boolean TRUE fills blue and
        /// FALSE black, while other or unavailable values use the half-transparent monitoring
        /// background.
        /// </summary>
        Brush GetBackgroundBrush()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                    return s_brushFlowControlReachedBackground;
                return s_brushFlowControlNotReachedBackground;
            }
            else
            {
                object oValue = SafeGetValue();
                if (oValue is bool)
                {
                    if ((bool)oValue)
                        return Brushes.Blue;
                    return Brushes.Black;
                }
            }
            return s_backgroundBrush;
        }

        /// <summary>
        /// Border brush chosen by flow-control reached state, or the darkened monitoring background
        /// outside flow control. Unlike GetBorderPen, it has no boolean cases.
        /// </summary>
        Brush GetBorderBrush()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                    return s_brushFlowControlReachedBorder;
                return s_brushFlowControlNotReachedBorder;
            }
            return s_borderBrush;
        }

        /// <summary>
        /// Outline pen chosen like the background: by reached state under flow control, otherwise
        /// blue for TRUE, black for FALSE, or the darkened background colour.
        /// </summary>
        Pen GetBorderPen()
        {
            if (_bFlowControl)
            {
                if (IsReached)
                    return s_penFlowControlReachedBorder;
                return s_penFlowControlNotReachedBorder;
            }
            else
            {
                object oValue = SafeGetValue();
                if (oValue is bool)
                {
                    if ((bool)oValue)
                        return Pens.Blue;
                    return Pens.Black;
                }
            }
            return s_borderPen;
        }

        /// <summary>
        /// Returns the live value only in the Valid state. Other states, and any exception from the
        /// reference (including a null reference), give null, so the colour choosers fall back to
        /// option colours instead of throwing.
        /// </summary>
        object SafeGetValue()
        {
            try
            {
                if (_onlineVarRef.State == VarRefState.Valid)
                    return _onlineVarRef.Value;
                return null;
            }
            catch
            {
                // Crash if accessing invalid panel
                return null;
            }
        }

        /// <summary>
        /// Runs its checks in order and returns at the first one that fails, some silently and some
        /// with a message. The checks are: missing expression or type, flow control, no variable,
        /// complex address, persistent flag, an enum with a constant value, and a non-valid state.
        /// Unforced booleans then cycle their prepared value in place; forced booleans and all
        /// other types go through a change/force value dialog service.
        /// </summary>
        public void PrepareValue()
        {
            IChangeForceValueService cfs = null;

            if (OnlineVarRef == null || OnlineVarRef.Expression == null || OnlineVarRef.Expression.Type == null)
                return;

            // Flow-controlled references cannot be written or forced, so the user gets an error
            // and nothing changes.
            if (OnlineVarRef is IOnlineVarRef6 && ((IOnlineVarRef5)(OnlineVarRef as IOnlineVarRef6)).FlowControl)
            {
                APEnvironment.MessageService.Error(Strings.FlowValuesCannotBeForcedOrWritten,
                    "FlowValuesCannotBeForcedOrWritten");
                return;
            }

            if (_varRef == null)
                return;

            // S: 12500 -> never present a forcedialog for iecaddresses (complex AddressInfo)
            //            because these are no "real" variables 
            //            but intelligent representations of a process-image address!
            if (_varRef.AddressInfo is IComplexAddressInfo)
                return;

            // Variables with the persistent flag are refused with the constants error message.
            if (_varRef.GetFlag(VarRefFlag.Persistent))
            {
                APEnvironment.MessageService.Error(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotPrepareOrForceConstants"),
                    "CouldNotPrepareOrForceConstants");
                return;
            }

            object oNewPreparedValue = null;
            // An enum whose monitoring expression resolves to a reference with a constant value
            // cannot be forced; the user is informed and nothing changes.
            if (OnlineVarRef.Expression.Type.Class == TypeClass.Enum && OnlineVarRef is IOnlineVarRef6)
            {
                IMonitoringExpression ex = (OnlineVarRef as IOnlineVarRef6).GetMonitoringExpression();
                if (ex != null && ex.VarRef != null && ex.VarRef.ConstantValue != null)
                {
                    APEnvironment.MessageService.Information(
                        APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotForceEnum"),
                        "CouldNotForceEnum");
                    return;
                }

            }

            // Only a valid state carries a current value for the dialog to show or for the boolean
            // cycle to start from, so other states stop here.
            if (OnlineVarRef.State != VarRefState.Valid)
            {
                APEnvironment.MessageService.Information(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotForceInvalid"),
                    "CouldNotForceInvalid");
                return;
            }

            // CR8335: special handling for boolean
            if (OnlineVarRef.Expression.Type.Class == TypeClass.Bool ||
                OnlineVarRef.Expression.Type.Class == TypeClass.Bit)
            {
                // A forced boolean uses the dialog once, and its prepared value is replaced only
                // if the service returns true.
                if (OnlineVarRef.Forced)
                {
                    cfs = APEnvironment.CreateChangeForceValueService();
                    Debug.Assert(cfs != null);
                    // The dialog starts from the current prepared value and writes the user's
                    // choice back through the ref argument.
                    oNewPreparedValue = OnlineVarRef.PreparedValue;
                    if (ChangeForceValueServiceInvoke(cfs, OnlineVarRef.Expression.ToString(),
                        OnlineVarRef.Expression.Type, OnlineVarRef.Value.ToString(),
                        ref oNewPreparedValue, OnlineVarRef.Forced, _onlineState.OnlineApplication))
                    {
                        OnlineVarRef.PreparedValue = oNewPreparedValue;
                    }
                }
                else
                {
                    // Unforced booleans toggle without a dialog, and the current value is unboxed
                    // as a bool. Unforce markers and a missing prepared value both count as no
                    // next value.
                    bool bCurrentValue = (bool)OnlineVarRef.Value;
                    bool? bNextValue = null;
                    if (OnlineVarRef.PreparedValue != null)
                    {
                        if (OnlineVarRef.PreparedValue == PreparedValues.Unforce
                            || OnlineVarRef.PreparedValue == PreparedValues.UnforceAndRestore)
                        {
                            bNextValue = null;
                        }
                        else if (OnlineVarRef.PreparedValue is bool)
                            bNextValue = (bool)OnlineVarRef.PreparedValue;
                    }

                    // Each call moves the prepared value one step through a three-state cycle that
                    // starts with the opposite of the current value. For current TRUE the steps
                    // are none, FALSE, TRUE, none; for current FALSE they are none, TRUE, FALSE,
                    // none.
                    if (bCurrentValue)
                    {
                        if (!bNextValue.HasValue)
                            bNextValue = false;
                        else if (bNextValue.Value)
                            bNextValue = null;
                        else
                            bNextValue = true;
                    }
                    else
                    {
                        if (!bNextValue.HasValue)
                            bNextValue = true;
                        else if (bNextValue.Value)
                            bNextValue = false;
                        else
                            bNextValue = null;
                    }
                    // Boxing a null bool? stores null, which clears the prepared value.
                    OnlineVarRef.PreparedValue = bNextValue;
                }
            }
            else
            {
                // Other types reopen the dialog until an entered value can be assigned. If the
                // assignment throws, WrongValueType is shown with the type, and the loop repeats
                // with the entered value still in oNewPreparedValue. A successful assignment, or a
                // false return from the service, ends the loop.
                cfs = APEnvironment.CreateChangeForceValueService();
                Debug.Assert(cfs != null);
                oNewPreparedValue = OnlineVarRef.PreparedValue;
                while (ChangeForceValueServiceInvoke(cfs, OnlineVarRef.Expression.ToString(),
                    OnlineVarRef.Expression.Type, OnlineVarRef.Value.ToString(),
                    ref oNewPreparedValue, OnlineVarRef.Forced, _onlineState.OnlineApplication))
                {
                    try
                    {
                        OnlineVarRef.PreparedValue = oNewPreparedValue;
                    }
                    catch
                    {
                        string sError = string.Format(
                            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongValueType"),
                            OnlineVarRef.Expression.Type);
                        APEnvironment.MessageService.Error(sError, "WrongValueType");
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Prefers the IChangeForceValueService2 overload, which takes the compiled type and the
        /// application guid; older services receive the type's string form and no application. The
        /// return value and the ref update come straight from the service.
        /// </summary>
        private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
        {
            if (cfs is IChangeForceValueService2)
                return ((IChangeForceValueService2)cfs).Invoke(stExpression, cType, stCurrentValue, ref oPreparedValue, bForced, application);
            else
                return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced);
        }

        // Variablen zur internen Verwaltung
        private ICFCItem _item = null;
        /// <summary>
        /// Null only for the constructor that takes just the flow-control flag, which makes GetSize
        /// keep its empty size.
        /// </summary>
        private IVarRef _varRef = null;
        private IOnlineVarRef _onlineVarRef = null;        
        /// <summary>
        /// Cached box size. Empty means not computed yet, and both Size and GetSize treat it that
        /// way.
        /// </summary>
        private Size _size = Size.Empty;
        /// <summary>
        /// Stays at (-1, -1) until the owner sets Location.
        /// </summary>
        private Point _location = new Point(-1, -1);
        /// <summary>
        /// Effective mode after any displaymode attribute; GetSize switches on it to pick character
        /// counts.
        /// </summary>
        private DisplayMode _displayMode;
        /// <summary>
        /// One of the three shared converters, chosen in the constructor from _displayMode.
        /// </summary>
        private IConverterToIEC _converter = null;
        private OnlineState _onlineState;
        private bool _bReleased;
        /// <summary>
        /// When set, a prepared value is both sized for in GetSize and drawn by Paint.
        /// </summary>
        private bool _bShowPreparedValue = false;
        /// <summary>
        /// Selects reached/not-reached colours in every brush and pen chooser instead of the
        /// value-based colours.
        /// </summary>
        private bool _bFlowControl = false;
        /// <summary>
        /// Both shortening flags are written during Paint and read through IsShortened to decide on
        /// the arrow.
        /// </summary>
        private bool _bMonitoringValueShortened;
        private bool _bPreparedValueShortened;

        /// <summary>
        /// Shared by all boxes and recreated by UpdateGdiObjects.
        /// </summary>
        static Font s_font;
        static Brush s_foregroundBrush;
        static Brush s_backgroundBrush;
        static Brush s_borderBrush;
        static Pen s_borderPen;
        static StringFormat s_stringFormat;
        /// <summary>
        /// Scratch buffer for the shortening triangle, reused on each paint.
        /// </summary>
        static Point[] s_threePoints = new Point[3];

        /// <summary>
        /// Created once in the static constructor; being readonly, these are not rebuilt with the
        /// GDI objects.
        /// </summary>
        static readonly IConverterToIEC s_binaryConverter;
        static readonly IConverterToIEC s_decimalConverter;
        static readonly IConverterToIEC s_hexadecimalConverter;

        static Brush s_brushFlowControlReachedForeground;
        static Brush s_brushFlowControlReachedForegroundForced;
        static Brush s_brushFlowControlReachedBackground;
        static Brush s_brushFlowControlReachedBorder;
        static Pen s_penFlowControlReachedBorder;
        static Brush s_brushFlowControlNotReachedForeground;
        static Brush s_brushFlowControlNotReachedForegroundForced;
        static Brush s_brushFlowControlNotReachedBackground;
        static Brush s_brushFlowControlNotReachedBorder;
        static Pen s_penFlowControlNotReachedBorder;
    }
}
