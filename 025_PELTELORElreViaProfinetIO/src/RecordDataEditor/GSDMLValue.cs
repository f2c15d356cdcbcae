/*
 * Converts GSDML text values into typed values for one RefTypeEnumT data type, given at
 * construction. ReadOctetString turns comma-separated hex bytes into a byte array, ReadDate and
 * ReadTimeSpan use XmlConvert for XML dateTime and duration text, and TryConvertNumber turns
 * numeric text into the IConvertible whose TypeCode ValueRef.GetTypeCode gives for the type.
 */
using System;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class GSDMLValue
    {
        RefTypeEnumT dataType;
        internal GSDMLValue(RefTypeEnumT dataType)
        {
            this.dataType = dataType;
        }

        internal byte[] ReadOctetString( string octetString)
        {
            // Whitespace is collapsed, then the text is split on commas dropping empty entries;
            // "0x01, 0xFF, 7" yields {1, 255, 0}, since parts without a 0x prefix become 0.
            string ocStr = System.Text.RegularExpressions.Regex.Replace(octetString, @"\s+", " ");
            string[] octStrval = ocStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            byte[] octs = Array.ConvertAll<string, byte>(octStrval, delegate(string part)
            {
                part = part.Trim();
                if (part.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    return Convert.ToByte(part.Substring(2), 16);
                }
                else
                {
                    return 0;
                }
            });
            return octs;
        }

        internal DateTime ReadDate(string stValue)
        {
            string stDateTime = stValue;
            DateTime retVal;
            DateTimeFormatInfo dateTimeInfo = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat;

            // Unspecified mode returns the date with no conversion to local time or UTC; text that
            // isn't a valid XML dateTime throws.
            retVal = System.Xml.XmlConvert.ToDateTime(stDateTime, XmlDateTimeSerializationMode.Unspecified);

            return retVal;
        }

        internal TimeSpan ReadTimeSpan(string stValue)
        {
            string stTimeSpan = stValue;

            // YearMonth used in TimeDifferencewithdateindication must be PnYnM
            // YearMonth used in TimeDifferencewithoutdateindication must be P[-]DT[-]h:m:s
            if (this.dataType == RefTypeEnumT.TimeDifferencewithoutdateindication &&
                !stTimeSpan.Contains("T"))
            {
                stTimeSpan = stTimeSpan.Replace("P", "PT");
            }

            string con = XmlConvert.ToString(new TimeSpan(7, 23, 0, 13, 999));

            // Invalid duration text throws a FormatException to the caller.
            TimeSpan retVal = XmlConvert.ToTimeSpan(stTimeSpan);


            return retVal;
        }

        /// <summary>
        /// Tries to convert a string that contains a number into the appropriate numeric format.
        /// </summary>
        /// <param name="stValue"></param>
        /// <param name="conv"></param>
        /// <returns></returns>
        internal bool TryConvertNumber(string stValue, out IConvertible conv)
        {
            // Non-numeric data types give Object, for which Convert.ChangeType hands back the
            // string itself.
            TypeCode tc = ValueRef.GetTypeCode(this.dataType);
            try
            {
                // The conversion uses the invariant culture, and Object type codes return the string
                // itself unchanged.
                conv = (IConvertible)Convert.ChangeType(stValue, tc, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
            }
            // Any conversion failure, such as bad format or overflow, gives false with a null
            // conv.
            conv = null;
            return false;
        }
    }
}
