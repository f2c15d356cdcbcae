/*
 * Encodes and decodes typed values inside a record's byte buffer, which the caller passes in and
 * which is changed in place. Each ValueRef gives an offset and a type. Numbers are stored
 * big-endian, and bitfields are packed LSB-first through BitArray. Dates, times of day, durations
 * and network times go through paired private encoders and decoders that share the same byte
 * layouts. ByteWriter builds multi-field big-endian blocks for durations, and BinaryDate packs and
 * unpacks the 7-byte date form. The static GetBytes returns bytes in host order, so each caller
 * that stores its result reverses them on little-endian hosts.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	class ValueEncoder
	{
		/// <summary>
		/// The caller's array; every write below changes it in place, and every read copies out of
		/// it.
		/// </summary>
		byte[] data;
		internal ValueEncoder(byte[] data)
		{
			this.data = data;
		}

		/// <summary>
		/// Non-numeric refs are ignored, and a value that cannot be converted to the ref's type is
		/// silently skipped because TryGetBytes returns false.
		/// </summary>
		internal void WriteNumber(ValueRef dataRef, IConvertible conv)
		{
			if (dataRef.IsNumeric)
			{
				if (dataRef.IsBitfield)
				{
					//bitfield conversion: int[1...16] -> 1 - 2 Bytes
					//arrays are extended if data exceeds length of current array
					int arrayLength = (dataRef.BitOffset + dataRef.BitLength - 1) / 8 + 1; //get next greater byte-length
					// For BitOffset 3 and BitLength 6 the bits span indices 3..8, so arrayLength
					// is (3+6-1)/8+1 = 2 bytes copied from ByteOffset.
					byte[] arrayBytes = new byte[arrayLength];
					Array.Copy(data, (int)dataRef.ByteOffset, arrayBytes, 0, arrayLength);
					// BitArray numbers bits LSB-first within each byte, so index n is bit n%8 of
					// byte n/8, and BitOffset counts from the low bit of the first byte.
					BitArray arrayBits = new BitArray(arrayBytes);
					// ChangeType to UInt16 throws for values outside 0..65535; only the low
					// BitLength bits of the value are used below.
					ushort currentValue = (ushort)Convert.ChangeType(conv, TypeCode.UInt16);
					byte[] currentValueBytes = BitConverter.GetBytes(currentValue);
					Array.Reverse(currentValueBytes);
					for (int i = 0; i < dataRef.BitLength; i++)
					{
						// Example: value 45 (binary 101101) with BitOffset 3 sets bits 3, 5, 6 and
						// 8 and clears 4 and 7; bits outside 3..8 are written back unchanged.
						bool bitValue = ((currentValue >> i) & 1) == 1;
						arrayBits.Set(dataRef.BitOffset + i, bitValue);
					}
					// The whole arrayLength bytes are written back, which is why the neighbouring
					// bits were read in first.
					arrayBits.CopyTo(data, (int)dataRef.ByteOffset);
				}
				else
				{
					byte[] valueBytes = null;
					if (TryGetBytes(dataRef, conv, out valueBytes))
					{
						// Rejects a value whose bytes would run past the buffer end, e.g. a 4-byte
						// Int32 at offset 10 of a 12-byte buffer.
						if (dataRef.ByteOffset + valueBytes.Length > data.Length)
						{
							throw new ArgumentOutOfRangeException("lOffset", dataRef.ByteOffset, "Offset + size has to be smaller than size of data");
						}
						// GetBytes yields host order, so on little-endian hosts the bytes are
						// flipped to big-endian, e.g. UInt16 0x1234 is stored as 12 34.
						if (BitConverter.IsLittleEndian)
							Array.Reverse(valueBytes);
						Array.Copy(valueBytes, 0, data, (int)dataRef.ByteOffset, valueBytes.Length);
					}
				}
			}
		}

		/// <summary>
		/// Writes all of valueBytes from ByteOffset, whatever dataRef.Length says; Array.Copy
		/// throws if they would run past the buffer end.
		/// </summary>
		internal void WriteBytes(ValueRef dataRef, byte[] valueBytes)
		{
			Array.Copy(valueBytes, 0, data, (int)dataRef.ByteOffset, valueBytes.Length);
		}
		/// <summary>
		/// Returns a copy of dataRef.Length bytes, so changes to the result do not reach the
		/// buffer.
		/// </summary>
		public byte[] ReadBytes(ValueRef dataRef)
		{
			byte[] bytes = new byte[dataRef.Length];
			Array.Copy(data, (int)dataRef.ByteOffset, bytes, 0, (int)dataRef.Length);
			return bytes;
		}

		/// <summary>
		/// Any conversion exception, such as 300 for a Byte ref, is caught and reported as false
		/// with outBytes null, as are non-numeric refs.
		/// </summary>
		internal bool TryGetBytes(ValueRef dataRef, IConvertible conv, out byte[] outBytes)
		{
			if (dataRef.IsNumeric)
			{
				TypeCode typeCode = dataRef.TypeCode;
				try
				{
					object o = Convert.ChangeType(conv, typeCode);
					if (o is IConvertible)
					{
						IConvertible c = o as IConvertible;
						outBytes = GetBytes(c);
						return true;
					}
				}
				catch (Exception)
				{ }
			}
			outBytes = null;
			return false;
		}

		/// <summary>
		/// Bytes are in host order and sized by the value's own TypeCode (1, 2, 4 or 8); any other
		/// type code, such as Decimal or String, gives an empty array.
		/// </summary>
		internal static byte[] GetBytes(IConvertible conv)
		{
			TypeCode originalTypeCode = conv.GetTypeCode();
			switch (originalTypeCode)
			{
				case TypeCode.Byte:
					return new byte[] { (byte)conv };
				case TypeCode.SByte:
					// The cast keeps the two's-complement bit pattern, so -1 becomes 0xFF.
					sbyte sb = (sbyte)conv;
					byte b = (byte)sb;
					return new byte[] { b };
				case TypeCode.Int16:
					return BitConverter.GetBytes((short)conv);
				case TypeCode.UInt16:
					return BitConverter.GetBytes((ushort)conv);
				case TypeCode.Int32:
					return BitConverter.GetBytes((int)conv);
				case TypeCode.UInt32:
					return BitConverter.GetBytes((uint)conv);
				case TypeCode.Int64:
					return BitConverter.GetBytes((long)conv);
				case TypeCode.UInt64:
					return BitConverter.GetBytes((ulong)conv);
				case TypeCode.Single:
					return BitConverter.GetBytes((float)conv);
				case TypeCode.Double:
					return BitConverter.GetBytes((double)conv);
				default:
					return new byte[0];
			}
		}
		/// <summary>
		/// Bitfields use the same LSB-first BitArray layout as WriteNumber; other refs go to the
		/// typed reader at ByteOffset.
		/// </summary>
		public IConvertible ReadNumber(ValueRef dataRef)
		{
			if (dataRef.IsBitfield)
			{
				int arrayLength = (dataRef.BitOffset + dataRef.BitLength - 1) / 8 + 1; //get next greater byte-length
				byte[] arrayBytes = new byte[arrayLength];
				Array.Copy(data, (int)dataRef.ByteOffset, arrayBytes, 0, arrayLength);
				BitArray arrayBits = new BitArray(arrayBytes);
				ushort result = 0;
				for (int i = dataRef.BitOffset; i < dataRef.BitLength + dataRef.BitOffset; i++)
				{
					if (arrayBits.Get(i))
					{
						result += (ushort)(1 << (i - dataRef.BitOffset));
					}
				}
				// The width decides the result type, e.g. BitLength 3 returns a byte and BitLength
				// 12 a ushort.
				if (dataRef.BitLength <= 8)
				{
					return (byte)result;
				}
				return result;
			}
			return ReadNumber(dataRef.TypeCode, (int)dataRef.ByteOffset);

		}
		/// <summary>
		/// The byte count comes from ValueRef.GetByteLength; the big-endian copy is reversed so
		/// BitConverter on a little-endian host reads it in its own order, and startIndex is reset
		/// because the copy starts at zero. Type codes outside the switch throw.
		/// </summary>
		internal IConvertible ReadNumber(TypeCode typeCode, int startIndex)
		{
			int length = ValueRef.GetByteLength(typeCode);
			byte[] copy = new byte[length];
			Array.Copy(data, startIndex, copy, 0, length);
			//reverse it
			Array.Reverse(copy, 0, length);
			startIndex = 0;
			switch (typeCode)
			{
				case TypeCode.Byte:
					return copy[startIndex];
				case TypeCode.SByte:
					return (SByte)copy[startIndex];
				case TypeCode.Int16:
					return BitConverter.ToInt16(copy, startIndex);
				case TypeCode.UInt16:
					return BitConverter.ToUInt16(copy, startIndex);
				case TypeCode.Int32:
					return BitConverter.ToInt32(copy, startIndex);
				case TypeCode.UInt32:
					return BitConverter.ToUInt32(copy, startIndex);
				case TypeCode.Int64:
					return BitConverter.ToInt64(copy, startIndex);
				case TypeCode.UInt64:
					return BitConverter.ToUInt64(copy, startIndex);
				case TypeCode.Single:
					return BitConverter.ToSingle(copy, startIndex);
				case TypeCode.Double:
					return BitConverter.ToDouble(copy, startIndex);
				default:
					throw new Exception("fhdwsjhf");
			}
		}

		/// <summary>
		/// Each date type has a fixed width (7, 4, 6 or 8 bytes) read from ByteOffset regardless of
		/// dataRef.Length; other data types throw.
		/// </summary>
		public DateTime ReadDate(ValueRef dataRef)
		{
			byte[] bytes = null;
			switch (dataRef.DataType)
			{
				case RefTypeEnumT.Date:
					bytes = ReadBytes(dataRef.ByteOffset, 7);
					return DecodeDate(bytes);
				case RefTypeEnumT.TimeOfDaywithoutdateindication:
					bytes = ReadBytes(dataRef.ByteOffset, 4);
					return DecodeTimeOfDaywithoutdate(bytes);
				case RefTypeEnumT.TimeOfDaywithdateindication:
					bytes = ReadBytes(dataRef.ByteOffset, 6);
					return DecodeTimeOfDaywithdate(bytes);
				case RefTypeEnumT.NetworkTime:
					bytes = ReadBytes(dataRef.ByteOffset, 8);
					return DecodeNetworkTime(bytes);
				default:
					throw new Exception("no date!");
			}
		}
		/// <summary>
		/// Layout is 4-byte milliseconds then a 2-byte day count from 1984-01-01, e.g. days 1 and
		/// 3600000 ms give 1984-01-02 01:00:00.
		/// </summary>
		private DateTime DecodeTimeOfDaywithdate(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint milliseconds = byteData.ReadUInt32();
			ushort days = byteData.ReadUInt16();
			DateTime result = new DateTime(1984, 1, 1);
			result = result.AddDays(days);
			result = result.AddMilliseconds(milliseconds);
			return result;
		}

		/// <summary>
		/// Only the time of day carries meaning; it is added to a fixed 1753-01-01 base, and the
		/// formatter prints just HH:mm:ss for this type.
		/// </summary>
		private DateTime DecodeTimeOfDaywithoutdate(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint milliseconds = byteData.ReadUInt32();
			DateTime result = new DateTime(1753, 1, 1);
			result = result.AddMilliseconds(milliseconds);
			return result;
		}

		private DateTime DecodeDate(byte[] bytes)
		{
			BinaryDate sd = BinaryDate.Decode(bytes);
			return sd.ToDateTime();
		}

		/// <summary>
		/// Seconds below the threshold count from the 2036-02-07 06:28:16 epoch and all others from
		/// 1900-01-01, the same split EncodeNetworkTime makes.
		/// </summary>
		private DateTime DecodeNetworkTime(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint seconds = byteData.ReadUInt32();
			uint fraction = byteData.ReadUInt32();
			DateTime firstEpoche = new DateTime(1900, 1, 1);
			if (seconds < 2650752000)
			{ 
				firstEpoche = new DateTime(2036, 2, 7, 6, 28, 16);
			}
			
			firstEpoche = firstEpoche.AddSeconds(Convert.ToDouble(seconds));
			uint oneSecond = 10000000;
			// The fraction is scaled to 100 ns ticks in ulong arithmetic, e.g. fraction 2147483648
			// gives 5000000 ticks, half a second.
			long ticks = (long)((ulong)(fraction) * oneSecond) / 4294967295;
			firstEpoche = firstEpoche.AddTicks(ticks);
			return firstEpoche;
		}

		private byte[] ReadBytes(uint offset, uint length)
		{
			byte[] bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			return bytes;
		}
		internal void WriteDate(ValueRef dataRef, DateTime date)
		{
			byte[] encodedDate = GetDateBytes(dataRef, date);
			WriteBytes(dataRef, encodedDate);
		}


		/// <summary>
		/// Picks the encoder by data type; types that are not dates yield null.
		/// </summary>
		internal static byte[] GetDateBytes(ValueRef dataRef, DateTime date)
		{
			switch (dataRef.DataType)
			{
				case RefTypeEnumT.Date:
					return EncodeDate(date);
				case RefTypeEnumT.TimeOfDaywithoutdateindication:
					return EncodeTimeOfDaywithoutdate(date);
				case RefTypeEnumT.TimeOfDaywithdateindication:
					return EncodeTimeOfDaywithdate(date);
				case RefTypeEnumT.NetworkTime:
					return EncodeNetworkTime(date);
				default:
					return null;
			}
		}
		/// <summary>
		/// The date part is dropped, and the rounded milliseconds since midnight go out as 4
		/// big-endian bytes, e.g. 01:00:00 gives 3600000 = 00 36 EE 80.
		/// </summary>
		private static byte[] EncodeTimeOfDaywithoutdate(DateTime date)
		{
			TimeSpan timeSinceMidnight = date.TimeOfDay;
			uint milliseconds = Convert.ToUInt32(timeSinceMidnight.TotalMilliseconds);
			byte[] bytes = ValueEncoder.GetBytes(milliseconds);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}

			return bytes;
		}

		/// <summary>
		/// Gives 6 bytes: the 4 time-of-day bytes, then the floored big-endian day count from
		/// 1984-01-01. Dates before 1984 make the count negative, so Convert.ToUInt32 throws, and
		/// counts above 65535 wrap in the ushort cast.
		/// </summary>
		private static byte[] EncodeTimeOfDaywithdate(DateTime date)
		{
			byte[] millisecondBytes = EncodeTimeOfDaywithoutdate(date);

			TimeSpan timeSince1984 = date - new DateTime(1984, 1, 1, 0, 0, 0, 0);
			uint days = Convert.ToUInt32(Math.Floor(timeSince1984.TotalDays));
			byte[] dayBytes = ValueEncoder.GetBytes((ushort)days);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(dayBytes);
			}
			List<byte> bytes = new List<byte>();
			bytes.AddRange(millisecondBytes);
			bytes.AddRange(dayBytes);

			return bytes.ToArray();
		}

		/// <summary>
		/// BinaryDate throws for years outside 1951..2050.
		/// </summary>
		internal static byte[] EncodeDate(DateTime date)
		{
			BinaryDate binaryDate = new BinaryDate(date);
			return binaryDate.Encode();
		}
		/// <summary>
		/// The newer epoch is tested first, so dates from 2036-02-07 06:28:16 on are offsets from
		/// it, earlier dates are offsets from 1900-01-01, and anything before 1900 throws.
		/// </summary>
		internal static byte[] EncodeNetworkTime(DateTime date)
		{
			DateTime firstEpoche = new DateTime(1900, 1, 1);
			DateTime secondEpoche = new DateTime(2036, 2, 7, 6, 28, 16);

			//Result: < 0... D1 occurs before D2
			//= 0 ... D1 and D2 are equal
			//> 0 ...D1 occurs after D2
			if (date.CompareTo(secondEpoche) >= 0)
			{
				TimeSpan timeSince2036 = date - secondEpoche;
				return EncodeNetworkTimeDifference(timeSince2036);
			}
			if (date.CompareTo(firstEpoche) >= 0)
			{
				TimeSpan timeSince1900 = date - firstEpoche;
				return EncodeNetworkTimeDifference(timeSince1900);
			}
			throw new Exception("Invalid NetworkTime: " + date.ToString());
		}

		internal void WriteTimeSpan(ValueRef dataRef, TimeSpan timeSpan)
		{
			byte[] timeBytes = GetTimeSpanBytes(dataRef, timeSpan);
			WriteBytes(dataRef, timeBytes);
		}

		private byte[] GetTimeSpanBytes(ValueRef dataRef, TimeSpan timeSpan)
		{
			switch (dataRef.DataType)
			{
				case RefTypeEnumT.TimeDifferencewithdateindication:
					return EncodeTimeDifferencewithdateindication(timeSpan);
				case RefTypeEnumT.TimeDifferencewithoutdateindication:
					return EncodeTimeDifferencewithoutdateindication(timeSpan);
				case RefTypeEnumT.NetworkTimeDifference:
					return EncodeNetworkTimeDifference(timeSpan);
				default:
					return null;
			}
		}

		/// <summary>
		/// Whole days are subtracted, and only the remainder goes out as 4-byte big-endian
		/// milliseconds, e.g. 1 day 02:00 gives 7200000.
		/// </summary>
		private byte[] EncodeTimeDifferencewithoutdateindication(TimeSpan timeSpan)
		{
			TimeSpan rest = timeSpan - new TimeSpan(timeSpan.Days, 0, 0, 0);
			uint milliseconds = Convert.ToUInt32(rest.TotalMilliseconds);
			ByteWriter writer = new ByteWriter();
			writer.WriteNumber(milliseconds);
			return writer.ToArray();
		}

		/// <summary>
		/// The same milliseconds are followed by the day count as 2 big-endian bytes, so 1 day
		/// 02:00 gives 7200000 then 1, 6 bytes in all.
		/// </summary>
		private byte[] EncodeTimeDifferencewithdateindication(TimeSpan timeSpan)
		{
			TimeSpan rest = timeSpan - new TimeSpan(timeSpan.Days, 0, 0, 0);
			uint milliseconds = Convert.ToUInt32(rest.TotalMilliseconds);
			
			ByteWriter writer = new ByteWriter();
			writer.WriteNumber(milliseconds);
			writer.WriteNumber((ushort)timeSpan.Days);
			return writer.ToArray();
		}

		/// <summary>
		/// Whole seconds keep only their low 32 bits, and the leftover ticks become a rounded
		/// 32-bit fraction. Example: 0.5 s is 5000000 ticks, 4294967295 × 0.5 = 2147483647.5 rounds
		/// to 2147483648, and DecodeNetworkTimeDifference turns that back into 5000000 ticks.
		/// </summary>
		internal static byte[] EncodeNetworkTimeDifference(TimeSpan timeSpan)
		{
			uint oneSecond = 10000000; //ticks
			ulong seconds = (ulong)(timeSpan.Ticks / oneSecond);

			uint fraction = (uint)(timeSpan.Ticks % oneSecond);
			double dfraction = (4294967295.0 * fraction) / oneSecond;
			uint fractionTruncated = Convert.ToUInt32(dfraction);

			ByteWriter writer = new ByteWriter();
			writer.WriteNumber((uint)(seconds & 0xFFFFFFFF));
			writer.WriteNumber(fractionTruncated & 0xFFFFFFFF);
			return writer.ToArray();
		}

		/// <summary>
		/// Fixed widths per duration type (6, 4 or 8 bytes) are read from ByteOffset; other types
		/// throw.
		/// </summary>
		public TimeSpan ReadTimeSpan(ValueRef dataRef)
		{
			byte[] bytes = null;
			switch (dataRef.DataType)
			{
				case RefTypeEnumT.TimeDifferencewithdateindication:
					bytes = ReadBytes(dataRef.ByteOffset, 6);
					return DecodeTimeDifferencewithdateindication(bytes);
				case RefTypeEnumT.TimeDifferencewithoutdateindication:
					bytes = ReadBytes(dataRef.ByteOffset, 4);
					return DecodeTimeDifferencewithoutdateindication(bytes);
				case RefTypeEnumT.NetworkTimeDifference:
					bytes = ReadBytes(dataRef.ByteOffset, 8);
					return DecodeNetworkTimeDifference(bytes);
				default:
					throw new Exception("no timespan!");
			}
		}

		private TimeSpan DecodeTimeDifferencewithdateindication(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint milliseconds = byteData.ReadUInt32();
			ushort days = byteData.ReadUInt16();
			// The TimeSpan constructor accepts milliseconds above 999 and adds them to the days,
			// e.g. days 1 and 7200000 ms give 1.02:00:00.
			TimeSpan span = new TimeSpan(days, 0, 0, 0, (int)milliseconds);
			return span;
		}
		private TimeSpan DecodeTimeDifferencewithoutdateindication(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint milliseconds = byteData.ReadUInt32();
			TimeSpan span = new TimeSpan(0, 0, 0, 0, (int)milliseconds);
			return span;
		}

		private TimeSpan DecodeNetworkTimeDifference(byte[] bytes)
		{
			ByteData byteData = new ByteData(bytes, TargetByteOrder.NetworkByteOrder);
			uint seconds = byteData.ReadUInt32();
			uint fraction = byteData.ReadUInt32();
			uint oneSecond = 10000000; //ticks
			// Reverses EncodeNetworkTimeDifference: the fraction times ten million over 4294967295
			// is rounded to ticks and added to seconds times ten million.
			double dTicks = ((double)fraction * oneSecond) / 4294967295.0;
			ulong actualTicks = Convert.ToUInt64(dTicks);
			ulong actualSeconds = ((ulong)(seconds) * oneSecond);
			ulong totalTicks = actualSeconds + actualTicks;
			TimeSpan span = new TimeSpan((long)totalTicks);
			return span;
		}

		internal void WriteVisibleString(ValueRef dataRef, string unicodeString)
		{
			byte[] bytes = EncodeVisibleString(unicodeString, dataRef.Length);
			WriteBytes(dataRef, bytes);
		}
		/// <summary>
		/// ASCII encoding replaces characters above 127 with '?', and Array.Resize truncates or
		/// pads with zeros, e.g. AB with length 4 gives 41 42 00 00.
		/// </summary>
		private static byte[] EncodeVisibleString(string unicodeString, int length)
		{
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(unicodeString);
			Array.Resize<byte>(ref bytes, length);
			return bytes;
		}
		public string ReadVisibleString(ValueRef dataRef)
		{
			byte[] bytes = ReadBytes(dataRef);
			return DecodeVisibleString(bytes);
		}
		/// <summary>
		/// Text ends at the first zero byte, which matches the padding from EncodeVisibleString;
		/// without one the whole array is decoded.
		/// </summary>
		internal static string DecodeVisibleString(byte[] bytes)
		{
			int index = Array.IndexOf(bytes, (byte)0);
			if (index < 0) index = bytes.Length;
			var result = System.Text.Encoding.ASCII.GetString(bytes, 0, index);
			return result;
		}
	}
	/// <summary>
	/// Collects numbers as big-endian bytes in call order, used for the multi-field duration
	/// encodings.
	/// </summary>
	class ByteWriter
	{
		System.IO.MemoryStream memStream = new System.IO.MemoryStream();
		internal void WriteNumber(IConvertible numericValue)
		{
			byte[] bytes = ValueEncoder.GetBytes(numericValue);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			memStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// The stream is disposed after copying, so a ByteWriter serves one encoding and writes
		/// after ToArray fail.
		/// </summary>
		internal byte[] ToArray()
		{
			var result = memStream.ToArray();
			memStream.Dispose();
			return result;
		}
	}

	class BinaryDate
	{
		internal ushort milliseconds;
		byte minutes;
		byte hours;
		bool isDaylightSavingTime;
		byte dayOfWeek;
		byte dayOfMonth;
		byte month;
		byte year;
		internal BinaryDate()
		{ }
		/// <summary>
		/// Years 1951..1999 map to 51..99 and 2000..2050 to 0..50; anything else throws. Sunday
		/// becomes 7, so weekdays run 1..7.
		/// </summary>
		internal BinaryDate(DateTime date)
		{
			int msSinceMinute = date.Second * 1000 + date.Millisecond;
			milliseconds = (ushort)(msSinceMinute % 60000);
			minutes = (byte)(date.Minute % 60);
			hours = (byte)(date.Hour % 24);
			isDaylightSavingTime = !date.IsDaylightSavingTime();//DST is the inverted bit
			dayOfWeek = (byte)date.DayOfWeek;
			if ((byte)date.DayOfWeek == 0) //sunday -> 7
			{
				dayOfWeek = 7;
			}
			dayOfMonth = (byte)date.Day;
			month = (byte)date.Month;
			if (date.Year >= 2000 && date.Year <= 2050)
			{
				year = (byte)(date.Year - 2000);
			}
			else if (date.Year >= 1951 && date.Year <= 1999)
			{
				year = (byte)(date.Year - 1900);
			}
			else
			{
				throw new Exception("invalid date: " + date.ToString());
			}

		}
		/// <summary>
		/// Bytes 0-1 hold big-endian milliseconds within the minute, 2 minutes, 3 hours with bit 7
		/// as the DST flag, 4 weekday in bits 5-7 and day in bits 0-4, 5 month, 6 year. Example:
		/// Friday 2024-03-15 10:20:30.250 gives 76 2A 14 0A (8A with the flag) AF 03 18.
		/// </summary>
		internal byte[] Encode()
		{
			byte[] result = new byte[7];
			byte[] bytes = ValueEncoder.GetBytes(milliseconds);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			result[0] = bytes[0];
			result[1] = bytes[1];
			result[2] = minutes;
			result[3] = hours;
			if (isDaylightSavingTime)
			{
				result[3] += 128;
			}
			result[4] = (byte)((dayOfWeek << 5) + dayOfMonth);
			result[5] = month;
			result[6] = year;
			return result;
		}

		internal DateTime ToDateTime()
		{
			// Two-digit years up to 50 are read as 2000s and higher ones as 1900s, the same ranges
			// the constructor accepts; the DateTime constructor throws for fields out of range,
			// such as month 0.
			int numYear = year <= 50 ? year + 2000 : year + 1900 ;
			int numSeconds = milliseconds / 1000;
			int numMilliSeconds = milliseconds % 1000;
			DateTime date = new DateTime(numYear, month, dayOfMonth, hours, minutes, numSeconds, numMilliSeconds);
			//DST & day of week not encoded
			return date;
		}

		/// <summary>
		/// Each byte is masked to its field width, so the DST bit in byte 3 and the weekday bits in
		/// byte 4 stay out of the hours and the day of month.
		/// </summary>
		internal static BinaryDate Decode(byte[] bytes)
		{
			BinaryDate result = new BinaryDate();
			result.milliseconds = (ushort)(bytes[0] * 256 + bytes[1]);
			result.minutes = (byte)(bytes[2] & 0x3F);
			result.hours = (byte)(bytes[3] & 0x1F);
			result.isDaylightSavingTime = ((bytes[3] >> 7) & 1) == 1;
			result.dayOfMonth = (byte)(bytes[4] & 0x1F);
			result.dayOfWeek = (byte)((bytes[4] >> 5) & 0x7);
			result.month = (byte)(bytes[5] & 0x3F);
			result.year = (byte)(bytes[6] & 0x7F);
			return result;
		}
	}
}
