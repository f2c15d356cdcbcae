using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    /// <summary>
    /// This class is intended to contain static utility functions to deal with properties in a generic way
    /// </summary>
    public class ParamUtil
    {
        /// <summary>
        /// Conversion of a raw string value into a generic typed array.
        /// The string format must match an IEC array (including the square brackets <c>"[1,2,...,n]"</c>). Splitting of the values
        /// is done using Regex. 
        /// </summary>
        /// <typeparam name="T">Target type of the array elements. The values are converted using <c>ConvertIEC.TryParseNumeric</c>.</typeparam>
        /// <param name="stValue">Input string containing IEC array.</param>
        /// <param name="error">Out. Always false; a value that cannot be converted raises an exception.</param>
        /// <returns>Converted generic typed array.</returns>
        public static T[] CreateNumericArray<T>(string stValue, out bool error)
            where T : IConvertible
        {
            // Whitespace runs are collapsed and then the text is split on brackets and commas;
            // "[1, 2,3]" gives "1", " 2", "3", and "[]" gives an empty array. Spaces left around
            // an element go to the IEC parser unchanged.
            string[] split = Regex.Replace(stValue, @"\s+", " ").Split(new Char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);
            T[] result = Array.ConvertAll<string, T>(split, delegate(string part)
            {
                bool overflow;
                T typedValue;
                if (ConvertIEC.TryParseNumeric<T>(part, out typedValue, out overflow))
                {
                    return typedValue;
                }
                else
                {
                    // One unparsable element aborts the whole conversion, so no partial array is
                    // returned and error is never set to true.
                    throw new Exception("Error converting array: " + stValue);
                }
            });
            error = false;
            return result;
        }

        /// <summary>
        /// Anything but a four-byte array returns null. {192,168,0,1} gives "[192, 168, 0, 1]".
        /// </summary>
        public static string CreateArrayStringFromIP(byte[] ipBytes)
        {
            if (ipBytes != null && ipBytes.Length == 4)
            {
                return "[" + ipBytes[0] + ", " + ipBytes[1] + ", " + ipBytes[2] + ", " + ipBytes[3] + "]";
            }
            return null;
        }

        /// <summary>
        /// {1,2,3} gives "[1, 2, 3]"; an empty array gives "[]".
        /// </summary>
        public static string CreateByteArrayString(byte[] inBytes)
        {
            if (inBytes != null)
            {
                string txt = "[";
                for (int j = 0; j < inBytes.Length; j++)
                {
                    txt += inBytes[j];
                    if (j < inBytes.Length - 1)
                    {
                        txt += ", ";
                    }
                }
                txt += "]";
                return txt;
            }
            return null;
        }

        /// <summary>
        /// Generates an IEC array string from an array of a generic type of elements. The Iconvertible 
        /// elements are concatenated separated by ','. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">Array of generic type T containing the elements to put into the string.</param>
        /// <returns>IEC array formatted string containing the elements of the passed array.</returns>
        internal static string CreateIECArray<T>(T[] data)
            where T : IConvertible
        {
            // Elements are separated by "," with no space and formatted with the invariant culture,
            // so {1,2} gives "[1,2]".
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}", data[i]);
                if (i < data.Length - 1)
                {
                    sb.Append(",");
                }
            }
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// berechnet den Parameter-IEC-Type und BaseType nach den Konventionen der CIP-Gerätebeschreibung
        /// </summary>
        /// <param name="cipParam"></param>
        /// <param name="stType"></param>
        /// <param name="stBaseType"></param>
        internal static void GetIECType(CIPParameter cipParam, out string stType, out string stBaseType)
        {
            // Whole-byte sizes, including 0, map straight to the IEC type of the CIP data type;
            // other sizes take a bit-field type. For example, 12 bits gives TBitFieldWord with
            // base type WORD.
            if ((cipParam.uiBitSize % 8) == 0)
            {//Byte, Word, DWord
                stType = "std:" + CIPHelper.MapCIPTypeToIECType(cipParam.stDatatype);
                stBaseType = stType;
            }
            else if (cipParam.uiBitSize == 1)
            {//0..1 BOOL
                stType = "std:" + CIPHelper.MapCIPTypeToIECType(cipParam.stDatatype);
                stBaseType = stType;
            }
            else if (cipParam.uiBitSize < 8)
            {//2..7 BYTE BIT
                stType = "localTypes:TBitFieldByte";
                stBaseType = "BYTE";
            }
            else if(cipParam.uiBitSize < 16)
            {//9..15 WORD BIT
                stType = "localTypes:TBitFieldWord";
                stBaseType = "WORD";
            }
            else
            {//17..31 DWORD BIT
                stType = "localTypes:TBitFieldDWord";
                stBaseType = "DWORD";
            }
        }
    }
}
