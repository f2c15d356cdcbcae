using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// This class converts IEC Type to other object types.
	/// You can find following converters in the IECTypeConverter
	/// 1. IEC Type -> object type (value of object type is empty)
	/// 2. IEC Type -> PropertyViewType
	/// </summary>
	class IECTypeConverter
	{
		#region Public static methods
		/// <summary>
		/// answers whether input param "tc" is a IEC base data type or not
		/// </summary>
		public static bool IsBaseType(TypeClass tc)
		{
			// TcBit counts as a base type here but not in IsIntType; TcUserdef, TcPointer, TcArray
			// and any other class fall through to false.
			if (tc == TypeClass.TcBool
				|| tc == TypeClass.TcBit
				|| tc == TypeClass.TcByte
				|| tc == TypeClass.TcWord
				|| tc == TypeClass.TcDword
				|| tc == TypeClass.TcLword
				|| tc == TypeClass.TcSint
				|| tc == TypeClass.TcInt
				|| tc == TypeClass.TcDint
				|| tc == TypeClass.TcLint
				|| tc == TypeClass.TcUsint
				|| tc == TypeClass.TcUint
				|| tc == TypeClass.TcUdint
				|| tc == TypeClass.TcUlint
				|| tc == TypeClass.TcReal
				|| tc == TypeClass.TcLreal
				|| tc == TypeClass.TcString
				|| tc == TypeClass.TcWstring)
				return true;
			else
				return false;
		}

		/// <summary>
		/// makes Object type based on input param "tc"
		/// [1] input tc == IEC BaseType -> Boolean, Byte, Word, DWord,.. etc
		/// [2] otherwise -> string.Empty
		/// </summary>
		public static object GetObjectFromIECType(TypeClass tc)
		{
			// Each base type yields a boxed zero of the matching CLR width, so callers can read
			// both the default value and its runtime type from the result.
			object returnValue = null;			
			switch (tc)
			{
				case TypeClass.TcBool:
					returnValue = false;
					break;
				// BIT, BYTE and USINT all box to byte; WORD and UINT share ushort, so the boxed
				// type alone cannot tell these IEC types apart.
				case TypeClass.TcBit:
					returnValue = (byte)0;
					break;
				case TypeClass.TcByte:
					returnValue = (byte)0;
					break;
				case TypeClass.TcWord:
					returnValue = (ushort)0;
					break;
				case TypeClass.TcDword:
					returnValue = (uint)0;
					break;
				case TypeClass.TcLword:
					returnValue = (ulong)0;
					break;
				case TypeClass.TcSint:
					returnValue = (sbyte)0;
					break;
				case TypeClass.TcInt:
					returnValue = (short)0;
					break;
				case TypeClass.TcDint:
					returnValue = 0;
					break;
				case TypeClass.TcLint:
					returnValue = (long)0;
					break;
				case TypeClass.TcUsint:
					returnValue = (byte)0;
					break;
				case TypeClass.TcUint:
					returnValue = (ushort)0;
					break;
				case TypeClass.TcUdint:
					returnValue = (uint)0;
					break;
				case TypeClass.TcUlint:
					returnValue = (ulong)0;
					break;
				case TypeClass.TcReal:
					returnValue = (float)0;
					break;
				case TypeClass.TcLreal:
					returnValue = (double)0;
					break;
				// Non-base types also get string.Empty, so a non-null result never proves the
				// input was a base type.
				case TypeClass.TcString:
				case TypeClass.TcWstring:
					returnValue = string.Empty;
					break;
				default:
					returnValue = string.Empty;
					break;
			}
			return returnValue;
		}
		
		/// <summary>
		/// gets PropertyViewType based input param "tc"
		/// </summary>
		public static PropertyViewType GetPropertyViewTypeFromIECType(TypeClass tc)
		{
			// This initial value is always overwritten, since the default branch below sets the
			// string kind.
			PropertyViewType eType = PropertyViewType.PropertyViewIntType;
			switch (tc)
			{
				// basic types to Bool
				case TypeClass.TcBool:
					eType = PropertyViewType.PropertyViewBoolType;
					break;
				// basic types to Byte
				case TypeClass.TcBit:
				case TypeClass.TcByte:
					eType = PropertyViewType.PropertyViewByteType;
					break;
				// basic types to Hex
				case TypeClass.TcWord:
					eType = PropertyViewType.PropertyViewHexType;
					break;
				// basic types to UInt
				case TypeClass.TcDword:
					eType = PropertyViewType.PropertyViewUnsignedLongType;
					break;
				// basic types to Int
				case TypeClass.TcInt:
					eType = PropertyViewType.PropertyViewIntType;
					break;
				// basic types to String
				case TypeClass.TcString:
				case TypeClass.TcWstring:
					eType = PropertyViewType.PropertyViewStringType;
					break;
				// basic types to Float
				case TypeClass.TcReal:
					eType = PropertyViewType.PropertyViewFloatType;
					break;
				// basic types to Double
				case TypeClass.TcLreal:
					eType = PropertyViewType.PropertyViewDoubleType;
					break;
				default:
					eType = PropertyViewType.PropertyViewStringType;
					break;
			}
			// This second switch runs after the first and overrides its string default for
			// user-defined, pointer and array types, which therefore get the complex editor.
			switch (tc)
			{
				case TypeClass.TcUserdef:
				case TypeClass.TcPointer:
				case TypeClass.TcArray:
					eType = PropertyViewType.PropertyViewComplexType;
					break;
			}
			return eType;
		}

		/// <summary>
		/// Tells whether a valu of type "tc" is allowed to be assigned directly to the 
		/// Frame1inOutVariable. This involves the types bool, real and string
		/// </summary>
		public static bool IsDirectAssignToValueAllowed(TypeClass tc)
		{
			// REAL is allowed but LREAL is not, and no integer type is allowed.
			switch (tc)
			{
				case TypeClass.TcBool:
				case TypeClass.TcReal:
				case TypeClass.TcString:
				case TypeClass.TcWstring:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// answers whether input param "tc" is a IEC Integer Type or not
		/// </summary>
		public static bool IsIntType(TypeClass tc)
		{
			// BIT and BOOL are excluded, unlike in IsBaseType.
			if (tc == TypeClass.TcByte
				|| tc == TypeClass.TcWord
				|| tc == TypeClass.TcDword
				|| tc == TypeClass.TcLword
				|| tc == TypeClass.TcSint
				|| tc == TypeClass.TcInt
				|| tc == TypeClass.TcDint
				|| tc == TypeClass.TcLint
				|| tc == TypeClass.TcUsint
				|| tc == TypeClass.TcUint
				|| tc == TypeClass.TcUdint
				|| tc == TypeClass.TcUlint)
				return true;
			else
				return false;
		}
		#endregion
	}
}
