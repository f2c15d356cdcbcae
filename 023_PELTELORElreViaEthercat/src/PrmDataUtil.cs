using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.Ethercat {
   /// <summary>
   /// utility routines that can be used to read and write CoE variables
   /// </summary>
   internal abstract class PrmDataUtil {
      #region Read functionality
      /// <summary>
      /// Reads the value of an array element of a CoE variable
      /// </summary>
      /// <param name="data">byte data of the whole parameter</param>
      /// <param name="lOffset">offset to the start of the array element</param>
      /// <param name="type">type of the element</param>
      /// <returns></returns>
      public static long GetValue(byte[] data, long lOffset, DataType type) {
         int nValue;
         long lValue;

         if (type.IsBitfield) {
            // there is a sub-byte value
            nValue = 0;
            int nMask = 0;
            // An offset past the buffer reads as 0 instead of throwing.
            if (lOffset >= data.Length) return 0;
            nValue = data[lOffset];
            nMask = CreateBitMask(type.FirstBit, type.LastBit);
            nValue &= nMask;
            // The byte cast limits the result to 0..255; bits must lie inside one byte.
            return (byte)(nValue >> type.FirstBit);
         } else {
            // there is an integer value
            lValue = 0;
            // Bytes are little-endian; bytes beyond the buffer are caught and read as 0.
            for (int i = 0; i < type.Size; i++) {
               long l = 0;
               try {
                  // read a couple of bytes from data at location lOffset
                  l = (long)data[lOffset + i] << (i * 8);
               } catch { }
               lValue |= l;
            }
            // pronounce this value to be negative, 
            // if this is a signed data type and the most significant bit has a value of 1.
            if (type.IsSigned && type.Size < 8 && (lValue & (1L << type.Size * 8 - 1)) != 0)
               lValue |= (-1L) << type.Size * 8;
            return lValue;
         }
      }

      #endregion

      #region Write functionality
      /// <summary>
      /// Sets the value of an array element of a CoE variable
      /// </summary>
      /// <param name="data">byte data of the whole parameter</param>
      /// <param name="lOffset">offset to the start of the array element</param>
      /// <param name="type">data type to write</param>
      /// <param name="nValue">value to write</param>
      /// <returns></returns>
      public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue) {
         if (type.IsBitfield) {
            //there is a sub-byte bit field
            int _nValue = 0;
            int nMask = 0;

            // read first the byte field, to preserve other bits
            int value = (byte)nValue;
            if (lOffset >= data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
            _nValue = data[lOffset];
            nMask = CreateBitMask(type.FirstBit, type.LastBit);
            // set all bits in the byte field to 0
            _nValue &= ~nMask;
            // set the new bits from <value> that correspond to that bitmask
            _nValue |= (value << type.FirstBit) & nMask;
            data[lOffset] = (byte)_nValue;
         } else {
            //trying to write an integer value
            if (lOffset + type.Size > data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");

            long lValue = nValue;
            for (int i = 0; i < type.Size; i++) {
               // Little-endian order, mirroring GetValue; the arithmetic shift keeps negative
               // values correct.
               data[lOffset + i] = (byte)(lValue & 0x000000FF);
               // shift lValue 8 bits to the right
               lValue >>= 8;
            }
         }
         return data;
      }

      /// <summary>
      /// Sets the value of an array element of a CoE variable
      /// </summary>
      /// <param name="data">byte data of the whole parameter</param>
      /// <param name="lOffset">offset to the start of the array element</param>
      /// <param name="type">data type to write</param>
      /// <param name="abyArray">array of values to write</param>
      /// <returns></returns>
      public static byte[] SetValueAsArray(byte[] data, long lOffset, DataType type, Byte[] abyArray) {
         if (type.IsBitfield) {
            // there is a sub-byte bit field
            int _nValue = 0;
            int nMask = 0;

            if (lOffset >= data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
            // read first the byte field, to preserve other bits
            _nValue = data[lOffset];
            nMask = CreateBitMask(type.FirstBit, type.LastBit);
            // set all bits in the byte field to 0
            _nValue &= ~nMask;
            // The source byte is chosen by bit position, while the target is always the single
            // byte at lOffset.
            int nByteIndex = (type.FirstBit / 8);
            // set the new bits from <value> that correspond to that bitmask

            if (nByteIndex >= 0 && nByteIndex < abyArray.Length) {
               byte byValue = abyArray[nByteIndex];
               _nValue |= (byValue << type.FirstBit % 8) & nMask;
               // now assign the value to the byte field
               data[lOffset] = (byte)_nValue;
            }
         } else {
            // there is a complete integer byte array

            if (lOffset + type.Size > data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");

            // write every byte in the array, use only array-lengths that are supported by the datatype
            for (int i = 0; i < type.Size; i++) {
               // A shorter array leaves the remaining bytes of the field untouched; extra array
               // bytes are ignored.
               if (i < abyArray.Length)
                  data[lOffset + i] = abyArray[i];
            }
         }
         return data;
      }

      /// <summary>
      /// Creates a bitmask to determine the bits that a value shall influence
      /// </summary>
      /// <param name="nFirstBit">first Bit of the Bitfield (0..7)</param>
      /// <param name="nLastBit">last Bit of the Bitfield (0..7)</param>
      /// <returns></returns>
      public static int CreateBitMask(int nFirstBit, int nLastBit) {
         // Subtraction binds tighter than shift, so this is ((1 << width) - 1) << first; bits 2..4
         // give 0x1C.
         return (1 << (nLastBit - nFirstBit + 1)) - 1 << nFirstBit;
      }

      /// <summary>
      /// Reads the value of an array element of a CoE variable as string data-type
      /// </summary>
      /// <param name="data">byte data of the whole parameter</param>
      /// <param name="lOffset">offset to the start of the array element</param>
      /// <param name="type">type of the element</param>
      /// <returns></returns>
      public static string GetValueAsString(byte[] data, long lOffset, DataType type) {
         string stValue = String.Empty;
         if (type.IsBitfield) {
            // there is a sub-byte bitfield
            int nValue = 0;
            int nMask = 0;
            if (lOffset >= data.Length)
               return String.Empty;

            nValue = data[lOffset];
            nMask = CreateBitMask(type.FirstBit, type.LastBit);
            nValue &= nMask;
            // The bit field value becomes a single character of that code, not its decimal digits.
            stValue += ((char)(nValue >> type.FirstBit)).ToString();
            return stValue;
         }
         else {
            // Each byte becomes one character; positions past the buffer become spaces, so the
            // length always equals Size.
            for (int i = 0; i < type.Size; i++) {
               char c = ' ';
               try {
                  c = (char)data[lOffset + i];
               }
               catch { }
               stValue += c.ToString();
            }
            return stValue;
         }
      }

      /// <summary>
      /// Sets the value of a CoE variable as string data-type
      /// </summary>
      /// <param name="data">byte data of the whole parameter</param>
      /// <param name="lOffset">offset to the start of the array element</param>
      /// <param name="type">data type to write</param>
      /// <param name="stValue">value as a string to write</param>
      /// <returns></returns>
      public static byte[] SetValueAsString(byte[] data, long lOffset, DataType type, string stValue) {
         if (type.IsBitfield) {
            // there is a sub-byte field
            int _nValue = 0;
            int nMask = 0;

            // An empty string throws here; only the low byte of the first character is used.
            int value = (byte)stValue.ToCharArray()[0];
            if (lOffset >= data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
            _nValue = data[lOffset];
            nMask = CreateBitMask(type.FirstBit, type.LastBit);
            _nValue &= ~nMask;
            _nValue |= (value << type.FirstBit) & nMask;
            data[lOffset] = (byte)_nValue;
         }
         else {
            // The check covers data only; a string shorter than Size fills the remaining bytes
            // with 0.
            if (lOffset + type.Size > data.Length) throw new System.ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");

            char[] chBuffer = stValue.ToCharArray();
            for (int i = 0; i < type.Size; i++) {
               // Characters are cut to their low byte, so non-Latin-1 text is changed.
               data[lOffset + i] = i < chBuffer.Length ? (byte)chBuffer[i] : (byte)0;
            }
         }
         return data;
      }

      /// <summary>
      /// Converts a given byte address in a string format.
      /// This string is normally used in text fields in customized dialogs.
      /// </summary>
      /// <param name="stValue">given string</param>
      /// <param name="uiNumber">given number of bytes</param>
      /// <returns>converted byte[]</returns>
      internal static byte[] ConvertStringToArray(string stValue, uint uiNumber) {
         byte[] byValue = null;
         IConverterFromIEC _conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
         // Accepts the form produced by ConvertArrayToString, like "[16#0A,16#FF]".
         stValue = stValue.Replace("[", "");
         stValue = stValue.Replace("]", "");
         string[] stValues = stValue.Split(',');
         // Zero means the result length is taken from the number of items.
         if (uiNumber == 0)
            uiNumber = (uint)stValues.Length;

         TypeClass typeclass;
         object objValue;
         // More items than uiNumber gives null; fewer leaves the trailing bytes 0.
         if (stValues.Length <= uiNumber) {
            byValue = new byte[uiNumber];
            int i = 0;
            try {
               foreach (string st in stValues) {
                  _conv.GetInteger(st, out objValue, out typeclass);
                  byValue[i] = System.Convert.ToByte(objValue);
                  i++;
               }
            } catch {
               byValue = null;
            }
         }
         return byValue;
      }

      /// <summary>
      /// Converts a given byte array to a "beautiful" string format.
      /// </summary>
      /// <param name="byAddress">given address</param>
      /// <returns>converted address</returns>
      internal static string ConvertArrayToString(Byte[] byAddress) {
         return ConvertArrayToString(byAddress, DisplayMode.Hexadecimal);
      }

      /// <summary>
      /// Converts a given byte array to a "beautiful" string format.
      /// </summary>
      /// <param name="byAddress">given address</param>
      /// <param name="displaymode"></param>
      /// <returns>converted address</returns>
      internal static string ConvertArrayToString(Byte[] byAddress, DisplayMode displaymode) {
         if (byAddress != null) {
            string stValue = "[";
		      // Each byte is written in IEC notation for the display mode, comma separated inside
		      // brackets.
		      IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, displaymode);
		      for(int i = 0; i<byAddress.Length; i++) {
			      stValue += converter.GetInteger(byAddress[i], TypeClass.Byte);
			      if (i<byAddress.Length-1)
				      stValue += ",";
		      }
		      stValue +="]";
		      return stValue;
         }
         // A null array gives an empty string, not "[]".
         return String.Empty;
      }
      #endregion
   }
}
