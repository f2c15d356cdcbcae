/*
 * Wraps a boxed value of one of the eight built-in integral types and does arithmetic and
 * assignment on it, with each result kept in that value's own type. The value comes from one of
 * three places: a tree node, a visual-element member, or a plain integer passed in directly. Each
 * of the four operators takes the cached value as its left side and an integral or floating-point
 * right side. It dispatches on both runtime types, narrows the result back to the left type with
 * wrapping casts, and rounds floating-point results half away from zero. Assign converts an
 * incoming value to the type the node or member already holds and writes it back, refreshing the
 * cache. The As properties read the cache out as int, uint or byte.
 */
using System;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualElem
{
	#region TypeSafeInteger //-------------------------------------

	/// <summary>
	///	Objects of this class represent integers in a type-safe way.<br/>
	///	Sample: int and shorts will be casted without breaking any rule. 
	/// </summary>
	internal class TypeSafeInteger
	{
		#region fields

		/// <summary>
		/// Source node for the value. It is set only by the node constructor and is read and
		/// written again by Assign; it stays null for instances built from a member or a raw value.
		/// </summary>
		private IBasicTypeNode		m_Node		= null;
		/// <summary>
		/// Source member for the value. It is set only by the member constructor; Assign reads its
		/// current value to pick the target type and writes the converted value back to it.
		/// </summary>
		private IVisualElemMember	m_Member	= null;
		/// <summary>
		/// Cached boxed value. The operators and the As properties read only this copy, never the
		/// live node or member value. Only construction and Assign set it, so a change made to the
		/// node or member elsewhere is not seen here until Assign runs.
		/// </summary>
		private object				m_Value		= null;

		#endregion

		#region construction

		/// <summary>
		/// Constructs a TypeSafeInteger with a tree node
		/// </summary>
		public TypeSafeInteger(IBasicTypeNode btn)
		{
			// Checked only in debug builds. In a release build a null node throws
			// NullReferenceException when its Value is read below.
			Debug.Assert(btn != null);

			m_Node = btn;
			// The node's value is not passed through IsNumeric, so the cache may be null or hold
			// any type the node returns. A null is tolerated because Assign can create the content
			// later, but the operators and As properties need a non-null value.
			m_Value = m_Node.Value;
		}

		/// <summary>
		/// Constructs a TypeSafeInteger for a VisuElem
		/// </summary>
		public TypeSafeInteger(IVisualElemMember vem)
		{
			// Checked only in debug builds. A null member fails with NullReferenceException two
			// lines down in a release build.
			Debug.Assert(vem != null);

			m_Member = vem;
			// As with the node constructor, the member's value is taken without a type check, so a
			// float or other non-integral value reaches the operators and falls into their final
			// throw.
			m_Value = m_Member.Value;
		}

		/// <summary>
		/// Checks if an object is a valid integer object.
		/// </summary>
		public static bool IsNumeric(object objValue)
		{
			// A null value is never numeric, so the raw-value constructor rejects null.
			if (objValue == null) return false;

			// Compares the exact runtime type. A boxed enum, char, bool, decimal, float or double
			// therefore returns false, even though the operators and Assign do accept float and
			// double as the right-hand value.
			if ((objValue.GetType() != typeof(byte)) &&
				 (objValue.GetType() != typeof(sbyte)) &&
				 (objValue.GetType() != typeof(ushort)) &&
				 (objValue.GetType() != typeof(short)) &&
				 (objValue.GetType() != typeof(uint)) &&
				 (objValue.GetType() != typeof(int)) &&
				 (objValue.GetType() != typeof(ulong)) &&
				 (objValue.GetType() != typeof(long)) )
				{
				return false;
				}

			return true;
		}

		/// <summary>
		/// Constructs a TypeSafeInteger for a given integer value
		/// </summary>
		/// <param name="objValue">valid input: byte, sbyte, ushort, short, uint, int, ulong, long</param>
		public TypeSafeInteger(System.Object objValue)
		{
			// Rejects null and anything that is not one of the eight integral types with
			// InvalidOperationException. An instance built here has no node or member, so a later
			// Assign on it throws as well.
			if (true != IsNumeric(objValue))
				throw new System.InvalidOperationException("TypeSafeIntegers may only be instantiated with integer types");

			// The boxed argument is stored as given. Its runtime type decides the result type of
			// every operator called on this instance.
			m_Value = objValue;
		}

		#endregion

		#region overloaded operators

		/// <summary>
		/// Generic Addition Operator.<br/>
		/// Returns the result casted to the (integer) type of the internal value of the left-side operand
		/// </summary>
		/// <param name="operand1">TypeSafeInteger</param>
		/// <param name="operand2">Integer or floating point value</param>
		/// <returns>Object with the type of the internal value of operand 1</returns>
		public static object operator +(TypeSafeInteger operand1, System.Object operand2)
		{
			// Checked only in debug builds. In a release build a null left operand or null cached
			// value throws NullReferenceException in the GetType calls below, and so does a null
			// right operand.
			Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);

			// The left value's runtime type picks the outer section and fixes the result type. The
			// right value's runtime type picks the case inside it. The result is a boxed primitive
			// rather than a new TypeSafeInteger.
			System.Object objSrc = operand1.m_Value;

			#region casting source=byte
			// In each integral case the sum is computed and then narrowed to byte with an
			// unchecked cast, which wraps modulo 256. For example, byte 200 + int 100 = 300, and
			// (byte)300 = 44.
			if (objSrc.GetType() == typeof(System.Byte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// Both bytes are promoted to int before adding, so the sum cannot overflow
					// until the cast. 250 + 10 = 260 and (byte)260 = 4.
					Byte byteRes = (byte)((byte)objSrc + (byte)operand2);
					return byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// The byte is first reinterpreted as sbyte. Because only the low eight bits
					// are kept at the end, the result still matches plain byte addition: 200 →
					// -56, -56 + 10 = -46, and (byte)-46 = 210.
					SByte sbyteRes = (sbyte)((sbyte)((byte)objSrc) + (sbyte)operand2);
					return (byte)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// byte and ushort are both promoted to int, then the sum is narrowed through
					// ushort to byte. 255 + ushort 1 = 256 → 0.
					UInt16 ushortRes = (ushort)((byte)objSrc + (ushort)operand2);
					return (byte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((byte)objSrc + (short)operand2);
					return (byte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The byte widens implicitly to uint, so a negative-free uint sum is computed.
					// A wrap at 2^32 leaves the low eight bits, and so the returned byte,
					// unchanged.
					UInt32 uintRes = ((byte)objSrc + (uint)operand2);
					return (byte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int, so a negative int gives a wrapped byte: 5 + int -10 = -5 →
					// (byte)251.
					Int32 intRes = ((byte)objSrc + (int)operand2);
					return (byte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The byte widens implicitly to ulong. The same low-eight-bit argument as for
					// uint applies to a wrap at 2^64.
					UInt64 ulongRes = ((byte)objSrc + (ulong)operand2);
					return (byte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, then narrowed. 10 + long 300 = 310 → (byte)54.
					Int64 longRes = ((byte)objSrc + (long)operand2);
					return (byte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((byte)objSrc + (float)operand2);
					// Adding ±0.5 as double and casting truncates toward zero, which rounds half
					// away from zero: byte 10 + 2.5f = 12.5 → 13.0 → 13. A sum of exactly 0
					// becomes -0.5 and truncates to 0. A rounded value outside 0..255 gives an
					// unspecified result under C#'s unchecked float-to-integer conversion.
					return ((byte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((byte)objSrc + (double)operand2);
					// Same rounding on a double sum. The byte converts to double exactly, so only
					// the right operand's fraction affects the rounding.
					return ((byte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=sbyte
			else if (objSrc.GetType() == typeof(System.SByte))
			{
				// The sbyte section mirrors the byte one: compute, narrow to sbyte, and wrap into
				// -128..127.
				if (operand2.GetType() == typeof(System.Byte))
				{
					// Reinterprets the sbyte as byte and narrows twice, which keeps the low eight
					// bits intact: -1 → 255, 255 + 3 = 258, (byte)2, then (sbyte)2. This equals -1
					// + 3.
					Byte byteRes = (byte)((byte)((sbyte)objSrc) + (byte)operand2);
					return (sbyte)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// Both values are promoted to int, so overflow shows only at the cast: 100 +
					// 100 = 200 → (sbyte)-56.
					SByte sbyteRes = (sbyte)((sbyte)objSrc + (sbyte)operand2);
					return sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Computed in int and narrowed through ushort to sbyte. -1 + ushort 3 = 2 → 2.
					UInt16 ushortRes = (ushort)((sbyte)((sbyte)objSrc) + (ushort)operand2);
					return (sbyte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((sbyte)objSrc + (short)operand2);
					return (sbyte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The explicit uint cast keeps the arithmetic in uint. -1 becomes 4294967295,
					// and adding 3 wraps to 2, so (sbyte)2 still equals -1 + 3.
					UInt32 uintRes = ((uint)((sbyte)objSrc) + (uint)operand2);
					return (sbyte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int. -100 + int -100 = -200 → (sbyte)56.
					Int32 intRes = ((sbyte)objSrc + (int)operand2);
					return (sbyte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The explicit ulong cast is required because C# has no binary operator mixing
					// a signed operand with ulong. -1 becomes 18446744073709551615, and adding 3
					// wraps to 2.
					UInt64 ulongRes = ((ulong)((sbyte)objSrc) + (ulong)operand2);
					return (sbyte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, so the sign of the sbyte is kept before narrowing.
					Int64 longRes = ((sbyte)objSrc + (long)operand2);
					return (sbyte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((sbyte)objSrc + (float)operand2);
					// Negative sums round downward in magnitude terms: sbyte -5 + float -2.5f =
					// -7.5 → -8.0 → -8.
					return ((sbyte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((sbyte)objSrc + (double)operand2);
					// Same half-away-from-zero rounding for a double right operand.
					return ((sbyte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ushort
			else if (objSrc.GetType() == typeof(System.UInt16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ushort)objSrc) + (byte)operand2);
					return (ushort)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ushort)objSrc) + (sbyte)operand2);
					return (ushort)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Promoted to int and narrowed, wrapping at 65536: 65535 + 1 = 65536 → 0.
					UInt16 ushortRes = (ushort)((ushort)objSrc + (ushort)operand2);
					return ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ushort)objSrc) + (short)operand2);
					return (ushort)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The ushort widens to uint. 65535 + uint 2 = 65537 → (ushort)1.
					UInt32 uintRes = ((ushort)objSrc + (uint)operand2);
					return (ushort)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int. 1 + int -2 = -1 → (ushort)65535.
					Int32 intRes = ((ushort)objSrc + (int)operand2);
					return (ushort)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ushort)objSrc + (ulong)operand2);
					return (ushort)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((ushort)objSrc + (long)operand2);
					return (ushort)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((ushort)objSrc + (float)operand2);
					// Rounded half away from zero as in the byte section: 100 + 0.5f = 100.5 →
					// 101.
					return ((ushort)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((ushort)objSrc + (double)operand2);
					// Double version of the same rounding.
					return ((ushort)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=short
			else if (objSrc.GetType() == typeof(System.Int16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((short)objSrc) + (byte)operand2);
					return (short)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((short)objSrc) + (sbyte)operand2);
					return (short)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// The short is reinterpreted as ushort at the same width, so the low sixteen
					// bits match short addition: -1 → 65535, + 2 = 65537 → (ushort)1 → (short)1.
					UInt16 ushortRes = (ushort)((ushort)((short)objSrc) + (ushort)operand2);
					return (short)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// Promoted to int and narrowed: 32767 + 1 = 32768 → (short)-32768.
					Int16 shortRes = (short)((short)objSrc + (short)operand2);
					return shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The explicit uint cast keeps the arithmetic in uint: (uint)(short)-1 =
					// 4294967295, + 3 wraps to 2, and (short)2 = 2.
					UInt32 uintRes = ((uint)((short)objSrc) + (uint)operand2);
					return (short)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int. A result beyond -32768..32767 wraps: 30000 + int 10000 =
					// 40000 → -25536.
					Int32 intRes = ((short)objSrc + (int)operand2);
					return (short)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// A signed value cannot be mixed with ulong in C#, hence the cast to ulong
					// first. The low sixteen bits of the wrapped sum are the short result.
					UInt64 ulongRes = ((ulong)((short)objSrc) + (ulong)operand2);
					return (short)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((short)objSrc + (long)operand2);
					return (short)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((short)objSrc + (float)operand2);
					// The cast covers the whole conditional, so rounding happens before narrowing:
					// -3 + 0.5f = -2.5 → -3.0 → -3.
					return (short)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5);
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((short)objSrc + (double)operand2);
					// Double version of the same rounding.
					return (short)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5);
				}
			}
			#endregion

			#region casting source=uint
			else if (objSrc.GetType() == typeof(System.UInt32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((uint)objSrc) + (byte)operand2);
					return (uint)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((uint)objSrc) + (sbyte)operand2);
					return (uint)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((uint)objSrc) + (ushort)operand2);
					return (uint)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((uint)objSrc) + (short)operand2);
					return (uint)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// uint + uint wraps at 2^32: 4294967295 + 1 = 0.
					UInt32 uintRes = ((uint)objSrc + (uint)operand2);
					return uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Same-width reinterpretation as int: 4294967295 → -1, + int 3 = 2 → (uint)2.
					Int32 intRes = ((int)((uint)objSrc) + (int)operand2);
					return (uint)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The uint widens to ulong. The low 32 bits of the sum are returned.
					UInt64 ulongRes = ((uint)objSrc + (ulong)operand2);
					return (uint)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// The uint widens to long, so a negative right operand is handled: 3 + long -5
					// = -2 → (uint)4294967294.
					Int64 longRes = ((uint)objSrc + (long)operand2);
					return (uint)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// A float has a 24-bit significand, so large uint values lose precision before
					// adding: 16777217 + 0f becomes 16777216f and returns 16777216.
					Single floatRes = (float)((float)((uint)objSrc) + (float)operand2);
					return ((uint)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((uint)objSrc + (double)operand2);
					// A double holds every uint exactly, so only the addition's rounding applies
					// here.
					return ((uint)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=int
			else if (objSrc.GetType() == typeof(System.Int32))
			{
				// For an int left operand, the result is always returned as int.
				if (operand2.GetType() == typeof(System.Byte))
				{
					// The byte operand is added to the full int value, which keeps its sign and
					// width.
					Int32 intRes = ((int)objSrc + (byte)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((int)objSrc) + (sbyte)operand2);
					return (int)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((int)objSrc) + (ushort)operand2);
					return (int)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((int)objSrc) + (short)operand2);
					return (int)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The int is reinterpreted as uint: (uint)-5 = 4294967291, + 10 wraps to 5,
					// and (int)5 = 5.
					UInt32 uintRes = ((uint)((int)objSrc) + (uint)operand2);
					return (int)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Plain int addition, wrapping in an unchecked context: 2147483647 + 1 =
					// -2147483648.
					Int32 intRes = ((int)objSrc + (int)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Cast to ulong because C# cannot mix int with ulong. The low 32 bits of the
					// sum give the int.
					UInt64 ulongRes = ((ulong)((int)objSrc) + (ulong)operand2);
					return (int)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, then narrowed: 2000000000 + long 2000000000 = 4000000000 →
					// (int)-294967296.
					Int64 longRes = ((int)objSrc + (long)operand2);
					return (int)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((int)objSrc + (float)operand2);
					// Rounding half away from zero: int 1 + float -3.7f ≈ -2.7 → -3.2 → -3.
					return ((int)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((int)objSrc + (double)operand2);
					// Double version of the same rounding. An int converts to double exactly.
					return ((int)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ulong
			else if (objSrc.GetType() == typeof(System.UInt64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ulong)objSrc) + (byte)operand2);
					return (ulong)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ulong)objSrc) + (sbyte)operand2);
					return (ulong)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((ulong)objSrc) + (ushort)operand2);
					return (ulong)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ulong)objSrc) + (short)operand2);
					return (ulong)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((ulong)objSrc) + (uint)operand2);
					return (ulong)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((ulong)objSrc) + (int)operand2);
					return (ulong)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// ulong + ulong wraps at 2^64.
					UInt64 ulongRes = ((ulong)objSrc + (ulong)operand2);
					return ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Same-width reinterpretation as long: ulong 3 + long -5 = -2 →
					// (ulong)18446744073709551614.
					Int64 longRes = ((long)((ulong)objSrc) + (long)operand2);
					return (ulong)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Large ulong values lose precision in float before the addition.
					Single floatRes = (float)((float)((ulong)objSrc) + (float)operand2);
					return ((ulong)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					// A double has a 53-bit significand, so ulong values above 2^53 may be rounded
					// before adding.
					Double doubleRes = (double)((ulong)objSrc + (double)operand2);
					return ((ulong)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=long
			else if (objSrc.GetType() == typeof(System.Int64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((long)objSrc) + (byte)operand2);
					return (long)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((long)objSrc) + (sbyte)operand2);
					return (long)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((long)objSrc) + (ushort)operand2);
					return (long)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((long)objSrc) + (short)operand2);
					return (long)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((long)objSrc) + (uint)operand2);
					return (long)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((long)objSrc) + (int)operand2);
					return (long)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The long is reinterpreted as ulong: (ulong)-1 = 18446744073709551615, + 3
					// wraps to 2, and (long)2 = 2.
					UInt64 ulongRes = ((ulong)((long)objSrc) + (ulong)operand2);
					return (long)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// long + long wraps at 2^64 in an unchecked context.
					Int64 longRes = ((long)objSrc + (long)operand2);
					return longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((long)objSrc + (float)operand2);
					// Float precision limits apply to large long values before rounding.
					return ((long)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((long)objSrc + (double)operand2);
					// A double is exact for long values up to 2^53; beyond that the sum is rounded
					// first.
					return ((long)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			else
			{
				// Reached when the cached left value is not one of the eight integral types, for
				// example a float taken from a node or member.
				throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
			}

			// Reached when the left type matched but the right operand is none of the ten handled
			// types, for example a decimal, char or string.
			throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
		}

		/// <summary>
		/// Generic Subtraction Operator.<br/>
		/// Returns the result casted to the (integer) type of the internal value of the left-side operand
		/// </summary>
		/// <param name="operand1">TypeSafeInteger</param>
		/// <param name="operand2">Integer or floating point value</param>
		/// <returns>Object with the type of the internal value of operand 1</returns>
		public static object operator -(TypeSafeInteger operand1, System.Object operand2)
		{
			// The same debug-only preconditions as addition; null values fail in GetType in
			// release builds.
			Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);

			System.Object objSrc = operand1.m_Value;

			#region casting source=byte
			// Differences wrap modulo 256, so going below zero gives a large byte: 3 - byte 5 = -2
			// → (byte)254.
			if (objSrc.GetType() == typeof(System.Byte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)objSrc - (byte)operand2);
					return byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// Signed reinterpretation keeps the low eight bits: 200 → -56, -56 - 10 = -66
					// → (byte)190. This equals 200 - 10.
					SByte sbyteRes = (sbyte)((sbyte)((byte)objSrc) - (sbyte)operand2);
					return (byte)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((byte)objSrc - (ushort)operand2);
					return (byte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((byte)objSrc - (short)operand2);
					return (byte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint. 3 - uint 5 wraps to 4294967294, and its low byte is 254.
					UInt32 uintRes = ((byte)objSrc - (uint)operand2);
					return (byte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((byte)objSrc - (int)operand2);
					return (byte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Computed in ulong, with the same low-byte result as the uint case.
					UInt64 ulongRes = ((byte)objSrc - (ulong)operand2);
					return (byte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((byte)objSrc - (long)operand2);
					return (byte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((byte)objSrc - (float)operand2);
					// Rounding half away from zero: 10 - 2.5f = 7.5 → 8.
					return ((byte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((byte)objSrc - (double)operand2);
					return ((byte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=sbyte
			else if (objSrc.GetType() == typeof(System.SByte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// -1 → byte 255, 255 - 3 = 252 → (byte)252 → (sbyte)-4. This equals -1 - 3.
					Byte byteRes = (byte)((byte)((sbyte)objSrc) - (byte)operand2);
					return (sbyte)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// Promoted to int, then narrowed: -128 - 1 = -129 → (sbyte)127.
					SByte sbyteRes = (sbyte)((sbyte)objSrc - (sbyte)operand2);
					return sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((sbyte)((sbyte)objSrc) - (ushort)operand2);
					return (sbyte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((sbyte)objSrc - (short)operand2);
					return (sbyte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// (uint)(sbyte)-1 = 4294967295, minus uint 1 gives 4294967294, and the low
					// byte is -2.
					UInt32 uintRes = ((uint)((sbyte)objSrc) - (uint)operand2);
					return (sbyte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((sbyte)objSrc - (int)operand2);
					return (sbyte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The explicit ulong cast is needed because C# has no operator mixing sbyte
					// with ulong.
					UInt64 ulongRes = ((ulong)((sbyte)objSrc) - (ulong)operand2);
					return (sbyte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((sbyte)objSrc - (long)operand2);
					return (sbyte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((sbyte)objSrc - (float)operand2);
					// -5 - 2.5f = -7.5 → -8.0 → -8.
					return ((sbyte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((sbyte)objSrc - (double)operand2);
					return ((sbyte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ushort
			else if (objSrc.GetType() == typeof(System.UInt16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ushort)objSrc) - (byte)operand2);
					return (ushort)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ushort)objSrc) - (sbyte)operand2);
					return (ushort)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// 0 - 1 = -1 in int → (ushort)65535.
					UInt16 ushortRes = (ushort)((ushort)objSrc - (ushort)operand2);
					return ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ushort)objSrc) - (short)operand2);
					return (ushort)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint and narrowed to the low sixteen bits.
					UInt32 uintRes = ((ushort)objSrc - (uint)operand2);
					return (ushort)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// 1 - int 2 = -1 → (ushort)65535.
					Int32 intRes = ((ushort)objSrc - (int)operand2);
					return (ushort)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ushort)objSrc - (ulong)operand2);
					return (ushort)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((ushort)objSrc - (long)operand2);
					return (ushort)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((ushort)objSrc - (float)operand2);
					// Rounding of the float difference, as in the other sections.
					return ((ushort)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((ushort)objSrc - (double)operand2);
					return ((ushort)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=short
			else if (objSrc.GetType() == typeof(System.Int16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((short)objSrc) - (byte)operand2);
					return (short)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((short)objSrc) - (sbyte)operand2);
					return (short)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// -1 → ushort 65535, minus 2 = 65533 → (short)-3. This equals -1 - 2.
					UInt16 ushortRes = (ushort)((ushort)((short)objSrc) - (ushort)operand2);
					return (short)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// -32768 - 1 = -32769 → (short)32767.
					Int16 shortRes = (short)((short)objSrc - (short)operand2);
					return shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint and narrowed to the low sixteen bits.
					UInt32 uintRes = ((uint)((short)objSrc) - (uint)operand2);
					return (short)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((short)objSrc - (int)operand2);
					return (short)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Converted to ulong first because a signed value cannot be mixed with ulong.
					UInt64 ulongRes = ((ulong)((short)objSrc) - (ulong)operand2);
					return (short)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((short)objSrc - (long)operand2);
					return (short)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((short)objSrc - (float)operand2);
					// The cast covers the whole rounded expression.
					return (short)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5);
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((short)objSrc - (double)operand2);
					return (short)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5);
				}
			}
			#endregion

			#region casting source=uint
			else if (objSrc.GetType() == typeof(System.UInt32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((uint)objSrc) - (byte)operand2);
					return (uint)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((uint)objSrc) - (sbyte)operand2);
					return (uint)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((uint)objSrc) - (ushort)operand2);
					return (uint)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((uint)objSrc) - (short)operand2);
					return (uint)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// 0 - 1 wraps to 4294967295.
					UInt32 uintRes = ((uint)objSrc - (uint)operand2);
					return uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Same-width reinterpretation as int: 2 - int 5 = -3 → (uint)4294967293.
					Int32 intRes = ((int)((uint)objSrc) - (int)operand2);
					return (uint)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((uint)objSrc - (ulong)operand2);
					return (uint)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// The uint widens to long: 2 - long 5 = -3 → (uint)4294967293.
					Int64 longRes = ((uint)objSrc - (long)operand2);
					return (uint)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Large uint values lose precision in float first.
					Single floatRes = (float)((float)((uint)objSrc) - (float)operand2);
					return ((uint)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((uint)objSrc - (double)operand2);
					return ((uint)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=int
			else if (objSrc.GetType() == typeof(System.Int32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// As with addition, the byte is subtracted from the full int: 10 - byte 200 =
					// -190.
					Int32 intRes = ((int)objSrc - (byte)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((int)objSrc) - (sbyte)operand2);
					return (int)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((int)objSrc) - (ushort)operand2);
					return (int)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((int)objSrc) - (short)operand2);
					return (int)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// (uint)10 - uint 20 wraps to 4294967286, which gives (int)-10.
					UInt32 uintRes = ((uint)((int)objSrc) - (uint)operand2);
					return (int)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// -2147483648 - 1 wraps to 2147483647 in an unchecked context.
					Int32 intRes = ((int)objSrc - (int)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The ulong cast is required to mix with a ulong; the low 32 bits give the
					// int.
					UInt64 ulongRes = ((ulong)((int)objSrc) - (ulong)operand2);
					return (int)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, then narrowed to int.
					Int64 longRes = ((int)objSrc - (long)operand2);
					return (int)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((int)objSrc - (float)operand2);
					// Rounding shows on half values: 0 - 0.5f = -0.5 → -1.0 → -1.
					return ((int)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((int)objSrc - (double)operand2);
					// Double version of the same rounding.
					return ((int)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ulong
			else if (objSrc.GetType() == typeof(System.UInt64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ulong)objSrc) - (byte)operand2);
					return (ulong)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ulong)objSrc) - (sbyte)operand2);
					return (ulong)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((ulong)objSrc) - (ushort)operand2);
					return (ulong)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ulong)objSrc) - (short)operand2);
					return (ulong)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((ulong)objSrc) - (uint)operand2);
					return (ulong)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((ulong)objSrc) - (int)operand2);
					return (ulong)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// 0 - 1 wraps to 18446744073709551615.
					UInt64 ulongRes = ((ulong)objSrc - (ulong)operand2);
					return ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Reinterpreted as long, then back: ulong 2 - long 5 = -3 →
					// (ulong)18446744073709551613.
					Int64 longRes = ((long)((ulong)objSrc) - (long)operand2);
					return (ulong)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Float precision limits apply to large ulong values.
					Single floatRes = (float)((float)((ulong)objSrc) - (float)operand2);
					return ((ulong)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					// Double precision limits apply above 2^53.
					Double doubleRes = (double)((ulong)objSrc - (double)operand2);
					return ((ulong)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=long
			else if (objSrc.GetType() == typeof(System.Int64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((long)objSrc) - (byte)operand2);
					return (long)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((long)objSrc) - (sbyte)operand2);
					return (long)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((long)objSrc) - (ushort)operand2);
					return (long)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((long)objSrc) - (short)operand2);
					return (long)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((long)objSrc) - (uint)operand2);
					return (long)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((long)objSrc) - (int)operand2);
					return (long)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// (ulong)(long)-1 - 1 = 18446744073709551614 → (long)-2.
					UInt64 ulongRes = ((ulong)((long)objSrc) - (ulong)operand2);
					return (long)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// long subtraction wraps at 2^64 in an unchecked context.
					Int64 longRes = ((long)objSrc - (long)operand2);
					return longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((long)objSrc - (float)operand2);
					// Rounding half away from zero, after float precision loss for large values.
					return ((long)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((long)objSrc - (double)operand2);
					// Double version, exact up to 2^53.
					return ((long)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			else
			{
				// The left value is not one of the eight integral types.
				throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
			}

			// The right operand is none of the ten handled types.
			throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
		}

		/// <summary>
		/// Generic Multiplication Operator.<br/>
		/// Returns the result casted to the (integer) type of the internal value of the left-side operand
		/// </summary>
		/// <param name="operand1">TypeSafeInteger</param>
		/// <param name="operand2">Integer or floating point value</param>
		/// <returns>Object with the type of the internal value of operand 1</returns>
		public static object operator *(TypeSafeInteger operand1, System.Object operand2)
		{
			// The same debug-only preconditions as the other operators.
			Debug.Assert(operand1 != null && operand1.m_Value != null && operand2!=null);

			System.Object objSrc = operand1.m_Value;

			#region casting source=byte
			// Products wrap modulo 256 after the cast: 16 * byte 16 = 256 → 0.
			if (objSrc.GetType() == typeof(System.Byte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)objSrc * (byte)operand2);
					return byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// 200 → -56, -56 * 2 = -112 → (byte)144, which is 400 mod 256.
					SByte sbyteRes = (sbyte)((sbyte)((byte)objSrc) * (sbyte)operand2);
					return (byte)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((byte)objSrc * (ushort)operand2);
					return (byte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((byte)objSrc * (short)operand2);
					return (byte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint; the low byte is the result.
					UInt32 uintRes = ((byte)objSrc * (uint)operand2);
					return (byte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((byte)objSrc * (int)operand2);
					return (byte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Computed in ulong; the low byte is the result.
					UInt64 ulongRes = ((byte)objSrc * (ulong)operand2);
					return (byte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((byte)objSrc * (long)operand2);
					return (byte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((byte)objSrc * (float)operand2);
					// 3 * 1.5f = 4.5 → 5.
					return ((byte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((byte)objSrc * (double)operand2);
					return ((byte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=sbyte
			else if (objSrc.GetType() == typeof(System.SByte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// -1 → 255, 255 * 2 = 510 → (byte)254 → (sbyte)-2. This equals -1 * 2.
					Byte byteRes = (byte)((byte)((sbyte)objSrc) * (byte)operand2);
					return (sbyte)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// -128 * -1 = 128 in int → (sbyte)-128.
					SByte sbyteRes = (sbyte)((sbyte)objSrc * (sbyte)operand2);
					return sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Computed in int and narrowed through ushort to sbyte.
					UInt16 ushortRes = (ushort)((sbyte)((sbyte)objSrc) * (ushort)operand2);
					return (sbyte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((sbyte)objSrc * (short)operand2);
					return (sbyte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// (uint)(sbyte)-2 * 3 wraps to 4294967290, whose low byte is -6.
					UInt32 uintRes = ((uint)((sbyte)objSrc) * (uint)operand2);
					return (sbyte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((sbyte)objSrc * (int)operand2);
					return (sbyte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The cast to ulong is required to mix with a ulong.
					UInt64 ulongRes = ((ulong)((sbyte)objSrc) * (ulong)operand2);
					return (sbyte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((sbyte)objSrc * (long)operand2);
					return (sbyte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((sbyte)objSrc * (float)operand2);
					// Rounding half away from zero on the float product.
					return ((sbyte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((sbyte)objSrc * (double)operand2);
					return ((sbyte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ushort
			else if (objSrc.GetType() == typeof(System.UInt16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ushort)objSrc) * (byte)operand2);
					return (ushort)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ushort)objSrc) * (sbyte)operand2);
					return (ushort)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Promoted to int. 65535 * 65535 overflows int and wraps, but the low sixteen
					// bits are still 1, which is 65535² mod 65536.
					UInt16 ushortRes = (ushort)((ushort)objSrc * (ushort)operand2);
					return ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ushort)objSrc) * (short)operand2);
					return (ushort)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint; the low sixteen bits are the result.
					UInt32 uintRes = ((ushort)objSrc * (uint)operand2);
					return (ushort)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int; the low sixteen bits are the result.
					Int32 intRes = ((ushort)objSrc * (int)operand2);
					return (ushort)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ushort)objSrc * (ulong)operand2);
					return (ushort)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((ushort)objSrc * (long)operand2);
					return (ushort)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((ushort)objSrc * (float)operand2);
					// Rounding on the float product, as elsewhere.
					return ((ushort)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((ushort)objSrc * (double)operand2);
					return ((ushort)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=short
			else if (objSrc.GetType() == typeof(System.Int16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((short)objSrc) * (byte)operand2);
					return (short)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((short)objSrc) * (sbyte)operand2);
					return (short)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// -1 → 65535, 65535 * 2 = 131070 → (ushort)65534 → (short)-2.
					UInt16 ushortRes = (ushort)((ushort)((short)objSrc) * (ushort)operand2);
					return (short)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// 256 * 128 = 32768 → (short)-32768.
					Int16 shortRes = (short)((short)objSrc * (short)operand2);
					return shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The uint product's low sixteen bits give the short.
					UInt32 uintRes = ((uint)((short)objSrc) * (uint)operand2);
					return (short)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((short)objSrc * (int)operand2);
					return (short)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The ulong cast is needed for mixing with ulong.
					UInt64 ulongRes = ((ulong)((short)objSrc) * (ulong)operand2);
					return (short)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((short)objSrc * (long)operand2);
					return (short)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((short)objSrc * (float)operand2);
					// The cast covers the rounded expression.
					return (short)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5);
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((short)objSrc * (double)operand2);
					return (short)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5);
				}
			}
			#endregion

			#region casting source=uint
			else if (objSrc.GetType() == typeof(System.UInt32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((uint)objSrc) * (byte)operand2);
					return (uint)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((uint)objSrc) * (sbyte)operand2);
					return (uint)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((uint)objSrc) * (ushort)operand2);
					return (uint)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((uint)objSrc) * (short)operand2);
					return (uint)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// 65536 * 65536 wraps to 0 at 2^32.
					UInt32 uintRes = ((uint)objSrc * (uint)operand2);
					return uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// 4294967295 → -1, -1 * 3 = -3 → (uint)4294967293.
					Int32 intRes = ((int)((uint)objSrc) * (int)operand2);
					return (uint)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The uint widens to ulong; the low 32 bits are kept.
					UInt64 ulongRes = ((uint)objSrc * (ulong)operand2);
					return (uint)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// The uint widens to long; the low 32 bits are kept.
					Int64 longRes = ((uint)objSrc * (long)operand2);
					return (uint)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Float precision limits apply to large uint values.
					Single floatRes = (float)((float)((uint)objSrc) * (float)operand2);
					return ((uint)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((uint)objSrc * (double)operand2);
					return ((uint)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=int
			else if (objSrc.GetType() == typeof(System.Int32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// As with addition, the full int is used: -1000 * byte 3 = -3000.
					Int32 intRes = ((int)objSrc * (byte)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((int)objSrc) * (sbyte)operand2);
					return (int)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((int)objSrc) * (ushort)operand2);
					return (int)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((int)objSrc) * (short)operand2);
					return (int)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// The uint product's low 32 bits are reinterpreted as int.
					UInt32 uintRes = ((uint)((int)objSrc) * (uint)operand2);
					return (int)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// 65536 * 65536 wraps to 0 in an unchecked context.
					Int32 intRes = ((int)objSrc * (int)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The ulong cast is needed to mix with ulong.
					UInt64 ulongRes = ((ulong)((int)objSrc) * (ulong)operand2);
					return (int)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, then narrowed to int.
					Int64 longRes = ((int)objSrc * (long)operand2);
					return (int)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((int)objSrc * (float)operand2);
					// -3 * 0.5f = -1.5 → -2.
					return ((int)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((int)objSrc * (double)operand2);
					return ((int)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ulong
			else if (objSrc.GetType() == typeof(System.UInt64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ulong)objSrc) * (byte)operand2);
					return (ulong)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ulong)objSrc) * (sbyte)operand2);
					return (ulong)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((ulong)objSrc) * (ushort)operand2);
					return (ulong)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ulong)objSrc) * (short)operand2);
					return (ulong)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((ulong)objSrc) * (uint)operand2);
					return (ulong)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((ulong)objSrc) * (int)operand2);
					return (ulong)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// ulong multiplication wraps at 2^64.
					UInt64 ulongRes = ((ulong)objSrc * (ulong)operand2);
					return ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Reinterpreted as long for the product, then back to ulong.
					Int64 longRes = ((long)((ulong)objSrc) * (long)operand2);
					return (ulong)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Float precision limits apply to large ulong values.
					Single floatRes = (float)((float)((ulong)objSrc) * (float)operand2);
					return ((ulong)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					// Double precision limits apply above 2^53.
					Double doubleRes = (double)((ulong)objSrc * (double)operand2);
					return ((ulong)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=long
			else if (objSrc.GetType() == typeof(System.Int64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((long)objSrc) * (byte)operand2);
					return (long)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((long)objSrc) * (sbyte)operand2);
					return (long)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((long)objSrc) * (ushort)operand2);
					return (long)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((long)objSrc) * (short)operand2);
					return (long)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((long)objSrc) * (uint)operand2);
					return (long)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((long)objSrc) * (int)operand2);
					return (long)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Reinterpreted as ulong for the product, then back to long.
					UInt64 ulongRes = ((ulong)((long)objSrc) * (ulong)operand2);
					return (long)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// long multiplication wraps at 2^64.
					Int64 longRes = ((long)objSrc * (long)operand2);
					return longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((long)objSrc * (float)operand2);
					// Rounding after float precision loss.
					return ((long)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((long)objSrc * (double)operand2);
					// Rounding after double precision loss above 2^53.
					return ((long)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			else
			{
				// The left value is not one of the eight integral types.
				throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
			}

			// The right operand is none of the ten handled types.
			throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
		}

		/// <summary>
		/// Generic Division Operator.<br/>
		/// Returns the result casted to the (integer) type of the internal value of the left-side operand
		/// </summary>
		/// <param name="operand1">TypeSafeInteger</param>
		/// <param name="operand2">Integer or floating point value</param>
		/// <returns>Object with the type of the internal value of operand 1</returns>
		public static object operator /(TypeSafeInteger operand1, System.Object operand2)
		{
			// The same debug-only preconditions as the other operators. Any zero integral divisor
			// throws DivideByZeroException. A zero float or double divisor gives infinity or NaN
			// instead, and casting that to an integer gives an unspecified value.
			Debug.Assert(operand1 != null && operand1.m_Value != null && operand2!=null);

			System.Object objSrc = operand1.m_Value;

			#region casting source=byte
			// Integral cases truncate toward zero; the floating cases round.
			if (objSrc.GetType() == typeof(System.Byte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// 7 / byte 2 = 3.
					Byte byteRes = (byte)((byte)objSrc / (byte)operand2);
					return byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((byte)objSrc) / (sbyte)operand2);
					return (byte)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Computed in int: 200 / ushort 3 = 66.
					UInt16 ushortRes = (ushort)((byte)objSrc / (ushort)operand2);
					return (byte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// A negative quotient wraps: 100 / short -3 = -33 → (byte)223.
					Int16 shortRes = (short)((byte)objSrc / (short)operand2);
					return (byte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint.
					UInt32 uintRes = ((byte)objSrc / (uint)operand2);
					return (byte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// 7 / int -2 = -3 → (byte)253.
					Int32 intRes = ((byte)objSrc / (int)operand2);
					return (byte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Computed in ulong.
					UInt64 ulongRes = ((byte)objSrc / (ulong)operand2);
					return (byte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, so a negative divisor yields a negative quotient before
					// the cast.
					Int64 longRes = ((long)((byte)objSrc) / (long)operand2);
					return (byte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((byte)objSrc / (float)operand2);
					// Floating division rounds instead of truncating: 7 / 2f = 3.5 → 4, while 7 /
					// byte 2 gives 3.
					return ((byte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((byte)objSrc / (double)operand2);
					// Double version of the same rounding.
					return ((byte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=sbyte
			else if (objSrc.GetType() == typeof(System.SByte))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((sbyte)objSrc) / (byte)operand2);
					return (sbyte)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					// Promoted to int, so -128 / -1 = 128 does not trap; the cast gives
					// (sbyte)-128.
					SByte sbyteRes = (sbyte)((sbyte)objSrc / (sbyte)operand2);
					return sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((sbyte)objSrc) / (ushort)operand2);
					return (sbyte)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// Computed in int, truncating toward zero: -7 / short 2 = -3.
					Int16 shortRes = (short)((sbyte)objSrc / (short)operand2);
					return (sbyte)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((sbyte)objSrc) / (uint)operand2);
					return (sbyte)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int: -7 / int 2 = -3.
					Int32 intRes = ((sbyte)objSrc / (int)operand2);
					return (sbyte)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ulong)((long)((sbyte)objSrc)) / (ulong)operand2);
					return (sbyte)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, keeping the sign.
					Int64 longRes = ((sbyte)objSrc / (long)operand2);
					return (sbyte)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((sbyte)objSrc / (float)operand2);
					// -7 / 2f = -3.5 → -4.
					return ((sbyte)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((sbyte)objSrc / (double)operand2);
					// Double version of the same rounding.
					return ((sbyte)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ushort
			else if (objSrc.GetType() == typeof(System.UInt16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ushort)objSrc) / (byte)operand2);
					return (ushort)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ushort)objSrc) / (sbyte)operand2);
					return (ushort)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					// Promoted to int and narrowed back.
					UInt16 ushortRes = (ushort)((ushort)objSrc / (ushort)operand2);
					return ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ushort)objSrc) / (short)operand2);
					return (ushort)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Computed in uint.
					UInt32 uintRes = ((ushort)objSrc / (uint)operand2);
					return (ushort)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int, so a negative int divisor gives a wrapped result: 10 / int
					// -3 = -3 → 65533.
					Int32 intRes = ((ushort)objSrc / (int)operand2);
					return (ushort)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Computed in ulong.
					UInt64 ulongRes = ((ushort)objSrc / (ulong)operand2);
					return (ushort)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long.
					Int64 longRes = ((long)((ushort)objSrc) / (long)operand2);
					return (ushort)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((ushort)objSrc / (float)operand2);
					// Rounding of the float quotient.
					return ((ushort)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((ushort)objSrc / (double)operand2);
					// Rounding of the double quotient.
					return ((ushort)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=short
			else if (objSrc.GetType() == typeof(System.Int16))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((short)objSrc) / (byte)operand2);
					return (short)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((short)objSrc) / (sbyte)operand2);
					return (short)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((short)objSrc) / (ushort)operand2);
					return (short)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					// Promoted to int, so -32768 / -1 = 32768 does not trap; the cast gives
					// -32768.
					Int16 shortRes = (short)((short)objSrc / (short)operand2);
					return shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((short)objSrc) / (uint)operand2);
					return (short)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Computed in int with truncation toward zero.
					Int32 intRes = ((short)objSrc / (int)operand2);
					return (short)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ulong)((long)((short)objSrc)) / (ulong)operand2);
					return (short)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long.
					Int64 longRes = ((short)objSrc / (long)operand2);
					return (short)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((short)objSrc / (float)operand2);
					// The cast covers the rounded quotient.
					return (short)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5);
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((short)objSrc / (double)operand2);
					// Double version of the same rounding.
					return (short)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5);
				}
			}
			#endregion

			#region casting source=uint
			else if (objSrc.GetType() == typeof(System.UInt32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((uint)objSrc) / (byte)operand2);
					return (uint)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((uint)objSrc) / (sbyte)operand2);
					return (uint)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((uint)objSrc) / (ushort)operand2);
					return (uint)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((uint)objSrc) / (short)operand2);
					return (uint)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					// Unsigned division; a zero divisor throws.
					UInt32 uintRes = ((uint)objSrc / (uint)operand2);
					return uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((uint)objSrc) / (int)operand2);
					return (uint)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// The uint widens to ulong.
					UInt64 ulongRes = ((uint)objSrc / (ulong)operand2);
					return (uint)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// The uint widens to long: 10 / long -3 = -3 → (uint)4294967293.
					Int64 longRes = ((long)((uint)objSrc) / (long)operand2);
					return (uint)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Float precision limits apply to large uint values.
					Single floatRes = (float)((float)((uint)objSrc) / (float)operand2);
					return ((uint)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					// A double holds every uint exactly.
					Double doubleRes = (double)((uint)objSrc / (double)operand2);
					return ((uint)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=int
			else if (objSrc.GetType() == typeof(System.Int32))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					// As with addition, the full int is divided: -7 / byte 2 = -3.
					Int32 intRes = ((int)objSrc / (byte)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((int)objSrc) / (sbyte)operand2);
					return (int)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((int)objSrc) / (ushort)operand2);
					return (int)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((int)objSrc) / (short)operand2);
					return (int)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((int)objSrc) / (uint)operand2);
					return (int)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					// Integer division truncating toward zero: -7 / 2 = -3.
					Int32 intRes = ((int)objSrc / (int)operand2);
					return intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ulong)((int)objSrc) / (ulong)operand2);
					return (int)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Computed in long, so int.MinValue / -1 gives 2147483648, which the cast
					// wraps to -2147483648.
					Int64 longRes = ((int)objSrc / (long)operand2);
					return (int)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((int)objSrc / (float)operand2);
					// Rounding of the float quotient.
					return ((int)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((int)objSrc / (double)operand2);
					// Rounding of the double quotient.
					return ((int)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=ulong
			else if (objSrc.GetType() == typeof(System.UInt64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((ulong)objSrc) / (byte)operand2);
					return (ulong)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((ulong)objSrc) / (sbyte)operand2);
					return (ulong)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((ulong)objSrc) / (ushort)operand2);
					return (ulong)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((ulong)objSrc) / (short)operand2);
					return (ulong)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((ulong)objSrc) / (uint)operand2);
					return (ulong)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((ulong)objSrc) / (int)operand2);
					return (ulong)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					// Unsigned division in ulong.
					UInt64 ulongRes = ((ulong)objSrc / (ulong)operand2);
					return ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					Int64 longRes = ((long)((ulong)objSrc) / (long)operand2);
					return (ulong)longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					// Float precision limits apply to large ulong values.
					Single floatRes = (float)((float)((ulong)objSrc) / (float)operand2);
					return ((ulong)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					// Double precision limits apply above 2^53.
					Double doubleRes = (double)((ulong)objSrc / (double)operand2);
					return ((ulong)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			#region casting source=long
			else if (objSrc.GetType() == typeof(System.Int64))
			{
				if (operand2.GetType() == typeof(System.Byte))
				{
					Byte byteRes = (byte)((byte)((long)objSrc) / (byte)operand2);
					return (long)byteRes;
				}
				if (operand2.GetType() == typeof(System.SByte))
				{
					SByte sbyteRes = (sbyte)((sbyte)((long)objSrc) / (sbyte)operand2);
					return (long)sbyteRes;
				}
				if (operand2.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortRes = (ushort)((ushort)((long)objSrc) / (ushort)operand2);
					return (long)ushortRes;
				}
				if (operand2.GetType() == typeof(System.Int16))
				{
					Int16 shortRes = (short)((short)((long)objSrc) / (short)operand2);
					return (long)shortRes;
				}
				if (operand2.GetType() == typeof(System.UInt32))
				{
					UInt32 uintRes = ((uint)((long)objSrc) / (uint)operand2);
					return (long)uintRes;
				}
				if (operand2.GetType() == typeof(System.Int32))
				{
					Int32 intRes = ((int)((long)objSrc) / (int)operand2);
					return (long)intRes;
				}
				if (operand2.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongRes = ((ulong)((long)objSrc) / (ulong)operand2);
					return (long)ulongRes;
				}
				if (operand2.GetType() == typeof(System.Int64))
				{
					// Signed long division truncating toward zero.
					Int64 longRes = ((long)objSrc / (long)operand2);
					return longRes;
				}
				if (operand2.GetType() == typeof(System.Single))
				{
					Single floatRes = (float)((long)objSrc / (float)operand2);
					// Rounding of the float quotient.
					return ((long)(floatRes > 0 ? floatRes + 0.5 : floatRes - 0.5));
				}
				if (operand2.GetType() == typeof(System.Double))
				{
					Double doubleRes = (double)((long)objSrc / (double)operand2);
					// Rounding of the double quotient.
					return ((long)(doubleRes > 0 ? doubleRes + 0.5 : doubleRes - 0.5));
				}
			}
			#endregion

			else
			{
				// The left value is not one of the eight integral types.
				throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
			}

			// The right operand is none of the ten handled types.
			throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
		}

		/// <summary>
		/// Assigns an object to the memberstorage
		/// </summary>
		public void Assign(object value)
		{
			// Throws only when there is no node or member and a cached value exists, which is the
			// case for instances from the raw-value constructor. Those instances have nowhere to
			// write to.
			if ((m_Node == null) && (m_Member == null)  && (m_Value !=null))
				throw new System.InvalidOperationException("TypeSafeInteger.Assign Assignments are only allowed if we have a valid IBasicTypeNode or IVisualElemMember");

			// Checked only in debug builds. In release a null value throws NullReferenceException
			// at its GetType call in the matching destination branch.
			Debug.Assert(value != null);

			// The destination value's runtime type, not the type of the incoming value, decides
			// what the value is converted to.
			object objDest = null;

			// Node case: if the node has no value yet, CreateValueContent is called before the
			// type is read; the code below relies on m_Node.Value being non-null afterwards.
			if (m_Node != null)
			{
				if (m_Node.Value == null)
					m_Node.CreateValueContent();

				objDest = m_Node.Value;
			}
			// Member case: the member must already hold a value. This is checked only in debug
			// builds; in release a null reaches objDest.GetType and throws NullReferenceException.
			if (m_Member != null)
			{
				Debug.Assert(m_Member.Value != null);
				objDest = m_Member.Value;
			}

			// Stays null when no branch below matches, which triggers the InvalidCastException at
			// the end.
			object objTemp = null;
			#region casting destination=byte to source
			// Converts to byte with unchecked narrowing: int 300 → 44, sbyte -1 → 255. Float and
			// double inputs are rounded half away from zero first: 2.5 → 3.
			if (objDest.GetType() == typeof(System.Byte))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (byte)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (byte)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (byte)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value;		//-V202
					objTemp = (byte)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (byte)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (byte)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (byte)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding as in the operators; the ±0.5 step runs in double.
					objTemp = (byte)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					// Double input is rounded the same way.
					objTemp = (byte)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=sbyte to source
			// Converts to sbyte: byte 200 → -56, int 130 → -126.
			if (objDest.GetType() == typeof(System.SByte))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (sbyte)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (sbyte)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (sbyte)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value;		//-V202
					objTemp = (sbyte)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (sbyte)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (sbyte)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (sbyte)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding: -2.5f → -3.0 → -3.
					objTemp = (sbyte)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (sbyte)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=ushort to source
			// Converts to ushort: sbyte -1 → 65535, int 70000 → 4464.
			if (objDest.GetType() == typeof(System.UInt16))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (ushort)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (ushort)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (ushort)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value;		//-V202
					objTemp = (ushort)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (ushort)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (ushort)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (ushort)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding of the float input.
					objTemp = (ushort)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (ushort)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=short to source
			// Converts to short: ushort 40000 → -25536.
			if (objDest.GetType() == typeof(System.Int16))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (short)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (short)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (short)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value;		//-V202
					objTemp = (short)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (short)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (short)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (short)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding of the float input.
					objTemp = (short)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (short)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=uint to source
			// Converts to uint: int -1 → 4294967295, long 4294967296 → 0.
			if (objDest.GetType() == typeof(System.UInt32))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (uint)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (uint)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (uint)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (uint)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value; //-V202
					objTemp = uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (uint)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (uint)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (uint)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding of the float input, done in double.
					objTemp = (uint)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (uint)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=int to source
			// Converts to int: uint 4294967295 → -1, long 2147483648 → -2147483648.
			if (objDest.GetType() == typeof(System.Int32))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (int)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (int)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (int)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (int)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value; //-V202
					objTemp = (int)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (int)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (int)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// 2.5f → 3 and -2.5f → -3.
					objTemp = (int)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (int)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=ulong to source
			// Converts to ulong with sign extension: sbyte -1 → 18446744073709551615.
			if (objDest.GetType() == typeof(System.UInt64))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (ulong)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (ulong)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (ulong)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (ulong)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value; //-V202
					objTemp = (ulong)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (ulong)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = (ulong)longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding of the float input.
					objTemp = (ulong)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					objTemp = (ulong)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			#region casting destination=long to source
			// Converts to long: ulong 18446744073709551615 → -1.
			if (objDest.GetType() == typeof(System.Int64))
			{
				if (value.GetType() == typeof(System.Byte))
				{
					Byte byteTemp = (byte)value;
					objTemp = (long)byteTemp;
				}
				else if (value.GetType() == typeof(System.SByte))
				{
					SByte sbyteTemp = (sbyte)value;
					objTemp = (long)sbyteTemp;
				}
				else if (value.GetType() == typeof(System.UInt16))
				{
					UInt16 ushortTemp = (ushort)value;
					objTemp = (long)ushortTemp;
				}
				else if (value.GetType() == typeof(System.Int16))
				{
					Int16 shortTemp = (short)value;
					objTemp = (long)shortTemp;
				}
				else if (value.GetType() == typeof(System.UInt32))
				{
					UInt32 uintTemp = (uint)value; //-V202
					objTemp = (long)uintTemp;
				}
				else if (value.GetType() == typeof(System.Int32))
				{
					Int32 intTemp = (int)value;
					objTemp = (long)intTemp;
				}
				else if (value.GetType() == typeof(System.UInt64))
				{
					UInt64 ulongTemp = (ulong)value;
					objTemp = (long)ulongTemp;
				}
				else if (value.GetType() == typeof(System.Int64))
				{
					Int64 longTemp = (long)value;
					objTemp = longTemp;
				}
				else if (value.GetType() == typeof(System.Single))
				{
					Single floatTemp = (float)value;
					// Rounding of the float input.
					objTemp = (long)(floatTemp > 0 ? floatTemp + 0.5 : floatTemp - 0.5);
				}
				else if (value.GetType() == typeof(System.Double))
				{
					Double doubleTemp = (double)value;
					// Rounding of the double input.
					objTemp = (long)(doubleTemp > 0 ? doubleTemp + 0.5 : doubleTemp - 0.5);
				}
			}
			#endregion

			// Null here means the destination type is not one of the eight integral types, or the
			// incoming value is none of the ten handled types.
			if (objTemp == null)
				throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some valid source type");


			// The converted value is written to the node, and the same boxed object is cached. The
			// value of an assignment expression is its right operand, so the cache matches what
			// was passed to the setter.
			if (m_Node != null)
				m_Value = m_Node.Value = objTemp;

			// Same write-back and cache update for the member.
			if (m_Member != null)
				m_Value = m_Member.Value = objTemp;
		}

		/// <summary>
		/// casts an internally held TypeSafeInteger to an int
		/// </summary>
		public int AsInt
		{
			// Narrows with unchecked casts: uint 4294967295 → -1, long 4294967296 → 0. Float and
			// double values are truncated toward zero, not rounded as in the operators: 2.7 → 2,
			// -2.7 → -2.
			get
			{
				// Checked only in debug builds; a null cache throws NullReferenceException at
				// GetType in release.
				Debug.Assert(m_Value != null);
				System.Object objSrc = m_Value;

				if (objSrc.GetType() == typeof(System.Byte))
					return (int)(byte)objSrc;
				else if (objSrc.GetType() == typeof(System.SByte))
					return (int)(sbyte)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt16))
					return (int)(ushort)objSrc;
				else if (objSrc.GetType() == typeof(System.Int16))
					return (int)(short)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt32))
					return (int)(uint)objSrc;
				else if (objSrc.GetType() == typeof(System.Int32))
					return (int)(int)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt64))
					return (int)(ulong)objSrc;
				else if (objSrc.GetType() == typeof(System.Int64))
					return (int)(long)objSrc;
				else if (objSrc.GetType() == typeof(System.Single))
					return (int)(float)objSrc;
				else if (objSrc.GetType() == typeof(System.Double))
					return (int)(double)objSrc;

				// Thrown for any cached type outside the ten handled ones.
				throw new System.InvalidCastException("TypeSafeInteger.AsInt: Invalid object type");
			}
		}

		/// <summary>
		/// casts an internally held TypeSafeInteger to an uint
		/// </summary>
		public uint AsUInt
		{
			// Sign-extends negative values: int -1 → 4294967295, short -2 → 4294967294. Floating
			// values are truncated toward zero.
			get
			{
				// Checked only in debug builds, as in AsInt.
				Debug.Assert(m_Value != null);
				System.Object objSrc = m_Value;

				if (objSrc.GetType() == typeof(System.Byte))
					return (uint)(byte)objSrc;
				else if (objSrc.GetType() == typeof(System.SByte))
					return (uint)(sbyte)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt16))
					return (uint)(ushort)objSrc;
				else if (objSrc.GetType() == typeof(System.Int16))
					return (uint)(short)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt32))
					return (uint)(uint)objSrc;
				else if (objSrc.GetType() == typeof(System.Int32))
					return (uint)(int)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt64))
					return (uint)(ulong)objSrc;
				else if (objSrc.GetType() == typeof(System.Int64))
					return (uint)(long)objSrc;
				else if (objSrc.GetType() == typeof(System.Single))
					return (uint)(float)objSrc;
				else if (objSrc.GetType() == typeof(System.Double))
					return (uint)(double)objSrc;

				// Thrown for any cached type outside the ten handled ones.
				throw new System.InvalidCastException("TypeSafeInteger.AsInt: Invalid object type");
			}
		}

		/// <summary>
		/// casts an internally held TypeSafeInteger to a byte
		/// </summary>
		public byte AsByte
		{
			// Keeps only the low eight bits of integral values: int 300 → 44, sbyte -1 → 255. A
			// double 255.9 truncates to 255.
			get
			{
				// Checked only in debug builds, as in the other As properties.
				Debug.Assert(m_Value != null);
				System.Object objSrc = m_Value;

				if (objSrc.GetType() == typeof(System.Byte))
					return (byte)(byte)objSrc;
				else if (objSrc.GetType() == typeof(System.SByte))
					return (byte)(sbyte)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt16))
					return (byte)(ushort)objSrc;
				else if (objSrc.GetType() == typeof(System.Int16))
					return (byte)(short)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt32))
					return (byte)(uint)objSrc;
				else if (objSrc.GetType() == typeof(System.Int32))
					return (byte)(int)objSrc;
				else if (objSrc.GetType() == typeof(System.UInt64))
					return (byte)(ulong)objSrc;
				else if (objSrc.GetType() == typeof(System.Int64))
					return (byte)(long)objSrc;
				else if (objSrc.GetType() == typeof(System.Single))
					return (byte)(float)objSrc;
				else if (objSrc.GetType() == typeof(System.Double))
					return (byte)(double)objSrc;

				// Thrown for any cached type outside the ten handled ones.
				throw new System.InvalidCastException("TypeSafeInteger.AsByte: Invalid object type");
			}
		}
		#endregion

	}
	#endregion
}
