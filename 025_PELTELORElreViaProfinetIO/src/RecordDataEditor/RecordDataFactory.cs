/*
 * Builds in-memory submodule descriptions and default parameter record bytes from parsed
 * device-description items. GetModuleConfig and GetDAPConfig walk a module or access point, turn
 * each submodule entry into a GsdSubmodule through the GetSubmodule overloads, and attach its
 * parameter and F-parameter records through AddRecordData and AddFRecordData. CreateRecordData
 * encodes one record's defaults into a byte array: constant byte runs go in first, then typed
 * reference values. IsEqual compares two such arrays byte by byte. All members are static and keep
 * no state between calls.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class RecordDataFactory
    {
        /// <summary>
        /// Returns the virtual submodules first and the system-defined ones after them. A virtual
        /// entry without FixedInSubslots is placed in subslot 1. An entry listing several subslots
        /// produces one separate GsdSubmodule per subslot, so each copy gets its own record data
        /// list.
        /// </summary>
        internal static List<GsdSubmodule> GetModuleConfig(ModuleItemT moduleItem)
        {
            List<GsdSubmodule> submodules = new List<GsdSubmodule>();
            if (moduleItem.VirtualSubmoduleList != null)
            {
                foreach (var item in moduleItem.VirtualSubmoduleList)
                {
                    var subslots = new ushort[] { 1 };
                    if (item.FixedInSubslots != null)
                    {
                        subslots = Primitives.ReadValueList(item.FixedInSubslots);
                    }
                    foreach (var subslot in subslots)
                    {
                        var submodule = GetSubmodule(item, subslot);
                        submodules.Add(submodule);
                    }
                }
            }
            // Each system-defined entry goes through the one-argument overload that matches its
            // type, which takes the subslot number from the entry itself.
            if (moduleItem.SystemDefinedSubmoduleList != null)
            {
                foreach (var item in moduleItem.SystemDefinedSubmoduleList)
                {
                    var submodule = GetSubmodule(item);
                    submodules.Add(submodule);
                }
            }

            return submodules;
        }

        /// <summary>
        /// Resulting order is virtual submodules, then the interface submodule, then each port
        /// submodule in list order.
        /// </summary>
        internal static List<GsdSubmodule> GetDAPConfig(DeviceAccessPointItemT dapItem)
        {
            List<GsdSubmodule> submodules = new List<GsdSubmodule>();
            if (dapItem.VirtualSubmoduleList != null)
            {
                foreach (var item in dapItem.VirtualSubmoduleList)
                {
                    var subslots = new ushort[] { 1 };
                    if (item.FixedInSubslots != null)
                    {
                        subslots = Primitives.ReadValueList(item.FixedInSubslots);
                    }
                    foreach (var subslot in subslots)
                    {
                        var submodule = GetSubmodule(item, subslot);
                        submodules.Add(submodule);
                    }
                }
            }
            if (dapItem.SystemDefinedSubmoduleList != null)
            {
                InterfaceSubmoduleItemT interfaceSubmodule = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem;
                if (interfaceSubmodule != null)
                {
                    GsdSubmodule submodule = GetSubmodule(interfaceSubmodule);
                    submodules.Add(submodule);
                }

                if (dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem != null)
                {
                    foreach (var portSubmodule in dapItem.SystemDefinedSubmoduleList.PortSubmoduleItem)
                    {
                        GsdSubmodule submodule = GetSubmodule(portSubmodule);
                        submodules.Add(submodule);
                    }
                }
            }

            return submodules;
        }

        /// <summary>
        /// Both record kinds are optional. If RecordDataList is null, the submodule has no
        /// parameter records and its F-parameter record stays unset.
        /// </summary>
        internal static GsdSubmodule GetSubmodule(SubmoduleItemBaseT submoduleItem, ushort subslot)
        {
            GsdSubmodule submodule = new GsdSubmodule(submoduleItem);
            submodule.subslotNumber = subslot;

            if (submoduleItem.RecordDataList != null && submoduleItem.RecordDataList.ParameterRecordDataItem != null)
            {
                AddRecordData(submodule, submoduleItem.RecordDataList.ParameterRecordDataItem);
            }
            if (submoduleItem.RecordDataList != null && submoduleItem.RecordDataList.F_ParameterRecordDataItem != null)
            {
                AddFRecordData(submodule, submoduleItem.RecordDataList.F_ParameterRecordDataItem);
            }
            return submodule;
        }

        /// <summary>
        /// The cast selects the GsdSubmodule constructor for port items.
        /// </summary>
        static GsdSubmodule GetSubmodule(BuiltInPortSubmoduleItemT portSubmodule)
        {
            GsdSubmodule submodule = new GsdSubmodule((PortSubmoduleItemBaseT)portSubmodule);
            submodule.subslotNumber = portSubmodule.SubslotNumber;
            AddRecordData(submodule, portSubmodule.RecordDataList);
            return submodule;
        }

        static GsdSubmodule GetSubmodule(InterfaceSubmoduleItemT interfaceSubmodule)
        {
            GsdSubmodule submodule = new GsdSubmodule(interfaceSubmodule);
            submodule.subslotNumber = interfaceSubmodule.SubslotNumber;
            AddRecordData(submodule, interfaceSubmodule.RecordDataList);
            return submodule;
        }

        /// <summary>
        /// Appends to any records already on the submodule, so recordDataCount covers the whole
        /// list and not only this call's items. A null list leaves both the list and the count
        /// untouched.
        /// </summary>
        static void AddRecordData(GsdSubmodule submodule, ParameterRecordDataT[] recordDataList)
        {
            if (recordDataList != null)
            {
                foreach (var recordDataItem in recordDataList)
                {
                    GsdRecordData recordData = new GsdRecordData(recordDataItem);
                    submodule.recordData.Add(recordData);
                }

                submodule.recordDataCount = (ushort)submodule.recordData.Count;
            }
        }

        /// <summary>
        /// Replaces any earlier F-parameter record, because a submodule holds at most one.
        /// </summary>
        static void AddFRecordData(GsdSubmodule submodule, F_ParameterRecordDataT f_ParameterRecordData)
        {
            submodule.fRecordData = new GsdFRecordData(f_ParameterRecordData);
        }

        /// <summary>
        /// The array starts zero-filled at the record's declared Length, so any byte that neither a
        /// Const nor a Ref entry covers stays 0.
        /// </summary>
        internal static byte[] CreateRecordData(ParameterRecordDataT recordData)
        {
            byte[] bytes = new byte[recordData.Length];
            var encoder = new ValueEncoder(bytes);
            if (recordData.Const != null)
            {
                foreach (var c in recordData.Const)
                {
                    uint offset = c.ByteOffset;
                    // The data is a comma list of byte values written from ByteOffset onward, for
                    // example ByteOffset 2 with "0x01,0x02" sets bytes[2]=1 and bytes[3]=2.
                    string[] values = c.Data.Split(new char[] { ',' });
                    foreach (var value in values)
                    {
                        byte byteValue = 0;
                        // Only entries that begin with "0x" and parse as hex are written. Any
                        // other entry still advances the offset, so the later bytes keep their
                        // positions. Offsets past the end of the array are skipped.
                        if (value.StartsWith("0x"))
                        {
                            bool success = Byte.TryParse(value.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out byteValue);
                            if (success && offset < bytes.Length)
                            {
                                bytes[offset] = byteValue;
                            }
                        }
                        offset++;
                    }
                }
            }

            // References are applied after the constants, so a reference that overlaps a constant
            // range overwrites those bytes with its default.
            if (recordData.Ref != null)
            {
                foreach (RecordDataRefT refDataItem in recordData.Ref)
                {
                    DataRef dataRef = DataRef.Create(refDataItem);
                    var value = new GSDMLValue(dataRef.DataType);
                    string valRef = refDataItem.DefaultValue;
                    if (dataRef.IsNumeric)
                    {
                        IConvertible defaultVal = null;
                        // If the default cannot be converted to the data type, nothing is written
                        // and the bytes keep their constant or zero value.
                        bool success = value.TryConvertNumber(valRef, out defaultVal);
                        if (success)
                        {
                            encoder.WriteNumber(dataRef, defaultVal);
                        }
                    }
                    else if (dataRef.IsString)
                    {
                        // A visible string is encoded from the text as given. Other string types
                        // are read as octet strings into raw bytes.
                        if (dataRef.IsVisibleString)
                        {
                            encoder.WriteVisibleString(dataRef, valRef);
                        }
                        else
                        {
                            byte[] octValue = value.ReadOctetString(valRef);
                            encoder.WriteBytes(dataRef, octValue);
                        }
                    }
                    else if (dataRef.IsDate)
                    {
                        DateTime dateVal = value.ReadDate(valRef);
                        encoder.WriteDate(dataRef, dateVal);
                    }
                    else if (dataRef.IsTimeSpan)
                    {
                        TimeSpan timeVal = value.ReadTimeSpan(valRef);
                        encoder.WriteTimeSpan(dataRef, timeVal);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// A length mismatch returns false at once. A null argument throws when its Length is read.
        /// </summary>
        internal static bool IsEqual(byte[] bytes, byte[] otherBytes)
        {
            if (bytes.Length != otherBytes.Length)
            {
                return false;
            }

            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != otherBytes[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
