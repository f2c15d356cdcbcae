/*
 * Parses numeric text from GSDML attributes: 0x-prefixed hex numbers into uint or ushort, and
 * space-separated value lists into arrays.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    using CPIRecordDataEditor = PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

    class Primitives
    {
        internal static uint ReadIdentNr(string unsigned32hex)
        {
            // Text without the 0x prefix yields 0 instead of an error, unlike ReadUInt16Hex below;
            // digits after the prefix must fit a uint or Parse throws.
            if (unsigned32hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.Parse(unsigned32hex.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
            return 0;
        }

        internal static ushort ReadUInt16Hex(string hexNr)
        {
            if (hexNr.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ushort.Parse(hexNr.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
            
            throw new System.Exception("No valid Unsigned16 hex-number");
        }


        internal static ushort[] ReadValueList(string valueList)
        {            
            
            // Each part is parsed as a decimal ushort, and GetValues is given a delegate returning
            // its input plus one; its results are copied into the returned array.
            CPIRecordDataEditor.ValueList<ushort> list = CPIRecordDataEditor.ValueList<ushort>.Create(valueList, delegate(string part) { return ushort.Parse(part); });
            List<ushort> slotlist = new List<ushort>(list.GetValues(delegate(ushort input) { return ++input; }));

            return slotlist.ToArray();
        }


        internal static T[] ReadValueList<T>(string valueList, Converter<string, T> converter)
            where T : IConvertible
        {
            if (string.IsNullOrEmpty(valueList) == false)
            {
                // Removing empty entries lets repeated spaces pass, so "1  2 3" gives three items;
                // null or empty input returns an empty array, while a converter failure propagates
                // to the caller.
                string[] items = valueList.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                T[] values = Array.ConvertAll<string, T>(items, converter);

                return values;
            }

            return new T[0];
        }
    
    }
}
