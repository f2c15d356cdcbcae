/*
 * Converts between byte arrays and either hex strings or bracketed IEC integer lists, and splits
 * comma-separated lines while respecting quoted fields. ToBinHexString and WriteBinHex undo
 * FromBinHexString for even-length upper-case input. The bracketed-list pair goes through the
 * environment's IEC converters.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class ConvertHelper
    {
        public static byte[] FromBinHexString(string s)
        {
            // no trimming because don't know if right or left!
            char[] chars = s.ToCharArray();
            // Rounds up so an odd final digit still gets a byte: 3 characters give 2 bytes.
            byte[] buffer = new byte[chars.Length / 2 + chars.Length % 2];
            FromBinHexString(chars, 0, chars.Length, buffer);

            return buffer;
        }

        /// <summary>
        /// Decodes pairs of digits into bytes starting at buffer[offset], while chars is always
        /// read from index 0. Characters above '9' are taken as upper-case letters. A trailing odd
        /// digit fills only the high nibble, so '1A3' gives 0x1A, 0x30. Returns the number of bytes
        /// written.
        /// </summary>
        public static int FromBinHexString(char[] chars, int offset, int charLength, byte[] buffer)
        {
            int bi = offset;
            for (int i = 0; i < charLength - 1; i += 2)
            {
                buffer[bi] = chars[i] > '9' ? (byte)((chars[i] - 'A') + 10) : (byte)(chars[i] - '0');
                buffer[bi] <<= 4;
                buffer[bi] += chars[i + 1] > '9' ? (byte)((chars[i + 1] - 'A') + 10) : (byte)(chars[i + 1] - '0');
                ++bi;
            }
            if (charLength % 2 != 0)
            {
                buffer[bi++] = (byte)(((chars[charLength - 1] > '9') ? (byte)((chars[charLength - 1] - 'A') + 10) : (byte)(chars[charLength - 1] - '0')) << 4);
            }

            return bi - offset;
        }

        public static string ToBinHexString(byte[] buffer)
        {
            StringWriter w = new StringWriter();
            WriteBinHex(buffer, 0, buffer.Length, w);
            return w.ToString();
        }

        /// <summary>
        /// Validates the range, then writes two upper-case hex digits per byte. 55 is 'A' minus 10
        /// and 48 is '0', so 0xB4 writes 'B4'.
        /// </summary>
        public static void WriteBinHex(byte[] buffer, int index, int count, TextWriter w)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "index must be non negative integer.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, "count must be non negative integer.");
            }
            if (buffer.Length < index + count)
            {
                throw new ArgumentOutOfRangeException("index and count must be smaller than the length of the buffer.");
            }

            int end = index + count;
            for (int i = index; i < end; i++)
            {
                byte b = buffer[i];
                int high = b >> 4;
                int low = b & 0xF;
                if (high > 9)
                {
                    w.Write((char)(high + 55));
                }
                else
                {
                    w.Write((char)(high + 48));
                }
                if (low > 9)
                {
                    w.Write((char)(low + 55));
                }
                else
                {
                    w.Write((char)(low + 48));
                }
            }
        }

        /// <summary>
        /// Strips the brackets, splits on commas and returns null unless exactly iNumber values are
        /// present. Each value is parsed as an IEC integer and must fit in a byte. A failure stops
        /// the loop silently and returns the array with the remaining bytes left at 0. Example:
        /// '[1,2,300]' with iNumber 3 gives 1, 2, 0.
        /// </summary>
        public static byte[] ConvertStringToArray(string stValue, int iNumber)
        {
            byte[] byConvert = null;
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            stValue = stValue.Replace("[", "");
            stValue = stValue.Replace("]", "");
            string[] astValues = stValue.Split(',');
            TypeClass valueTypeClass;
            object value;

            if (astValues.Length == iNumber)
            {
                byConvert = new byte[iNumber];
                int index = 0;
                try
                {
                    foreach (string val in astValues)
                    {
                        converterFromIEC.GetInteger(val, out value, out valueTypeClass);
                        byConvert[index] = Convert.ToByte(value);
                        index++;
                    }
                }
                catch
                {
                }
            }

            return byConvert;
        }

        /// <summary>
        /// Produces the bracketed form in hex display mode, comma-separated without spaces; an
        /// empty array gives '[]'.
        /// </summary>
        public static string ConvertArrayToString(byte[] byAddress)
        {
            string stConvert = "[";
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);

            for (int i = 0; i < byAddress.Length; i++)
            {
                stConvert += converter.GetInteger(byAddress[i], TypeClass.Unsigned);
                if (i < byAddress.Length - 1)
                {
                    stConvert += ",";
                }
            }
            stConvert += "]";
            return stConvert;
        }


        /// <summary>
        /// Splits at commas outside double-quoted fields. The quotes stay in the fields, and
        /// doubled or backslash-escaped quotes do not end a field.
        /// </summary>
        public static string[] SplitLine(string stLine)
        {
            // Regex regular expression for split quoted fields
            string pattern = @"(?<=(?>(?:^|,)""(?:[^""]|""""|\\"")*?"")),"
                    + "|"
                    + @"(?<!(?>(?:^|,)""(?:[^""]|""""|\\"")*?"")),(?!(?:[^""]|""""|\\"")*""(?:,|$))";

            RegexOptions ro = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;

            Regex r = new Regex(pattern, ro);

            return r.Split(stLine);
        }
    }
}
