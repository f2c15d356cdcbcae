using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A proprietary parameter of a device description: the IDN that is written, in which phase,
    /// its bytes (default and configured) and the bit fields they are made of.
    /// </summary>
    public class SercosPropritaryParameterSet
    {
        public EIDN EIDN = new EIDN();
        public uint uiPhase;
        public bool bIsProcedureCommand;
        public bool bVisible = true;
        public bool bEditable = true;
        public uint uiByteLength;
        public byte[] byDefData;
        public byte[] byConfigData;
        public string stEIDNList;
        public uint uiEIDNOffset;
        public List<SercosParameter> Parameters = new List<SercosParameter>();

        /// <summary>
        /// The default bytes as an array literal.
        /// </summary>
        public string GetDefault
        {
            get { return byDefData != null ? ConvertArrayToString(byDefData) : string.Empty; }
        }

        /// <summary>
        /// Reads an array literal such as "[1, 16#2, 2#11]" (brackets optional) into ulSize bytes;
        /// missing elements stay 0, elements beyond ulSize are ignored.
        /// </summary>
        public static byte[] ConvertStringToArray(string stValue, uint ulSize)
        {
            byte[] bValues = new byte[ulSize];
            if (string.IsNullOrEmpty(stValue))
                return bValues;
            string[] elements = stValue.Trim().TrimStart('[').TrimEnd(']').Split(',');
            for (int i = 0; i < elements.Length && i < ulSize; i++)
            {
                string element = elements[i].Trim().Replace("_", "");
                if (element.Length == 0)
                    continue;
                int iHash = element.IndexOf('#');
                if (iHash > 0)
                {
                    int radix = int.Parse(element.Substring(0, iHash), CultureInfo.InvariantCulture);
                    bValues[i] = (byte)Convert.ToInt32(element.Substring(iHash + 1), radix);
                }
                else
                {
                    bValues[i] = (byte)int.Parse(element, CultureInfo.InvariantCulture);
                }
            }
            return bValues;
        }

        public static string ConvertArrayToString(byte[] bValues)
        {
            return ConvertArrayToString(bValues, DisplayMode.Decimal);
        }

        /// <summary>
        /// Writes the bytes as an array literal, e.g. "[1, 2]" or "[16#01, 16#02]" for Hex.
        /// </summary>
        public static string ConvertArrayToString(byte[] bValues, DisplayMode mode)
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < bValues.Length; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                if (mode == DisplayMode.Hex)
                    sb.Append("16#").Append(bValues[i].ToString("X2"));
                else
                    sb.Append(bValues[i].ToString(CultureInfo.InvariantCulture));
            }
            return sb.Append("]").ToString();
        }
    }
}
