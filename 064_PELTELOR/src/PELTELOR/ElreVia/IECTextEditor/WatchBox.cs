/*
 * Draws a small inline box beside a source line that shows the live value of a watched variable,
 * plus its prepared value and a forced or breakpoint marker when present. The constructor checks
 * for a per-variable display-mode attribute and picks one of three shared converters to match.
 * CalculateWidth and Paint both go through GetSize, which works out a fixed character budget from
 * the value's type and display mode and caches it per box. Paint formats the value with the
 * private GetValueString overload and picks brushes by flow-control state or boolean value. Fonts,
 * brushes, pens and converters are static and shared by every box, and are rebuilt when the
 * monitoring options change.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// One box per watched expression on a line; the value is read on demand from the online
	/// reference, and only the box's size is cached.
	/// </summary>
	public class WatchBox : IInlineTextBox
	{
		/// <summary>
		/// Editor line this box belongs to, exposed through Line.
		/// </summary>
		private int _nLine;
		private IVarRef _varRef;
		private IOnlineVarRef _onlineVarRef;
		/// <summary>
		/// Set by Release; once true, Paint stops formatting values and draws an empty box.
		/// </summary>
		private bool _bReleased;
		/// <summary>
		/// Effective display mode after attribute overrides; GetSize uses it to choose the width
		/// template.
		/// </summary>
		private DisplayMode _displayMode;
		private IConverterToIEC _converter;
		/// <summary>
		/// When true, brushes and pens follow the reached / not-reached flow-control state instead
		/// of the value.
		/// </summary>
		private bool _bFlowControl;

		/// <summary>
		/// Per-instance width and height cache; Size.Empty means not yet measured, and GetSize
		/// fills it on first call.
		/// </summary>
		private Size _size = Size.Empty;

		/// <summary>
		/// Scale applied to the cached size and to the font in Paint; its default of 0 gives zero
		/// width until it is set.
		/// </summary>
		internal float ZoomFactor { get; set; }

		#region Common

		/// <summary>
		/// Both references are required; the line number is stored as given.
		/// </summary>
		public WatchBox(int nLine, IVarRef varRef, IOnlineVarRef onlineVarRef, DisplayMode displayMode, bool bFlowControl)
		{
			if (varRef == null)
				throw new System.ArgumentNullException("varRef");
			if (onlineVarRef == null)
				throw new System.ArgumentNullException("onlineVarRef");

			_nLine = nLine;
			_varRef = varRef;
			_onlineVarRef = onlineVarRef;
			// This must come after _varRef is assigned, since GetEffectiveDisplayMode reads it to
			// find the variable's attributes.
			_displayMode = GetEffectiveDisplayMode(displayMode);
			_bFlowControl = bFlowControl;

			// Any mode other than Binary or Hexadecimal falls back to the decimal converter.
			switch (_displayMode)
			{
				case DisplayMode.Binary:
					_converter = s_binaryConverter;
					break;

				case DisplayMode.Hexadecimal:
					_converter = s_hexadecimalConverter;
					break;

				case DisplayMode.Decimal:
				default:
					_converter = s_decimalConverter;
					break;
			}
		}

		#endregion

		#region GDI Objects

		static Font s_font;
		static Brush s_brushMonitoringForeground;
		static Brush s_brushMonitoringBackground;
		static Brush s_brushMonitoringBorder;
		static Pen s_penMonitoringBorder;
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
		static StringFormat s_stringFormat;
		/// <summary>
		/// Average character cell measured from TEST_STRING; Size.Empty marks it stale so the next
		/// GetSize call measures it again.
		/// </summary>
		static Size s_avgCharSize = Size.Empty;
		/// <summary>
		/// Reusable buffer for the truncation triangle in Paint; it is shared by all boxes and
		/// overwritten on each use.
		/// </summary>
		static Point[] s_threePoints = new Point[3];

		/// <summary>
		/// Measuring this mix of letters, digits and underscore and dividing by its length gives
		/// the average character width.
		/// </summary>
		static readonly string TEST_STRING = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";

		/// <summary>
		/// Static field initializers run before the static constructor body, so these converters
		/// exist before any GDI setup.
		/// </summary>
		static readonly IConverterToIEC s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
		static readonly IConverterToIEC s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
		static readonly IConverterToIEC s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

		/// <summary>
		/// Builds the shared drawing objects once and subscribes to option changes so later changes
		/// rebuild them.
		/// </summary>
		static WatchBox()
		{
			UpdateGdiObjects();
			APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
		}

		private static void UpdateGdiObjects()
		{
			// Watch text is drawn at three quarters of the editor font size; Paint later replaces
			// this font with a zoomed one.
			s_font = new Font(FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize);
			s_brushMonitoringForeground = new SolidBrush(OptionsHelper.MonitoringForegroundColor);
			s_brushMonitoringBackground = new SolidBrush(OptionsHelper.MonitoringBackgroundColor);
			// Border colors are the darkened background colors, so each box gets an outline a
			// shade darker than its fill.
			s_brushMonitoringBorder = new SolidBrush(System.Windows.Forms.ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));
			s_penMonitoringBorder = new Pen(System.Windows.Forms.ControlPaint.Dark(OptionsHelper.MonitoringBackgroundColor));
			s_brushFlowControlReachedForeground = new SolidBrush(OptionsHelper.FlowControlForegroundColor);
			s_brushFlowControlReachedForegroundForced = new SolidBrush(System.Drawing.Color.Red);
			s_brushFlowControlReachedBackground = new SolidBrush(OptionsHelper.FlowControlBackgroundColor);
			s_brushFlowControlReachedBorder = new SolidBrush(System.Windows.Forms.ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));
			s_penFlowControlReachedBorder = new Pen(System.Windows.Forms.ControlPaint.Dark(OptionsHelper.FlowControlBackgroundColor));
			// The not-reached colors are fixed system brushes rather than option-driven ones.
			s_brushFlowControlNotReachedForeground = Brushes.Gray;
			s_brushFlowControlNotReachedForegroundForced = new SolidBrush(System.Drawing.Color.Red);
			s_brushFlowControlNotReachedBackground = Brushes.White;
			s_brushFlowControlNotReachedBorder = Brushes.Gray;
			s_penFlowControlNotReachedBorder = Pens.Gray;
			s_stringFormat = new StringFormat(StringFormat.GenericDefault);
			s_stringFormat.Alignment = StringAlignment.Center;
			// No wrapping or clipping keeps the value on one line even when it is slightly wider
			// than the box.
			s_stringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			s_stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			s_stringFormat.LineAlignment = StringAlignment.Center;
			s_stringFormat.Trimming = StringTrimming.None;
			// The font may have changed size, so the average character size is cleared and
			// measured again on the next GetSize.
			s_avgCharSize = Size.Empty;
		}

		#endregion

		#region Public Methods and Properties

		public int Line
		{
			get { return _nLine; }
		}

		public IOnlineVarRef OnlineVarRef
		{
			get { return _onlineVarRef; }
		}

		public IVarRef VarRef
		{
			get { return _varRef; }
		}

		/// <summary>
		/// Marks the box as released; nothing is disposed here.
		/// </summary>
		public void Release()
		{
			_bReleased = true;
		}

		public bool IsReleased()
		{
			return _bReleased;
		}

		/// <summary>
		/// Zoomed width, for example an unzoomed 84 px box at ZoomFactor 1.5 gives 126 px.
		/// </summary>
		public int CalculateWidth(Graphics gfx)
		{
			return GetSize(gfx).Multiply(ZoomFactor).Width;
		}

		#region Watch Box Text

		/// <summary>
		/// Formats a value for display and reports whether the visible text is truncated or loses
		/// precision; Paint uses the flag to draw the triangle marker.
		/// </summary>
		private String GetValueString(TypeClass tc, ICompiledType baseType, Object value, IConverterToIEC converter, out bool bShortened)
		{
			bShortened = false;

			// Unforce markers are checked by reference before any type handling, so they show as
			// "Unf." for every type.
			if (value == PreparedValues.Unforce || value == PreparedValues.UnforceAndRestore)
				return "Unf.";

			String strValue;

			switch (tc)
			{
				case TypeClass.T_STRING:
				case TypeClass.T_WSTRING:
					// Carriage returns and line feeds become $R and $N so the value stays on one
					// line, e.g. "A\r\nB" becomes "A$R$NB".
					strValue = (String)value;
					strValue = strValue.Replace("\r", "$R");
					strValue = strValue.Replace("\n", "$N");

					// STRING values get single quotes and WSTRING values get double quotes.
					char cQuote = (tc == TypeClass.T_STRING ? '\'' : '"');

					// Example with a limit of 10: "Hello$R$NWorld!" is 15 characters, so it is cut
					// to "Hello$R$NW", and the closing quote is left off to show it continues.
					if (strValue.Length > OptionsHelper.MonitoringStringLength)
					{
						strValue = strValue.Substring(0, OptionsHelper.MonitoringStringLength);
						bShortened = true;
					}
					strValue = cQuote + strValue;
					if (!bShortened)
						strValue += cQuote;
					break;

				case TypeClass.T_ENUM:
					strValue = value.ToString();

					decimal iDummy;

					// A value whose text parses as a number has no symbolic name, so the
					// enum-aware converter is asked for a literal; if that is longer than the
					// limit plus 3 quote characters, the raw number is shown and flagged.
					if (converter is IConverterToIEC4 &&
						baseType != null && baseType.BaseType != null &&
						decimal.TryParse(strValue, out iDummy))
					{
						strValue = ((IConverterToIEC4)converter).GetLiteralTextForEnum(value, baseType.BaseType.Class);
						// Enum definition can have arbitrary long value definitions
						if (strValue.Length > OptionsHelper.MonitoringStringLength + 3)
						{
							strValue = value.ToString();
							bShortened = true;
						}
					}
					else
					{
						// Named values may be qualified, e.g. "Color.Red" becomes "Red" by keeping
						// the text after the last dot.
						int i = strValue.LastIndexOf('.');
						if (i >= 0)
							strValue = strValue.Substring(i + 1);
						if (strValue.Length > OptionsHelper.MonitoringStringLength)
						{
							strValue = strValue.Substring(0, OptionsHelper.MonitoringStringLength);
							bShortened = true;
						}
					}
					break;

				case TypeClass.T_REAL:
				case TypeClass.T_LREAL:
					if (value is float)
					{
						// Output of full precision of Single seems for us more useful
						float fValue = (float)value;
						// The precision option builds a general format string, e.g. precision 7
						// gives "G7", and the invariant culture keeps '.' as the decimal
						// separator.
						String strFloatFormat = string.Concat('G', OptionsHelper.MonitoringFloatPrecision);
						strValue = fValue.ToString(strFloatFormat, System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else if (value is double)
					{
						double dValue = (double)value;
						String strFloatFormat = string.Concat('G', OptionsHelper.MonitoringFloatPrecision);
						strValue = dValue.ToString(strFloatFormat, System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else if (value is IConvertible)
					{
						strValue = (value as IConvertible).ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
					}
					else
					{
						strValue = value.ToString();
					}
					// The flag is set whenever this text differs from the converter's literal, so
					// precision loss or a different format shows the marker.
					String strConvertedLiteral = converter.GetLiteralText(value, tc);
					bShortened = (strValue != strConvertedLiteral);
					break;

				default:
					// All other types use the converter's literal text as-is and are never flagged
					// as shortened.
					strValue = converter.GetLiteralText(value, tc);
					break;
			}

			return strValue;
		}

		/// <summary>
		/// Full converter text with no length limit and no shortened flag; any exception becomes
		/// "???".
		/// </summary>
		public String GetValueString()
		{
			try
			{
				TypeClass tc = TypeClass.T_UNKNOWN;

				if (_varRef.WatchExpression.Type != null)
				{
					tc = _varRef.WatchExpression.Type.Class;
					if (_varRef.WatchExpression.Type.BaseType != null)
					{
						// For references, the target's type class is used for formatting.
						if (_varRef.WatchExpression.Type.Class == TypeClass.T_REFERENCE)
						{
							// For monitoring, we are not interested in pointers...
							tc = _varRef.WatchExpression.Type.BaseType.Class;
						}
						else if (_varRef.WatchExpression.Type.Class == TypeClass.T_ENUM && _converter is IConverterToIEC4)
						{
							// Enums with a base type use the enum-aware literal when a value is
							// available; a null value falls through to the generic path.
							object value = SafeGetValue();
							if ( value != null )
							{
								return ( _converter as IConverterToIEC4 ).GetLiteralTextForEnum( value, _varRef.WatchExpression.Type.BaseType.Class );
							}
						}
					}
				}
				// SafeGetValue returns null when the value is not readable, and the converter call
				// receives that null.
				return _converter.GetLiteralText(SafeGetValue(), tc);
			}
			catch
			{
				return "???";
			}
		}

		/// <summary>
		/// Formats the value again only to read the truncation flag; errors report not shortened.
		/// </summary>
		public bool IsShortened()
		{
			try
			{
				TypeClass tc = TypeClass.T_UNKNOWN;

				if (_varRef.WatchExpression.Type != null)
					tc = _varRef.WatchExpression.Type.Class;

				bool bShortened;
				GetValueString(tc, _varRef.WatchExpression.Type, SafeGetValue(), _converter, out bShortened);

				return bShortened;
			}
			catch
			{
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Reads and formats values only after GetSize has cached a size, so a fresh box that is
		/// painted before any CalculateWidth shows empty text on that first pass.
		/// </summary>
		public void Paint(Graphics gfx, int x, int y, int height, Color backgroundColor)
		{
			if (gfx == null)
				throw new System.ArgumentNullException("gfx");

			String strMonitoring = string.Empty;
			String strPreparedValue = string.Empty;
			bool bShortened = false;
			bool bShortenedPreparedValue = false;

			TypeClass type = TypeClass.T_UNKNOWN;

			if (_varRef.WatchExpression.Type != null)
				type = _varRef.WatchExpression.Type.Class;

			// References are shown by the class of the type they point to, and a function call
			// result is shown by the class of its result type.
			if (type == TypeClass.T_REFERENCE)
			{
				type = _varRef.WatchExpression.Type.DeRefType.Class;
			}
			else if (type == TypeClass.T_USERDEF &&
				_varRef.AddressInfo is IFunctionAddressInfo)
			{
				type = (_varRef.AddressInfo as IFunctionAddressInfo).ResultCompiledType.Class;
			}

			// Placeholder references get three spaces and are never read from the controller.
			if (_varRef.GetFlag(VarRefFlag.FakeVarRef))
			{
				strMonitoring = "   ";
			}
			else
			{
				try
				{
					// Blocked references and released boxes keep the empty text; states other than
					// OK show "???".
					if (_size.Width > 0 && !_bReleased && _onlineVarRef.State != VarRefState.Blocked)
					{
						if (_onlineVarRef.State == VarRefState.OK)
							strMonitoring = GetValueString(type, _varRef.WatchExpression.Type, SafeGetValue(), _converter, out bShortened);
						else
							strMonitoring = "???";
						// A pending prepared value is formatted too and drawn after the live value
						// in angle brackets.
						if (_onlineVarRef.PreparedValue != null)
							strPreparedValue = GetValueString(type, _varRef.WatchExpression.Type, _onlineVarRef.PreparedValue, _converter, out bShortenedPreparedValue);
					}
				}
				catch
				{
					strMonitoring = "???";
				}
			}

			// The shared font is swapped for a zoomed copy on each paint, and the previous
			// instance is disposed right away.
			Font oldFont = s_font;
			s_font = new Font(s_font.FontFamily, 0.75f * OptionsHelper.FontSize * this.ZoomFactor);
			oldFont.Dispose();

			Size size = GetSize(gfx);

			size = size.Multiply(this.ZoomFactor);

			// Centers the box vertically in the line, e.g. a line height of 20 and a box height of
			// 14 give a top offset of 3.
			Rectangle rect = new Rectangle(x, y + (height - size.Height) / 2, size.Width, size.Height);

			Rectangle rectWatchBox;
			Rectangle rectForced;
			// Forced or breakpoint boxes reserve a square of box height at the left for the
			// marker; GetSize already added that width.
			if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.BreakpointVarRef))
			{
				rectWatchBox = rect;
				rectWatchBox.X += size.Height;
				rectWatchBox.Width -= size.Height;
				rectForced = new Rectangle(x, y + (height - size.Height) / 2, size.Height, size.Height);
			}
			else
			{
				rectWatchBox = rect;
				rectForced = Rectangle.Empty;
			}

			gfx.FillRectangle(GetBackgroundBrush(), rectWatchBox);
			gfx.DrawRectangle(GetBorderPen(), rectWatchBox);

			// Shrinks the text area by one box height and draws a 4 px wide, 8 px tall triangle at
			// its right edge, centered on the line.
			if (bShortened || bShortenedPreparedValue)
			{
				rectWatchBox.Width -= size.Height;
				int y1 = y + height / 2;
				int y0 = y1 - 4;
				int y2 = y1 + 4;
				int x2 = rectWatchBox.Right;
				int x1 = x2 + 4;
				s_threePoints[0].X = x2;
				s_threePoints[0].Y = y0;
				s_threePoints[1].X = x1;
				s_threePoints[1].Y = y1;
				s_threePoints[2].X = x2;
				s_threePoints[2].Y = y2;
				gfx.FillPolygon(GetBorderBrush(), s_threePoints);
			}

			String strDraw;

			if (!String.IsNullOrEmpty(strPreparedValue))
			{
				strDraw = String.Format("{0} <{1}>", strMonitoring, strPreparedValue);
			}
			else
			{
				strDraw = strMonitoring;
			}

			gfx.DrawString(strDraw, s_font, GetForegroundBrush(), rectWatchBox, s_stringFormat);

			// A breakpoint marker is painted after a forced marker in the same square, so the
			// green "C" covers the red "F" when both apply.
			if (_onlineVarRef.Forced)
			{
				gfx.FillEllipse(Brushes.DarkRed, rectForced);
				gfx.DrawString("F", s_font, Brushes.White, rectForced, s_stringFormat);
			}

			if (_varRef.GetFlag(VarRefFlag.BreakpointVarRef))
			{
				gfx.FillEllipse(Brushes.Green, rectForced);
				gfx.DrawString("C", s_font, Brushes.White, rectForced, s_stringFormat);
			}
		}

		/// <summary>
		/// True only for online references that support flow control, have it enabled and report
		/// the line as reached.
		/// </summary>
		private bool IsReached
		{
			get
			{
				IOnlineVarRef5 ovr = _onlineVarRef as IOnlineVarRef5;
				return (ovr != null) && ovr.FlowControl && ovr.Reached;
			}
		}

		/// <summary>
		/// Forced values in flow-control mode are red whether or not the line was reached; boolean
		/// values get white text to contrast with the blue or black fill.
		/// </summary>
		private Brush GetForegroundBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
				{
					if (_onlineVarRef.Forced)
						return s_brushFlowControlReachedForegroundForced;
					else
						return s_brushFlowControlReachedForeground;
				}
				else
				{
					if (_onlineVarRef.Forced)
						return s_brushFlowControlNotReachedForegroundForced;
					else
						return s_brushFlowControlNotReachedForeground;
				}
			}
			else
			{
				if (SafeGetValue() is bool)
				{
					return Brushes.White;
				}
				else
				{
					return s_brushMonitoringForeground;
				}
			}
		}

		/// <summary>
		/// Outside flow control, a TRUE boolean fills the box blue, FALSE fills it black, and any
		/// other value, including null, uses the monitoring color.
		/// </summary>
		private Brush GetBackgroundBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_brushFlowControlReachedBackground;
				else
					return s_brushFlowControlNotReachedBackground;
			}
			else
			{
				object value = SafeGetValue();
				if (value is bool)
				{
					if ((bool)value)
						return Brushes.Blue;
					else
						return Brushes.Black;
				}
				else
				{
					return s_brushMonitoringBackground;
				}
			}
		}

		/// <summary>
		/// Used only for the truncation triangle, so it follows flow-control state but not the
		/// boolean value.
		/// </summary>
		private Brush GetBorderBrush()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_brushFlowControlReachedBorder;
				else
					return s_brushFlowControlNotReachedBorder;
			}
			else
			{
				return s_brushMonitoringBorder;
			}
		}

		private Pen GetBorderPen()
		{
			if (_bFlowControl)
			{
				if (IsReached)
					return s_penFlowControlReachedBorder;
				else
					return s_penFlowControlNotReachedBorder;
			}
			else
			{
				object value = SafeGetValue();
				if (value is bool)
				{
					if ((bool)value)
						return Pens.Blue;
					else
						return Pens.Black;
				}
				else
				{
					return s_penMonitoringBorder;
				}
			}
		}

		/// <summary>
		/// Returns the live value only in the OK state; any other state or an exception during the
		/// read gives null.
		/// </summary>
		private object SafeGetValue()
		{
			try
			{
				if (_onlineVarRef.State == VarRefState.OK)
					return _onlineVarRef.Value;
				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the box size without zoom; the base size is cached, then room for a prepared
		/// value or a marker is added on each call.
		/// </summary>
		private Size GetSize(Graphics gfx)
		{
			if (gfx == null)
				throw new System.ArgumentNullException("gfx");

			// The type class and width are worked out once per box, so a later change of type or
			// display mode does not resize it.
			if (_size == Size.Empty)
			{
				TypeClass tc = TypeClass.T_UNKNOWN;

				if (_varRef.WatchExpression.Type != null)
					tc = _varRef.WatchExpression.Type.Class;

				if (tc == TypeClass.T_REFERENCE)
				{
					tc = _varRef.WatchExpression.Type.DeRefType.Class;
				}
				else if (tc == TypeClass.T_USERDEF &&
					_varRef.AddressInfo is IFunctionAddressInfo)
				{
					tc = (_varRef.AddressInfo as IFunctionAddressInfo).ResultCompiledType.Class;
				}
				else if (tc == TypeClass.T_USERDEF)
				{
					int sigID = _varRef.WatchExpression.Type is IUserdefType ?
						(_varRef.WatchExpression.Type as IUserdefType).SignatureId : -1;
					var ctx = APEnvironment.LanguageModelMgr.GetCompileContext(_varRef.ApplicationGuid);
					var sig = ctx == null || sigID == -1 ? null : ctx.GetSignatureById(sigID);
					if (sig != null && sig.GetFlag(SignatureFlag.Pointer_Is_64Bit))
					{
						tc = TypeClass.T_PVOID;
					}
				}

				// Characters reserved for the widest expected text; types not listed keep 0 and
				// get a one-character box.
				int nChars = 0;

				switch (tc)
				{
					case TypeClass.T_BOOL:
					case TypeClass.T_BIT:
						nChars = "FALSE".Length;
						break;

					case TypeClass.T_BYTE:
					case TypeClass.T_USINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#11111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "255".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FF".Length;
								break;

							default:
								nChars = "255".Length;
								break;
						}
						break;

					case TypeClass.T_DATE:
						nChars = "D#2004-08-13".Length;
						break;

					case TypeClass.T_DATE_AND_TIME:
						nChars = "DT#2004-08-13-10:34:57.999".Length;
						break;

					case TypeClass.T_DWORD:
					case TypeClass.T_DINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#11111111111111111111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "-2147483648".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFFFFFF".Length;
								break;

							default:
								nChars = "-2147483648".Length;
								break;
						}
						break;

					case TypeClass.T_ENUM:
						// Enum width matches the limit used when an enum literal is shortened in
						// GetValueString.
						nChars = OptionsHelper.MonitoringStringLength + 3; // For quotes
						break;

					case TypeClass.T_INT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#1111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "-32768".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFF".Length;
								break;

							default:
								nChars = "-32768".Length;
								break;
						}
						break;

					case TypeClass.T_LWORD:
					case TypeClass.T_LINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "-18446744073709551615".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFFFFFFFFFFFFFF".Length;
								break;

							default:
								nChars = "-18446744073709551615".Length;
								break;
						}
						break;

					case TypeClass.T_REAL:
					case TypeClass.T_LREAL:
						// The precision digits plus room for a sign, a point and an exponent, e.g.
						// precision 7 gives 7 + 8 = 15.
						nChars = OptionsHelper.MonitoringFloatPrecision + "-.E-308 ".Length;
						break;

					case TypeClass.T_PVOID:
					case TypeClass.T_PBYTE:
						// Pointer width comes from the application's pointer size, e.g. 8 bytes
						// gives 3 + 16 = 19; without an application, 64-bit width is assumed.
						if (_varRef.ApplicationGuid != Guid.Empty)
						{
							nChars = "16#".Length +
								APEnvironment.LanguageModelMgr.CalculatePointerSize(_varRef.ApplicationGuid) * 2;
						}
						else
						{
							nChars = "16#FFFFFFFFFFFFFFFF".Length;
						}
						break;

					case TypeClass.T_SINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#11111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "-127".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FF".Length;
								break;

							default:
								nChars = "-127".Length;
								break;
						}
						break;

					case TypeClass.T_STRING:
					case TypeClass.T_WSTRING:
						nChars = OptionsHelper.MonitoringStringLength + "'' ".Length; // For quotes
						break;

					case TypeClass.T_TIME:
						nChars = "T#47d24h60m60s999.999ms".Length;
						break;

					case TypeClass.T_LTIME:
						nChars = "TIME#213503d24h60m60s999ms999us999ns".Length;
						break;

					case TypeClass.T_TIME_OF_DAY:
						nChars = "TOD#23:59:59.999".Length;
						break;

					case TypeClass.T_UDINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#11111111111111111111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "4294967295".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFFFFFF".Length;
								break;

							default:
								nChars = "4294967295".Length;
								break;
						}
						break;

					case TypeClass.T_WORD:
					case TypeClass.T_UINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#1111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "65535".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFF".Length;
								break;

							default:
								nChars = "65535".Length;
								break;
						}
						break;

					case TypeClass.T_ULINT:
						switch (_displayMode)
						{
							case DisplayMode.Binary:
								nChars = "2#1111111111111111111111111111111111111111111111111111111111111111".Length;
								break;

							case DisplayMode.Decimal:
								nChars = "-9223372036854775808".Length;
								break;

							case DisplayMode.Hexadecimal:
								nChars = "16#FFFFFFFFFFFFFFFF".Length;
								break;

							default:
								nChars = "18446744073709551615".Length;
								break;
						}
						break;
				}
				// The average character size is shared and measured once per font rebuild, rounded
				// up so text is not cut off.
				if (s_avgCharSize == Size.Empty)
				{
					// Gettting the size of a font is quite expensive, so cache it...
					// MSDN documentation says that accuracy can be improved by kerning, however GDI+ does not support that
					SizeF sizeString = gfx.MeasureString(TEST_STRING, s_font, -1, s_stringFormat);
					s_avgCharSize.Width = (int)Math.Ceiling(sizeString.Width / TEST_STRING.Length);
					s_avgCharSize.Height = (int)Math.Ceiling(sizeString.Height);
				}
				_size = s_avgCharSize;
				// One spare character of padding, e.g. a decimal DINT needs 11 characters, so 12 ×
				// 7 px = 84 px.
				_size.Width *= nChars + 1;
			}

			Size size = _size;
			// With a prepared value the width doubles and adds three characters for " <" and ">",
			// e.g. 2 × 84 + 3 × 7 = 189.
			if (_onlineVarRef != null && _onlineVarRef.PreparedValue != null)
				size = new Size(2 * _size.Width + 3 * s_avgCharSize.Width, _size.Height);

			// Adds one square of box height for the forced or breakpoint marker drawn in Paint.
			if (_onlineVarRef.Forced || _varRef.GetFlag(VarRefFlag.BreakpointVarRef))
				size.Width = size.Width + size.Height;

			return size;
		}

		/// <summary>
		/// Only changes under the monitoring options key rebuild the shared objects; events with no
		/// key are ignored.
		/// </summary>
		private static void OnOptionChanged(object sender, OptionEventArgs e)
		{
			if (e.OptionKey == null)
			{
				return;
			}
			if (e.OptionKey.Name == OptionsHelper.SUB_KEY)
			{
				UpdateGdiObjects();
			}
		}

		/// <summary>
		/// Per-variable override of the display mode, taken from a "displaymode" attribute on the
		/// variable or on its enum type; any missing link or any exception keeps the global mode.
		/// </summary>
		private DisplayMode GetEffectiveDisplayMode(DisplayMode globalDisplayMode)
		{
			try
			{
				if (_varRef == null)
					return globalDisplayMode;

				IExpression3 valueExpression = _varRef.WatchExpression as IExpression3;
				if (valueExpression == null)
					return globalDisplayMode;

				ICompileContext ctx = APEnvironment.LanguageModelMgr.GetCompileContext(_varRef.ApplicationGuid);
				if (ctx == null)
					return globalDisplayMode;

				IScope globalScope = ctx.CreateGlobalIScope();
				if (globalScope == null)
					return globalDisplayMode;

				IVariable variable = valueExpression.GetVariable(globalScope);
				if (variable == null)
					return globalDisplayMode;

				// The variable's own attribute wins, and the enum type's attribute is checked only
				// when the variable has none.
				String disp = variable.GetAttributeValue("displaymode");
				if (disp == null && variable.OriginalType != null && variable.OriginalType.Class == TypeClass.T_USERDEF)
				{
					var ud = variable.OriginalType as IUserdefType;
					var sig = globalScope[ud.SignatureId];
					if (sig != null && sig.GetFlag(SignatureFlag.ENUM))
					{
						disp = sig.GetAttributeValue("displaymode");
					}
				}
				if (disp == null)
					return globalDisplayMode;

				// Matching ignores case, so "HEX" and "hex" both select hexadecimal; unknown
				// values keep the global mode.
				switch (disp.ToLowerInvariant())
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
					default:
						return globalDisplayMode;
				}
			}
			catch
			{
				return globalDisplayMode;
			}
		}
		#endregion
	}
}
