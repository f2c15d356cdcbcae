using System;
using System.Globalization;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	/// <summary>
	/// Represents a format placeholder(without %!) for the Format methods
	/// </summary>
	internal class PrintFFormatReplaceToken : PrintFArgumentFormatStringTokenBase
	{
		/// <summary>
		/// Holds one parsed placeholder; the formatter is built once in the constructor, so the
		/// settings must be final before it runs.
		/// </summary>
		char _cFormat;
		int _iFieldWidth;
		int _iPrecision;
		PrintFFlags _flags;
		PrintFShortLongIndicator _shortLongIndicator;

		Formatter _formatter;

		public PrintFFormatReplaceToken(char cFormatSpec, int iFieldWidth, int iPrecision, PrintFFlags flags, PrintFShortLongIndicator shortLongIndicator, int iExplicitIndex)
			: base(iExplicitIndex)
		{
			_cFormat = cFormatSpec;
			_iFieldWidth = iFieldWidth;
			_iPrecision = iPrecision;
			_flags = flags;
			_shortLongIndicator = shortLongIndicator;
			// CreateFormatter reads every field above, so this call must stay last in the
			// constructor.
			_formatter = CreateFormatter();
			Debug.Assert(_formatter != null);
		}

		private Formatter CreateFormatter()
		{
			switch (_cFormat)
			{
				// d and i share one path; with the GroupThousands flag they use the "n" format and
				// get thousands separators.
				case 'd':
				case 'i':
					return new DecimalNumberFormatter(
							IntegralFormat,
							Alternate,
							_iFieldWidth,
							int.MinValue,
							Left2Right,
							((_flags & PrintFFlags.PositiveSign) != 0),
							((_flags & PrintFFlags.PositiveSpace) != 0),
							PaddingChar);
				case 'o':
					return new OctalNumberFormatter(
							"o",
							Alternate,
							_iFieldWidth,
							int.MinValue,
							Left2Right,
							PaddingChar);
				case 'x':
				case 'X':
					return new HexadecimalNumberFormatter(
							_cFormat.ToString(),
							Alternate,
							_iFieldWidth,
							_iPrecision,
							Left2Right,
							PaddingChar);
				case 'u':
					return new UnsignedDecimalNumberFormatter(
							IntegralFormat,
							Alternate,
							_iFieldWidth,
							int.MinValue, // no effect since unsigned
							Left2Right,
							PaddingChar);
				case 'c':
					return new CharacterFormatter();
				// %% and %s are handled by other token types, so reaching this case is a parser
				// error.
				case '%':
					{
						Debug.Fail("%% formatting implemented in another way");
						throw new InvalidOperationException("%% formatting implemented in another way");
					}
				case 's':
					{
						Debug.Fail("%s formatting implemented in another way");
						throw new InvalidOperationException("%s formatting implemented in another way");
					}
				case 'f':
					return new DecimalNumberFormatter(
							(_flags & PrintFFlags.GroupThousands) != 0 ? "n" : _cFormat.ToString(),
							Alternate,
							_iFieldWidth,
							_iPrecision,
							Left2Right,
							((_flags & PrintFFlags.PositiveSign) != 0),
							((_flags & PrintFFlags.PositiveSpace) != 0),
							PaddingChar);
				case 'e':
				case 'E':
				case 'g':
				case 'G':
					return new DecimalNumberFormatter(
							_cFormat.ToString(),
							Alternate,
							_iFieldWidth,
							_iPrecision,
							Left2Right,
							((_flags & PrintFFlags.PositiveSign) != 0),
							((_flags & PrintFFlags.PositiveSpace) != 0),
							PaddingChar);
				default:
					{
						// Unknown conversion characters fail in the constructor, not later when a
						// value is formatted.
						Debug.Fail(string.Format("%{0}{1}", _cFormat, " formatting is not implmented!"));
						throw new NotImplementedException(string.Format("%{0}{1}", _cFormat, " formatting is not implmented!"));
					}
			}
		}

		private string IntegralFormat
		{
			get
			{
				if ((_flags & PrintFFlags.GroupThousands) != 0)
				{
					return "n";
				}
				return "d";
			}
		}

		private bool Left2Right
		{
			get
			{
				return (_flags & PrintFFlags.Left2Right) != 0;
			}
		}

		private bool Alternate
		{
			get
			{
				return (_flags & PrintFFlags.Alternate) != 0;
			}
		}

		private char PaddingChar
		{
			get
			{
				if ((_flags & PrintFFlags.ZeroPadding) != 0)
				{
					return '0';
				}
				return ' ';
			}
		}

		public override string GetReplacedText(object arg)
		{
			return _formatter.FormatValue(arg);
		}

		#region Formatters

		/// <summary>
		/// Base for the formatters. The helpers below expect a non-null value, because
		/// Value.GetType() would throw on null.
		/// </summary>
		abstract class Formatter
		{
			public abstract string FormatValue(object arg);

			/// <summary>
			/// Gibt eine boolsche Angabe zurück, die angibt, ob der in <see cref="Value"/> angegebene Wert größer als 0(null) ist.
			/// </summary>
			/// <param name="Value">Der Wert, der überprüft werden soll.</param>
			/// <param name="bZeroIsPositive">Gibt an, ob die 0 als positiver Wert angesehen werden soll.</param>
			/// <returns>wenn Value vom Typ <see cref="SByte"/>, <see cref="Int16"/>, <see cref="Int32"/>, <see cref="Int64"/>, <see cref="Single"/>, <see cref="double"/> oder <see cref="decimal"/> ist, dann <code>true</code>, wenn der Wert größer als 0 ist, sonst <code>false</code>; ist Value vom Typ <see cref="Byte"/>, <see cref="UInt16"/>, <see cref="UInt32"/>, <see cref="UInt64"/> oder <see cref="Char"/>, dann <code>true</code>, wenn der Wert ungleich 0 ist; alle anderen Datentypen liefern <code>false</code> zurück.</returns>
			protected static bool IsPositive(object Value, bool bZeroIsPositive)
			{
				switch (System.Type.GetTypeCode(Value.GetType()))
				{
					case TypeCode.SByte:
						{
							if (bZeroIsPositive)
							{
								return (SByte)Value >= 0;
							}
							return (SByte)Value > 0;
						}
					case TypeCode.Int16:
						{
							if (bZeroIsPositive)
							{
								return (Int16)Value >= 0;
							}
							return (Int16)Value > 0;
						}
					case TypeCode.Int32:
						{
							if (bZeroIsPositive)
							{
								return (Int32)Value >= 0;
							}
							return (Int32)Value > 0;
						}
					case TypeCode.Int64:
						{
							if (bZeroIsPositive)
							{
								return (Int64)Value >= 0;
							}
							return (Int64)Value > 0L;
						}
					case TypeCode.Single:
						{
							if (bZeroIsPositive)
							{
								return (Single)Value >= 0;
							}
							return (Single)Value > 0;
						}
					case TypeCode.Double:
						{
							if (bZeroIsPositive)
							{
								return (double)Value >= 0;
							}
							return (double)Value > 0;
						}

					case TypeCode.Decimal:
						{
							if (bZeroIsPositive)
							{
								return (decimal)Value >= 0;
							}
							return (decimal)Value > 0;
						}

					// Unsigned types and Char have no negative values, so only zero has to be told
					// apart.
					case TypeCode.Byte:
						return bZeroIsPositive || ((Byte)Value > 0);
					case TypeCode.UInt16:
						return bZeroIsPositive || ((UInt16)Value > 0);
					case TypeCode.UInt32:
						return bZeroIsPositive || ((UInt32)Value > 0);
					case TypeCode.UInt64:
						return bZeroIsPositive || ((UInt64)Value > 0);
					case TypeCode.Char:
						return bZeroIsPositive || ((char)Value > 0);
					// Non-numeric values, such as bool or string, count as not positive.
					default:
						return false;
				}
			}

			/// <summary>
			/// Legt fest, ob <paramref name="o"/> ein numerischer Datentyp ist.
			/// </summary>
			/// <param name="o">Der zu überprüfende Datentyp.</param>
			/// <returns><code>true</code>, wenn <paramref name="o"/> ein numerischer Typ ist; andernfalls <code>false</code>.</returns>
			protected static bool IsNumericType(object o)
			{
				return IsIntegralType(o) || o is float || o is double || o is decimal;
			}

			/// <summary>
			/// Legt fest, ob <paramref name="o"/> ein ganzzahliger Datentyp ist.
			/// </summary>
			/// <param name="o">Der zu überprüfende Datentyp.</param>
			/// <returns><code>true</code>, wenn <paramref name="o"/> ein ganzzahliger Typ ist; andernfalls <code>false</code>.</returns>
			protected static bool IsIntegralType(object o)
			{
				// Char is left out on purpose, so a char argument is not treated as numeric.
				return o is byte || o is sbyte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong;
			}

			/// <summary>
			/// Konvertiert <paramref name="Value"/> in einen Long-Wert.
			/// </summary>
			/// <param name="Value">Der zu konvertierende Wert.</param>
			/// <param name="Round">Gibt an, ob der <paramref name="Value"/>-Wert gerundet werden soll, wenn der angegebene Datentyp Float, Double oder Decimal ist.</param>
			/// <returns>Ist der Typ von <paramref name="Value"/> ein ganzzahliger Typ, dessen Wert in den auf LONG-Typ umgewandelt wird; ist der Typ von <paramref name="Value"/> Float, Double oder Decimal, dann wird diese gerundet oder abgeschnitten, auf denn LONG_Typ umgewandelt und zurückgegeben; andernfalls wird <code>0L</code> (nach IEC 61131-3 FALSE) zurückgegeben.</returns>
			protected static long UnboxToLong(object Value, bool Round)
			{
				switch (System.Type.GetTypeCode(Value.GetType()))
				{
					case TypeCode.SByte:
						return (SByte)Value;
					case TypeCode.Int16:
						return (Int16)Value;
					case TypeCode.Int32:
						return (Int32)Value;
					case TypeCode.Int64:
						return (Int64)Value;
					case TypeCode.Byte:
						return (Byte)Value;
					case TypeCode.UInt16:
						return (UInt16)Value;
					case TypeCode.UInt32:
						return (UInt32)Value;
					// Values above long.MaxValue wrap to negative numbers in an unchecked context.
					case TypeCode.UInt64:
						return (Int64)(UInt64)Value;
					case TypeCode.Single:
						if (Round)
						{
							// Math.Round uses banker's rounding: 2.5 gives 2 and 3.5 gives 4.
							return (Int64)System.Math.Round((double)(Single)Value);
						}
						return (Int64)(Single)Value;
					case TypeCode.Double:
						if (Round)
						{
							return (Int64)System.Math.Round((double)Value);
						}
						return (Int64)(double)Value;
					case TypeCode.Decimal:
						if (Round)
						{
							return (Int64)System.Math.Round((decimal)Value);
						}
						return (Int64)(decimal)Value;
					default:
						return 0L;
				}
			}
		}

		class CharacterFormatter : Formatter
		{
			public override string FormatValue(object arg)
			{
				// Numeric values become the character with that code, for example 65 gives "A".
				// Convert.ToChar throws for negative, too large or floating values.
				if (Formatter.IsNumericType(arg))
				{
					char c = Convert.ToChar(arg);
					return c.ToString();
				}
				else if (arg is char)
				{
					char c = (char)arg;
					return c.ToString();
				}
				else if (arg is string && ((string)arg).Length > 0)
				{
					return ((string)arg)[0].ToString();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		abstract class NumberFormatterBase : Formatter
		{
			protected string _stNativeFormat;
			protected bool _bAlternate;
			protected int _iFieldLen;
			protected int _iFieldPrecision;
			protected bool _bLeft2Right;
			protected char _cPadding;

			protected NumberFormatterBase(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
			{
				_stNativeFormat = NativeFormat;
				_bAlternate = Alternate;
				_iFieldLen = FieldLength;
				_iFieldPrecision = FieldPrecision;
				_bLeft2Right = Left2Right;
				_cPadding = Padding;
			}
		}

		class HexadecimalNumberFormatter : NumberFormatterBase
		{
			public HexadecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding) { }

			public override string FormatValue(object arg)
			{
				string stFormattedString = string.Empty;

				// The field part becomes "{0,8}" or "{0,-8}" for width 8, or "{0}" when no width
				// is set.
				string fFieldLength = "{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) + "}";
				// When a precision is given it sets the minimum number of digits; for example "x4"
				// formats 255 as "00ff".
				string fPrecision = "{0:" + _stNativeFormat + (_iFieldPrecision != int.MinValue ? _iFieldPrecision.ToString() : string.Empty) + "}";


				if (Formatter.IsNumericType(arg))
				{
					stFormattedString = "0"; // if exception occures show only a 0

					try
					{
						// Unsigned 32-bit and 64-bit values keep their type; the others are
						// converted to Int32 first, so values outside its range throw and the
						// result falls back to "0".
						if (!(arg is uint || arg is long || arg is ulong))
							arg = Convert.ToInt32(arg);
						stFormattedString = string.Format(CultureInfo.InvariantCulture.NumberFormat, fPrecision, arg);

						// When aligning left or padding with spaces, the 0x prefix goes before the
						// alignment, so it sits next to the digits.
						if (_bLeft2Right || _cPadding == ' ')
						{
							if (_bAlternate)
								stFormattedString = (_stNativeFormat == "x" ? "0x" : "0X") + stFormattedString;

							stFormattedString = string.Format(fFieldLength, stFormattedString);
						}
						else
						{
							if (_iFieldLen != int.MinValue)
								stFormattedString = stFormattedString.PadLeft(_iFieldLen - (_bAlternate ? 2 : 0), _cPadding);

							if (_bAlternate)
								stFormattedString = (_stNativeFormat == "x" ? "0x" : "0X") + stFormattedString;
						}
					}
					catch { }
				}

				return stFormattedString;
			}
		}

		class OctalNumberFormatter : NumberFormatterBase
		{
			public OctalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding) { }

			public override string FormatValue(object arg)
			{
				string stFormattedString = string.Empty;

				string fFieldLength = "{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) + "}";

				if (Formatter.IsNumericType(arg))
				{
					// The value is rounded to long, then written in base 8; negative values come
					// out in two's complement form.
					stFormattedString = Convert.ToString(Formatter.UnboxToLong(arg, true), 8);

					if (_bLeft2Right || _cPadding == ' ')
					{
						// Like C's %#o, zero gets no extra leading 0.
						if (_bAlternate && stFormattedString != "0")
							stFormattedString = "0" + stFormattedString;

						stFormattedString = string.Format(fFieldLength, stFormattedString);
					}
					else
					{
						if (_iFieldLen != int.MinValue)
							stFormattedString = stFormattedString.PadLeft(_iFieldLen - (_bAlternate && stFormattedString != "0" ? 1 : 0), _cPadding);

						if (_bAlternate && stFormattedString != "0")
							stFormattedString = "0" + stFormattedString;
					}
				}

				return stFormattedString;
			}
		}

		class DecimalNumberFormatter : NumberFormatterBase
		{
			private bool _bPositiveSign;
			private bool _bPositiveSpace;
			public DecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, bool PositiveSign, bool PositiveSpace, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, Padding)
			{
				_bPositiveSign = PositiveSign;
				_bPositiveSpace = PositiveSpace;
			}

			public override string FormatValue(object arg)
			{
				string stFormattedString = string.Empty;

				string fFieldLength = "{0" + (_iFieldLen != int.MinValue ? "," + (_bLeft2Right ? "-" : string.Empty) + _iFieldLen.ToString() : string.Empty) + "}";
				// Without a precision, "0" is added, so %f defaults to no decimals, for example
				// 3.7 gives "4"; this differs from C's default of 6.
				string fPrecision = "{0:" + _stNativeFormat + (_iFieldPrecision != int.MinValue ? _iFieldPrecision.ToString() : "0") + "}";

				// Zu formatierendes Argument ist eine Zahl (also numerisch)
				if (Formatter.IsNumericType(arg))
				{
					object Value = arg;

					// NativeFormat is "d" or "n" here, so with GroupThousands a floating value is
					// not rounded before formatting.
					if (_stNativeFormat == "d" || _stNativeFormat == "i")
						if (!Formatter.IsIntegralType(arg))
							Value = Formatter.UnboxToLong(arg, true);

					stFormattedString = string.Format(CultureInfo.InvariantCulture.NumberFormat, fPrecision, Value);

					if (_bLeft2Right || _cPadding == ' ')
					{
						// Zero counts as positive, so it gets the + sign or the leading space too.
						if (Formatter.IsPositive(Value, true))
							stFormattedString = (_bPositiveSign ? "+" : _bPositiveSpace ? " " : string.Empty) + stFormattedString;

						stFormattedString = string.Format(fFieldLength, stFormattedString);
					}
					else
					{
						// The sign is removed so the zeros can go between the sign and the digits;
						// -5 with width 4 and '0' gives "-005".
						if (stFormattedString.StartsWith("-"))
							stFormattedString = stFormattedString.Substring(1);

						if (_iFieldLen != int.MinValue)
							stFormattedString = stFormattedString.PadLeft(_iFieldLen - 1, _cPadding);

						if (Formatter.IsPositive(Value, true))
							stFormattedString = (_bPositiveSign ? "+" : _bPositiveSpace ? " " : _iFieldLen != int.MinValue ? _cPadding.ToString() : string.Empty) + stFormattedString;
						else
							stFormattedString = "-" + stFormattedString;
					}
				}
				// Zu formatierendes Argument ist ein boolscher Wert.
				else if (arg is bool)
				{
					// Booleans are shown as 1 or 0, aligned but not padded with zeros.
					if ((bool)arg)
						stFormattedString = string.Format(fFieldLength, 1);
					else
						stFormattedString = string.Format(fFieldLength, 0);
				}
				
				// Values that are neither numeric nor bool give an empty string.
				return stFormattedString;
			}
		}

		class UnsignedDecimalNumberFormatter : DecimalNumberFormatter
		{
			public UnsignedDecimalNumberFormatter(string NativeFormat, bool Alternate, int FieldLength, int FieldPrecision, bool Left2Right, char Padding)
				: base(NativeFormat, Alternate, FieldLength, FieldPrecision, Left2Right, false, false, Padding) { }

			public override string FormatValue(object arg)
			{
				// Signed values are reinterpreted as their unsigned bit pattern first, so -1 as
				// Int32 prints as 4294967295.
				return base.FormatValue(ToUnsigned(arg));
			}

			/// <summary>
			/// Konvertiert <paramref name="Value"/> in einen vorzeichenlosen ganzzahligen Wert.
			/// </summary>
			/// <param name="Value">Der zu konvertierende Wert.</param>
			/// <returns>Der vorzeichenlose ganzzahlige Wert des <paramref name="Value"/>-Werts; Float- und Double-Werte werden gerundet; ist der <paramref name="Value"/>-Wert kein numerischer Datentyp, dann wird <code>null</code> zurückgegeben.</returns>
			static object ToUnsigned(object Value)
			{
				switch (Convert.GetTypeCode(Value))
				{
					case TypeCode.SByte:
						return (byte)(sbyte)Value;
					case TypeCode.Int16:
						return (UInt16)(Int16)Value;
					case TypeCode.Int32:
						return (UInt32)(Int32)Value;
					case TypeCode.Int64:
						return (UInt64)(Int64)Value;
					case TypeCode.Byte:
						return Value;
					case TypeCode.UInt16:
						return Value;
					case TypeCode.UInt32:
						return Value;
					case TypeCode.UInt64:
						return Value;
					case TypeCode.Single:
						// Floating values are rounded but stay signed long, so negative values
						// still print with a minus sign.
						return (Int64)System.Math.Round((double)(Single)Value);
					case TypeCode.Double:
						return (Int64)System.Math.Round((double)Value);
					case TypeCode.Decimal:
						// The conversion from decimal throws OverflowException for negative
						// values.
						return (UInt64)(decimal)Value;
					default:
						// The null result reaches IsNumericType, which is false for null, so the
						// output is an empty string.
						return null;
				}
			}
		}

		#endregion
	}
}
