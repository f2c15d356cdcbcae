/*
 * Formats identifiers and byte data as display text or IEC literals, and parses colon-separated
 * hex back into bytes. Hex and dotted strings are built by joining bytes with a separator, and IEC
 * arrays as bracketed comma-separated lists. WrapString and UnwrapString add or remove single
 * quotes only at the ends that need it.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    class FormatUtil
    {
        internal static string CreateIdentNr(UInt32 identNr)
        {
            // Eight uppercase hex digits with the IEC prefix; for example 42 gives 16#0000002A.
            return string.Format("16#{0:X8}", identNr);
        }

        internal static string CreateMac(byte[] byData)
        {
            String sRet = String.Empty;
            for (int i = 0; i < byData.Length; i++)
            {
                // Each byte becomes two uppercase hex digits joined by colons; for example {0, 26,
                // 255} gives 00:1A:FF.
                sRet += byData[i].ToString("X2");
                if (i < byData.Length - 1)
                {
                    sRet += ":";
                }
            }
            return sRet;
        }

        internal static byte[] ConvertMACAddressToArray(string stValue, int iNumber)
        {
            byte[] IpdataArray = null;
            string[] stArray;
	        IConverterFromIEC converterFronIEC = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
           
            stArray = stValue.Split(new char[] { ':' });
            TypeClass tclass = default(TypeClass);
            object outValue = null;
            // A part count other than iNumber returns null. Each part gets the IEC hex prefix so
            // GetInteger reads it as base 16; for example 1A is parsed as 16#1A, which is 26.
            if (stArray.Length == iNumber)
            {
                IpdataArray = new byte[iNumber];
                int i = 0;
                try
                {
                    foreach (string part in stArray)
                    {
                        converterFronIEC.GetInteger("16#" + part, out outValue, out tclass);
                        IpdataArray[i] = Convert.ToByte(outValue);
                        i++;
                    }
                }
                catch
                { }
            }
            return IpdataArray;
        }

        internal static string CreateIP(byte[] byData)
        {
            String sRet = String.Empty;
            for (int i = 0; i < byData.Length; i++)
            {
                // Bytes are written in decimal; for example {1, 2, 3} gives 1.2.3.
                sRet += byData[i];
                if (i < byData.Length - 1)
                {
                    sRet += ".";
                }
            }
            return sRet;
        }
        
        internal static string CreateIECArrayHex(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                // For example {10, 255} gives [16#0A,16#FF], with no spaces.
                sb.AppendFormat("16#{0:X2}", data[i]);

                if (i < data.Length - 1)
                    sb.Append(",");
            }
            sb.Append("]");
            return sb.ToString();
        }

        internal static string CreateIECArray(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                sb.AppendFormat("{0}", data[i]);

                if (i < data.Length - 1)
                    sb.Append(",");
            }
            sb.Append("]");
            return sb.ToString();
        }
        
        internal static string CreateIECArray<T>(T[] data) where T : IConvertible
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                // Elements use their default formatting; for example {1, 2} gives [1,2].
                sb.AppendFormat("{0}", data[i]);

                if (i < data.Length - 1)
                    sb.Append(",");
            }
            sb.Append("]");
            return sb.ToString();
        }

        internal static string WrapString(string s)
        {
            bool startsWithQuote = s.StartsWith("'");
            bool endsWithQuote = s.EndsWith("'");

            // Only missing quotes are added: abc becomes 'abc', abc' becomes 'abc', and a lone '
            // counts as both ends and is returned unchanged.
            if (!startsWithQuote && !endsWithQuote)
                return String.Format("'{0}'", s);
            if (!startsWithQuote && endsWithQuote)
                return String.Format("'{0}", s);
            if (startsWithQuote && !endsWithQuote)
                return String.Format("{0}'", s);
            return s;
        }

        internal static string UnwrapString(string s)
        {
            bool startsWithQuote = s.StartsWith("'");
            bool endsWithQuote = s.EndsWith("'") && s.Length > 1; // s could be only one character "'"

            if (!startsWithQuote && !endsWithQuote)
                return s;
            if (!startsWithQuote && endsWithQuote)
                return s.Substring(0, s.Length - 1);
            if (startsWithQuote && !endsWithQuote)
                return s.Substring(1);
            // For example 'abc' gives abc. A lone ' is treated above as only a leading quote and
            // gives an empty string.
            return s.Substring(1, s.Length - 2);
        }
    }
}
