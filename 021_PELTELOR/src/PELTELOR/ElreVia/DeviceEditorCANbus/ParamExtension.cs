/*
 * Adds a connector extension that reads an array parameter stored as text and turns it into a
 * typed list. Values written in IEC hex notation are rewritten so that the standard TypeConverter
 * for the element type can parse them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class ParamExtension
    {
        #region Methods

        public static List<T> ReadArrayParam<T>(this IConnector con, long lParamID)
        {
            // Stays null when the connector has no parameter with this ID, so callers get null
            // rather than an empty list.
            List<T> lValues = null;
            IParameter p = con.HostParameterSet.GetParameter(lParamID);
            if (p != null)
            {
                lValues = new List<T>();
                // The brackets are stripped and the text is split on commas, so "[16#1A,2]"
                // becomes "16#1A" and "2".
                string[] sValues = p.Value.Replace("[", "").Replace("]", "").Split(',');
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                foreach (string s in sValues)
                {
                    // "16#1A" becomes "0x1A", which the numeric converters read as 26.
                    string val = s.Replace("16#", "0x");
                    if (converter != null)
                    {
                        lValues.Add((T)converter.ConvertFromString(val));
                    }
                    else
                    {
                        lValues.Add(default(T));
                    }
                }
            }
            return lValues;
        }

        #endregion
    }
}
