/*
 * Turns PROFINET IO data item descriptions from a GSDML device description into type definitions
 * in a device description builder, and returns the type names that components should use. Module,
 * submodule and parameter record structs are built with fixed component lists. A data item
 * resolves to an IEC base type name, to a fixed composite type that is added once per builder
 * (guarded by ContainsTypeName), or to a generated type. Generated names are cached in ioTypeNames
 * and ioSuperTypeNames so that later items with equal content reuse them. Lookups compare item
 * contents by linear scan rather than by reference, so reuse only happens across calls on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class TypeFactory
    {
        // Implicite IO types for PROFINET IO primitive data types
        private const string Type_NetworkTimeDiff = "IOType_NetworkTimeDiff";
        private const string Type_NetworkTime = "IOType_NetworkTime";
        private const string Type_TimeDiff = "IOType_TimeDiff";
        private const string Type_TimeDiffDate = "IOType_TimeDiffDate";
        private const string Type_TimeOfDay = "IOType_TimeOfDay";
        private const string Type_TimeOfDayDate = "IOType_TimeOfDayDate";
        private const string Type_Date = "IOType_Date";
        private const string Type_Float32Unsigned8 = "IOType_Float32Unsigned8";
        private const string Type_Unsigned8Unsigned8 = "IOType_Unsigned8Unsigned8";
        private const string Type_F_MessageTrailer4Byte = "IOType_F_MessageTrailer4Byte";
        private const string Type_F_MessageTrailer5Byte = "IOType_F_MessageTrailer5Byte";
        /// <summary>
        /// Byte arrays of three and four elements that serve as the CRC component of the 4-byte and
        /// 5-byte F-message trailer structs; CreateTypeFMessageTrailer adds each one on first use
        /// and every trailer of that size shares it.
        /// </summary>
        private const string Type_F_Message3ByteCRC = "F_Message_3ByteCRC";
        private const string Type_F_Message4ByteCRC = "F_Message_4ByteCRC";

        private IBuilder2 builder;
        private StringRefFactory textFactory;
        private int ioTypeCount; //Counter to generate unique IO module type names
        /// <summary>
        /// Maps the first data item that produced a generated type to that type's name. FindIOType
        /// scans the entries with CompareDataItem, so the keys act as structural templates rather
        /// than being looked up by reference.
        /// </summary>
        private Dictionary<IODataTDataItem, string> ioTypeNames = new Dictionary<IODataTDataItem, string>();
        /// <summary>
        /// Maps an item array that produced a generated struct to the struct's name.
        /// FindIOSuperType scans the entries by content with CompareDataItems.
        /// </summary>
        private Dictionary<IODataTDataItem[], string> ioSuperTypeNames = new Dictionary<IODataTDataItem[], string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeFactory"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="textFactory">The text factory.</param>
        internal TypeFactory(IBuilder2 builder, StringRefFactory textFactory)
        {
            this.builder = builder;
            this.textFactory = textFactory;
        }

        private IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return textFactory.CreateStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Forwards to the text factory by identifier and default text; the language argument is
        /// not passed on, and callers here pass an empty string.
        /// </summary>
        private IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return textFactory.GetStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Adds a struct under the given name with three components and no default values: the
        /// module ident number as UDINT, and the slot number and submodule count as UINT.
        /// </summary>
        internal IBuilderStructType CreateModuleType(string typeName)
        {
            IBuilderStructType type = builder.AddStructType(typeName);
            IBuilderStringRef strRefModule = GetStringRef("", "ModuleIdentNumber", "Module ident number");
            IBuilderStringRef strRefSlot = GetStringRef("", "SlotNumber", "Slot number");
            IBuilderStringRef strRefSubmodules = GetStringRef("", "NumberOfSubModules", "Number of submodules");
            type.AddComponent("ModuleIdentNumber", StdTypes.UDInt, null, strRefModule);
            type.AddComponent("SlotNumber", StdTypes.UInt, null, strRefSlot);
            type.AddComponent("NumberOfSubModules", StdTypes.UInt, null, strRefSubmodules);
            return type;
        }

        internal IBuilderStructType CreateSubmoduleType(string typeName)
        {
            // The string refs are fetched before the struct is added. Each component then receives
            // its own text entry.
            IBuilderStringRef strRefSub = GetStringRef("", "SubmoduleIdentNumber", "Submodule ident number");
            IBuilderStringRef strRefSubslot = GetStringRef("", "SubslotNumber", "Subslot number");
            IBuilderStringRef strRefApi = GetStringRef("", "API", "API");
            IBuilderStringRef strRefProfisafe = GetStringRef("", "ProfisafeSupported", "PROFIsafe supported");
            IBuilderStringRef strRefIso = GetStringRef("", "IsochroneMode", "Isochrone mode");

            IBuilderStructType type = builder.AddStructType(typeName);
            type.AddComponent("SubmoduleIdentNumber", StdTypes.UDInt, null, strRefSub);
            // SubslotNumber defaults to 1, API to 0, ProfisafeSupported to false and
            // NumberOfRecordData to 0. Each default is set through a value type created for that
            // component's own base type.
            IBuilderValueType vtSubslotNr = builder.CreateValueType(StdTypes.UInt);
            vtSubslotNr.SetDefaultValue("1");
            type.AddComponent("SubslotNumber", StdTypes.UInt, vtSubslotNr, strRefSubslot);
            IBuilderValueType vtApi = builder.CreateValueType(StdTypes.UDInt);
            vtApi.SetDefaultValue("0");
            type.AddComponent("API", StdTypes.UDInt, vtApi, strRefApi);
            IBuilderValueType vtProfisafeSupported = builder.CreateValueType(StdTypes.Bool);
            vtProfisafeSupported.SetDefaultValue("false");
            type.AddComponent("ProfisafeSupported", StdTypes.Bool, vtProfisafeSupported, strRefProfisafe);
            // The IsochroneMode component refers to a shared type by name, so that type is added
            // to the builder on first use and reused by every later submodule struct.
            if (!builder.ContainsTypeName(Types.TIsochroneMode))
                Types.AddIsochroneModeType(builder);
            type.AddComponent("IsochroneMode", Types.TIsochroneMode, null, strRefIso);
            IBuilderStringRef strRefNumOfRecData = GetStringRef("", "NumberOfRecordData", "Number of record data");
            IBuilderValueType vtNumOfRecData = builder.CreateValueType(StdTypes.UInt);
            vtNumOfRecData.SetDefaultValue("0");
            type.AddComponent("NumberOfRecordData", StdTypes.UInt, vtNumOfRecData, strRefNumOfRecData);
            // The last three components get no default value.
            type.AddComponent("SubmoduleProperties", StdTypes.UInt, null, GetStringRef("", "SubmoduleProperties", "Properties of submodule"));
            type.AddComponent("IOPS_Length", StdTypes.USInt, null, GetStringRef("", "IOPS_Length", "IOPS Length"));
            type.AddComponent("IOCS_Length", StdTypes.USInt, null, GetStringRef("", "IOCS_Length", "IOCS Length"));
            return type;
        }

        /// <summary>
        /// Adds one parameter record struct per distinct length, named by appending the length to
        /// Types.TParameterRecordData. A second call with the same length finds the name already
        /// present and adds nothing. Nothing is returned, so the type can only be reached through
        /// that composed name.
        /// </summary>
        public void CreateRecordDataType(uint recordDataLength)
        {
            int length = (int)recordDataLength;
            string typeName = Types.TParameterRecordData + length;
            if (!builder.ContainsTypeName(typeName))
            {
                //Create TParameterRecordData<length>
                IBuilderStructType type = builder.AddStructType(typeName);

                IBuilderStringRef strRefIdx = GetStringRef("", "Index", "Index");
                IBuilderStringRef strRefTransSeq = GetStringRef("", "TransferSequence", "Transfer sequence");
                IBuilderStringRef strRefRecDataLen = GetStringRef("", "RecordDataLength", "Record data length");
                IBuilderStringRef strRefRecData = GetStringRef("", "RecordData", "Record data");

                type.AddComponent("Index", StdTypes.UInt, null, strRefIdx);
                type.AddComponent("TransferSequence", StdTypes.UInt, null, strRefTransSeq);
                type.AddComponent("Length", StdTypes.UDInt, null, strRefRecDataLen);
                //Create array with dimension length (recordDataLength)
                string strArrayTypeName = StdTypes.BuildArrayType(BaseTypes.Byte, length);
                IBuilderValueType vtArray = builder.CreateValueType(strArrayTypeName);
                type.AddComponent("RecordData", strArrayTypeName, vtArray, strRefRecData);
            }
        }

        /// <summary>
        /// Resolves a single item in three steps: a base or fixed composite type from
        /// TryGetBaseType, then an earlier generated type with equal content, then a newly
        /// generated type that is cached. For example, an Unsigned16 item without UseAsBits returns
        /// std:UINT directly, while the same item with UseAsBits goes through CreateIOType.
        /// </summary>
        internal string CreateIOSimpleType(IODataTDataItem dataItem)
        {
            string typeName = null;
            bool bBaseType = TryGetBaseType(dataItem, out typeName);
            if (!bBaseType)
            {
                typeName = FindIOType(dataItem);
                if (string.IsNullOrEmpty(typeName))
                {
                    typeName = CreateIOType(dataItem);
                    // Caching under this item lets later items that compare equal get the same
                    // name from FindIOType.
                    ioTypeNames[dataItem] = typeName;
                }
            }
            return typeName;
        }

        /// <summary>
        /// An array of more than one item becomes a struct, and a single item is handed to
        /// CreateIOSimpleType. The else branch reads dataItems[0], so the array must hold at least
        /// one element.
        /// </summary>
        internal string CreateIOStructType(IODataTDataItem[] dataItems)
        {
            IBuilder4 b4 = builder as IBuilder4;

            if (dataItems.Length > 1)
            {
                // A struct built earlier from items with the same TextIds and equal data items, in
                // the same order, is returned instead of adding a second IOType_ struct.
                string typeName = FindIOSuperType(dataItems);
                if (!string.IsNullOrEmpty(typeName))
                {
                    return typeName;
                }
                // The counter is shared with the bit-described bitfields made by CreateIOType, so
                // numbers are unique across both. For example, a first struct takes IOType_0 and a
                // bitfield created for one of its members takes IOType_1.
                typeName = "IOType_" + ioTypeCount++;
                IBuilderStructType strt = b4.AddStructType(typeName);
                List<string> lstComponentNames = new List<string>();
                int componentCount = 0;
                foreach (IODataTDataItem item in dataItems)
                {
                    // Component names come from the item's text. An empty result falls back to
                    // data_ plus the item's position, so the third item becomes data_2.
                    string strItem = textFactory.CreateIOName(item.TextId);
                    if (string.IsNullOrEmpty(strItem))
                        strItem = "data_" + componentCount;
                    else
                    {
                        string uniqueItem = strItem;
                        int i = 0;
                        // A repeated name gets a numeric suffix counted from 1 for that name, so
                        // three items named Speed become Speed, Speed1 and Speed2.
                        while (lstComponentNames.Contains(uniqueItem))
                        {
                            i++;
                            uniqueItem = strItem + i;
                        }
                        strItem = uniqueItem;
                        lstComponentNames.Add(strItem);
                    }
                    // Each member type is resolved with the same three steps as
                    // CreateIOSimpleType, including caching of newly generated types.
                    string strType = null;
                    bool bBaseType = TryGetBaseType(item, out strType);
                    if (!bBaseType)
                    {
                        strType = FindIOType(item);
                        if (string.IsNullOrEmpty(strType))
                        {
                            strType = CreateIOType(item);
                            ioTypeNames[item] = strType;
                        }
                    }
                    IBuilderStringRef strRef = textFactory.CreateStringRef(item);                    
                    strt.AddComponent(strItem, strType, null, strRef);
                    componentCount++;
                }
                // The caller's array becomes the cache key, so later arrays that compare equal
                // reuse this struct name.
                ioSuperTypeNames[dataItems] = typeName;
                return typeName;
            }
            else
                return CreateIOSimpleType(dataItems[0]);
        }

        /// <summary>
        /// Returns true with a name when the item maps to an IEC base type or to one of the fixed
        /// composite types, and creates the composite on first use. Returns false with an empty
        /// name when the item needs a generated type: integers used as bits, OctetString, and any
        /// data type not listed.
        /// </summary>
        private bool TryGetBaseType(IODataTDataItem dataItem, out string typeName)
        {
            switch (dataItem.DataType)
            {
                case DataItemTypeEnumT.Integer8:
                case DataItemTypeEnumT.Integer16:
                case DataItemTypeEnumT.Integer32:
                case DataItemTypeEnumT.Integer64:
                case DataItemTypeEnumT.Unsigned8:
                case DataItemTypeEnumT.Unsigned16:
                case DataItemTypeEnumT.Unsigned32:
                case DataItemTypeEnumT.Unsigned64:
                    // Integers used as bits fall through to CreateIOType, which builds a bitfield
                    // over the integer.
                    if (!dataItem.UseAsBits)
                    {
                        typeName = GetIecType(dataItem.DataType);
                        return true;
                    }
                    else
                    {
                        typeName = string.Empty;
                        return false;
                    }
                case DataItemTypeEnumT.Float32:
                case DataItemTypeEnumT.Float64:
                    typeName = GetIecType(dataItem.DataType);
                    return true;
                case DataItemTypeEnumT.VisibleString:
                    // The string length comes from the item, so a Length of 16 gives
                    // std:STRING(16).
                    typeName = string.Format("std:STRING({0})", dataItem.Length);
                    return true;
                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    typeName = Type_F_MessageTrailer4Byte;
                    // Each composite exists once per builder; the name check stops a second item
                    // of the same kind from adding it again.
                    if (!builder.ContainsTypeName(typeName))
                        CreateTypeFMessageTrailer(dataItem.DataType);
                    return true;
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    typeName = Type_F_MessageTrailer5Byte;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTypeFMessageTrailer(dataItem.DataType);
                    return true;
                case DataItemTypeEnumT.Unsigned8Unsigned8:
                    typeName = Type_Unsigned8Unsigned8;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTypeUnsigned8Unsigned8();
                    return true;
                case DataItemTypeEnumT.Float32Unsigned8:
                // Both status variants map to the same struct of a REAL value and a status byte.
                case DataItemTypeEnumT.Float32Status8:
                    typeName = Type_Float32Unsigned8;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTypeFloat32Unsigned8();
                    return true;
                case DataItemTypeEnumT.Date:
                    typeName = Type_Date;
                    if (!builder.ContainsTypeName(typeName))
                        CreateDate();
                    return true;
                case DataItemTypeEnumT.TimeOfDaywithdateindication:
                    typeName = Type_TimeOfDayDate;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTimeOfDayWithDate();
                    return true;
                case DataItemTypeEnumT.TimeOfDaywithoutdateindication:
                    typeName = Type_TimeOfDay;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTimeOfDay();
                    return true;
                case DataItemTypeEnumT.TimeDifferencewithdateindication:
                    typeName = Type_TimeDiffDate;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTimeDiffWithDate();
                    return true;
                case DataItemTypeEnumT.TimeDifferencewithoutdateindication:
                    typeName = Type_TimeDiff;
                    if (!builder.ContainsTypeName(typeName))
                        CreateTimeDiff();
                    return true;
                case DataItemTypeEnumT.NetworkTime:
                    typeName = Type_NetworkTime;
                    if (!builder.ContainsTypeName(typeName))
                        CreateNetworkTime();
                    return true;
                case DataItemTypeEnumT.NetworkTimeDifference:
                    typeName = Type_NetworkTimeDiff;
                    if (!builder.ContainsTypeName(typeName))
                        CreateNetworkTimeDiff();
                    return true;
                default:
                    typeName = string.Empty;
                    return false;
            }
        }

        /// <summary>
        /// Returns the type name of the first cached item that compares equal to the given item, or
        /// null when none does.
        /// </summary>
        private string FindIOType(IODataTDataItem dataItem)
        {
            foreach (var item in ioTypeNames)
            {
                if (CompareDataItem(dataItem, item.Key))
                    return item.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns the struct name of the first cached array that compares equal, or null when none
        /// does.
        /// </summary>
        private string FindIOSuperType(IODataTDataItem[] dataItems)
        {
            foreach (var item in ioSuperTypeNames)
            {
                if (CompareDataItems(dataItems, item.Key))
                    return item.Value;
            }
            return null;
        }

        /// <summary>
        /// Arrays match only when they have the same length and, position by position, the same
        /// TextId and items that are equal under CompareDataItem. Order therefore matters.
        /// </summary>
        private bool CompareDataItems(IODataTDataItem[] items1, IODataTDataItem[] items2)
        {
            if (items1.Length == items2.Length)
            {
                for (int i = 0; i < items1.Length; i++)
                {
                    if (items1[i].TextId == items2[i].TextId)
                    {
                        if (!CompareDataItem(items1[i], items2[i]))
                            return false;
                    }
                    else
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Items match when data type, length and UseAsBits agree, and their bit item lists are
        /// either both null or of equal length with the same offset and TextId at each index. The
        /// item's own TextId is not compared here, so two differently labelled items with the same
        /// layout share a generated type.
        /// </summary>
        private bool CompareDataItem(IODataTDataItem item1, IODataTDataItem item2)
        {
            if (item1.DataType == item2.DataType && item1.Length == item2.Length && item1.UseAsBits == item2.UseAsBits)
            {
                if (item1.BitDataItem == null && item2.BitDataItem == null)
                    return true;
                else if (item1.BitDataItem != null && item2.BitDataItem != null && item1.BitDataItem.Length == item2.BitDataItem.Length)
                {
                    for (int i = 0; i < item1.BitDataItem.Length; i++)
                    {
                        if (item1.BitDataItem[i].BitOffset != item2.BitDataItem[i].BitOffset
                            || item1.BitDataItem[i].TextId != item2.BitDataItem[i].TextId)
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new type for an item that TryGetBaseType did not resolve and returns its name.
        /// Returns null for data types it does not handle.
        /// </summary>
        private string CreateIOType(IODataTDataItem dataItem)
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = string.Empty;
            switch (dataItem.DataType)
            {
                case DataItemTypeEnumT.Integer8:
                case DataItemTypeEnumT.Integer16:
                case DataItemTypeEnumT.Integer32:
                case DataItemTypeEnumT.Integer64:
                case DataItemTypeEnumT.Unsigned8:
                case DataItemTypeEnumT.Unsigned16:
                case DataItemTypeEnumT.Unsigned32:
                case DataItemTypeEnumT.Unsigned64:
                    {
                        typeName = GetIecType(dataItem.DataType);
                        // Without bit descriptions, one shared bitfield per integer type is used,
                        // named T plus the enum name (for example TUnsigned8), with BitN names for
                        // every bit. Its base type is the IEC name that GetIecType returns.
                        if (dataItem.BitDataItem == null)
                        {
                            string bitFieldTypeName = "T" + dataItem.DataType.ToString();
                            if (!b4.ContainsTypeName(bitFieldTypeName))
                            {
                                int length = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
                                CreateBitFieldType2(bitFieldTypeName, typeName, length, null);
                            }
                            return bitFieldTypeName;
                        }
                        else
                        {
                            // With bit descriptions, each call creates a new numbered bitfield,
                            // because the component names and texts depend on the item.
                            string bitFieldTypeName = "IOType_" + ioTypeCount++;
                            int length = GsdmlDeviceDescriptionConverter.GetDataTypeBitLength(dataItem);
                            CreateBitFieldType2(bitFieldTypeName, typeName, length, dataItem.BitDataItem);
                            return bitFieldTypeName;
                        }
                    }
                case DataItemTypeEnumT.Float32:
                case DataItemTypeEnumT.Float64:
                    typeName = GetIecType(dataItem.DataType);
                    return typeName;
                case DataItemTypeEnumT.VisibleString:
                    typeName = string.Format("std:STRING({0})", dataItem.Length);
                    return typeName;
                case DataItemTypeEnumT.OctetString:
                    // The builder hands out a fresh name for the given prefix, so each OctetString
                    // gets its own array type.
                    string arrayTypeName = b4.GetNewUniqueTypeName("TARRAY_");
                    if (dataItem.UseAsBits)
                    {
                        string typeNameBitfield = b4.GetNewUniqueTypeName("TBITFIELD_");
                        // With UseAsBits, each array element is an 8-bit bitfield over BYTE,
                        // referenced through the local prefix. Bounds run from 0 to Length - 1, so
                        // a Length of 4 gives elements 0 to 3.
                        CreateBitFieldType2(typeNameBitfield, "std:BYTE", 8, null);
                        b4.AddArrayType(arrayTypeName, GsdmlDeviceDescriptionConverter.PREFIX_LOCAL + ":" + typeNameBitfield, 0, dataItem.Length - 1);
                    }
                    else
                        b4.AddArrayType(arrayTypeName, "std:BYTE", 0, dataItem.Length - 1);
                    return arrayTypeName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Holds two UDINT components, sec and fraction, with the same layout and string
        /// identifiers as the network time struct built below.
        /// </summary>
        private string CreateNetworkTimeDiff()
        {
            string typeName = Type_NetworkTimeDiff;
            IBuilderStructType strt = builder.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("NetworkTime_sec", "sec");
            strt.AddComponent("sec", "std:UDINT", null, strRefMS);
            IBuilderStringRef strRefFraction = textFactory.GetStringRef("NetworkTime_fraction", "fraction");
            strt.AddComponent("fraction", "std:UDINT", null, strRefFraction);
            return typeName;
        }

        private string CreateNetworkTime()
        {
            string typeName = Type_NetworkTime;
            IBuilderStructType strt = builder.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("NetworkTime_sec", "sec");
            strt.AddComponent("sec", "std:UDINT", null, strRefMS);
            IBuilderStringRef strRefFraction = textFactory.GetStringRef("NetworkTime_fraction", "fraction");
            strt.AddComponent("fraction", "std:UDINT", null, strRefFraction);
            return typeName;
        }

        /// <summary>
        /// Holds a single UDINT ms component; CreateTimeOfDay builds the same layout under another
        /// name.
        /// </summary>
        private string CreateTimeDiff()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_TimeDiff;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("TimeOfDay_ms", "ms");
            strt.AddComponent("ms", "std:UDINT", null, strRefMS);
            return typeName;
        }

        /// <summary>
        /// Adds a UINT days component after ms; the time-of-day-with-date struct has the same
        /// layout.
        /// </summary>
        private string CreateTimeDiffWithDate()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_TimeDiffDate;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("TimeOfDay_ms", "ms");
            strt.AddComponent("ms", "std:UDINT", null, strRefMS);
            IBuilderStringRef strRefDays = textFactory.GetStringRef("TimeOfDay_days", "days");
            strt.AddComponent("days", "std:UINT", null, strRefDays);
            return typeName;
        }

        private string CreateTimeOfDay()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_TimeOfDay;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("TimeOfDay_ms", "ms");
            strt.AddComponent("ms", "std:UDINT", null, strRefMS);
            return typeName;
        }

        private string CreateTimeOfDayWithDate()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_TimeOfDayDate;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRefMS = textFactory.GetStringRef("TimeOfDay_ms", "ms");
            strt.AddComponent("ms", "std:UDINT", null, strRefMS);
            IBuilderStringRef strRefDays = textFactory.GetStringRef("TimeOfDay_days", "days");
            strt.AddComponent("days", "std:UINT", null, strRefDays);
            return typeName;
        }

        /// <summary>
        /// Holds ms as UINT, then min, hours, days, months and years as USINT each, in that order.
        /// </summary>
        private string CreateDate()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_Date;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRef1 = textFactory.GetStringRef("Date_ms", "ms");
            strt.AddComponent("ms", "std:UINT", null, strRef1);
            IBuilderStringRef strRef2 = textFactory.GetStringRef("Date_min", "min");
            strt.AddComponent("min", "std:USINT", null, strRef2);
            IBuilderStringRef strRef3 = textFactory.GetStringRef("Date_hours", "hours");
            strt.AddComponent("hours", "std:USINT", null, strRef3);
            IBuilderStringRef strRef4 = textFactory.GetStringRef("Date_days", "days");
            strt.AddComponent("days", "std:USINT", null, strRef4);
            IBuilderStringRef strRef5 = textFactory.GetStringRef("Date_months", "months");
            strt.AddComponent("months", "std:USINT", null, strRef5);
            IBuilderStringRef strRef6 = textFactory.GetStringRef("Date_years", "years");
            strt.AddComponent("years", "std:USINT", null, strRef6);
            return typeName;
        }

        /// <summary>
        /// Holds the value as REAL followed by a Status byte.
        /// </summary>
        private string CreateTypeFloat32Unsigned8()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_Float32Unsigned8;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRef1 = textFactory.GetStringRef("StructValue", "Value");
            strt.AddComponent("Value", "std:REAL", null, strRef1);
            IBuilderStringRef strRef2 = textFactory.GetStringRef("StructStatus", "Status");
            strt.AddComponent("Status", "std:BYTE", null, strRef2);
            return typeName;
        }

        /// <summary>
        /// Holds the value and the status as one BYTE each.
        /// </summary>
        private string CreateTypeUnsigned8Unsigned8()
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = Type_Unsigned8Unsigned8;
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRef1 = textFactory.GetStringRef("StructValue", "Value");
            strt.AddComponent("Value", "std:BYTE", null, strRef1);
            IBuilderStringRef strRef2 = textFactory.GetStringRef("StructStatus", "Status");
            strt.AddComponent("Status", "std:BYTE", null, strRef2);
            return typeName;
        }

        /// <summary>
        /// Builds a trailer struct of a Status byte followed by a CRC byte array. The 4-byte
        /// trailer uses a 3-byte CRC (bounds 0 to 2) and the 5-byte trailer a 4-byte CRC (bounds 0
        /// to 3), so 1 + 3 and 1 + 4 match the trailer sizes. This method adds the struct without
        /// checking whether it already exists; TryGetBaseType makes that check before calling.
        /// </summary>
        internal string CreateTypeFMessageTrailer(DataItemTypeEnumT type)
        {
            IBuilder4 b4 = builder as IBuilder4;
            string typeName = string.Empty;
            switch (type)
            {
                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    typeName = Type_F_MessageTrailer4Byte;
                    break;
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    typeName = Type_F_MessageTrailer5Byte;
                    break;
            }
            
            IBuilderStructType strt = b4.AddStructType(typeName);
            IBuilderStringRef strRefStatus = textFactory.GetStringRef("f_message_status", "Status");
            strt.AddComponent("Status", "std:BYTE", null, strRefStatus);

            //Create array - CRC area
            IBuilderStringRef strRefCRC = textFactory.GetStringRef("f_message_crc", "CRC");
            switch (type)
            {
                case DataItemTypeEnumT.F_MessageTrailer4Byte:
                    // The CRC array types are shared between trailers and are added only once.
                    if (!b4.ContainsTypeName(Type_F_Message3ByteCRC))
                        b4.AddArrayType(Type_F_Message3ByteCRC, "std:BYTE", 0, 2);
                    strt.AddComponent("CRC", Type_F_Message3ByteCRC, null, strRefCRC);
                    break;
                case DataItemTypeEnumT.F_MessageTrailer5Byte:
                    if (!b4.ContainsTypeName(Type_F_Message4ByteCRC))
                        b4.AddArrayType(Type_F_Message4ByteCRC, "std:BYTE", 0, 3);
                    strt.AddComponent("CRC", Type_F_Message4ByteCRC, null, strRefCRC);
                    break;
            }
            return typeName;
        }

        /// <summary>
        /// Maps the numeric GSDML types to IEC names, for example Integer16 to std:INT and
        /// Unsigned32 to std:UDINT. Any other type yields an empty string.
        /// </summary>
        internal static string GetIecType(DataItemTypeEnumT type)
        {
            switch (type)
            {
                case DataItemTypeEnumT.Integer8:
                    return "std:SINT";
                case DataItemTypeEnumT.Integer16:
                    return "std:INT";
                case DataItemTypeEnumT.Integer32:
                    return "std:DINT";
                case DataItemTypeEnumT.Integer64:
                    return "std:LINT";
                case DataItemTypeEnumT.Unsigned8:
                    return "std:USINT";
                case DataItemTypeEnumT.Unsigned16:
                    return "std:UINT";
                case DataItemTypeEnumT.Unsigned32:
                    return "std:UDINT";
                case DataItemTypeEnumT.Unsigned64:
                    return "std:ULINT";
                case DataItemTypeEnumT.Float32:
                    return "std:REAL";
                case DataItemTypeEnumT.Float64:
                    return "std:LREAL";
                default:
                    return string.Empty;
            }
        }

        private IBuilderStructType CreateBitStruct(string typeName, int length, IODataTDataItemBitDataItem[] bitItems)
        {
            IBuilderStructType bitSt = builder.AddStructType(typeName);
            List<string> lstComponentNames = new List<string>();
            for (int i = 0; i < length; i++)
            {
                IODataTDataItemBitDataItem item = Array.Find(bitItems, delegate(IODataTDataItemBitDataItem match) { return match.BitOffset == i; });
                string strItem = null;
                IBuilderStringRef strRef= null;
                if (item != null)
                {
                    strItem = textFactory.CreateIOName(item.TextId);
                    if (!string.IsNullOrEmpty(strItem))
                    {
                        string uniqueItem = strItem;
                        int j = 0;
                        while (lstComponentNames.Contains(uniqueItem))
                        {
                            j++;
                            uniqueItem = strItem + j;
                        }
                        strItem = uniqueItem;
                        lstComponentNames.Add(strItem);
                    }
                    strRef = textFactory.CreateStringRef(item);
                }
                if (strRef == null)
                {
                    strItem = string.Format("Bit{0}", i);
                    strRef = textFactory.GetStringRef(strItem, strItem);
                }
                //Var components have to use "std:BIT" instead of "std:BOOL"
                IBuilderComponent c = bitSt.AddComponent(strItem, "std:BIT", null, strRef);
                if (item == null && c is IBuilderComponent2)
                {
                    IBuilderComponent2 c2 = c as IBuilderComponent2;
                    c2.SetAttributeOfflineAccess(AccessRight.None);
                }
            }
            return bitSt;
        }

        /// <summary>
        /// Adds a bitfield over baseType with one BOOL component for each bit from 0 to length - 1.
        /// A bit with a description at its offset is named from its text, made unique with a
        /// numeric suffix, and gets that item's string ref. Every other bit is named BitN, with a
        /// string ref of the same name.
        /// </summary>
        private IBuilderBitfieldType CreateBitFieldType2(string name, string baseType, int length, IODataTDataItemBitDataItem[] bitItems)
        {
            IBuilderBitfieldType bitfield = builder.AddBitfieldType(name, baseType);
            List<string> lstComponentNames = new List<string>();
            for (int i = 0; i < length; i++)
            {
                string strItem = null;
                IBuilderStringRef strRef = null;
                IODataTDataItemBitDataItem item = null;
                if (bitItems != null)
                {
                    // Only the first description found at an offset is used, and descriptions at
                    // offsets of length or above are never reached.
                    item = Array.Find(bitItems, delegate(IODataTDataItemBitDataItem match) { return match.BitOffset == i; });
                    if (item != null)
                    {
                        strItem = textFactory.CreateIOName(item.TextId);
                        if (!string.IsNullOrEmpty(strItem))
                        {
                            string uniqueItem = strItem;
                            int j = 0;
                            while (lstComponentNames.Contains(uniqueItem))
                            {
                                j++;
                                uniqueItem = strItem + j;
                            }
                            strItem = uniqueItem;
                            lstComponentNames.Add(strItem);
                        }
                        strRef = textFactory.CreateStringRef(item);
                    }
                }
                if (strRef == null)
                {
                    strItem = string.Format("Bit{0}", i);
                    strRef = textFactory.GetStringRef(strItem, strItem);
                }
                //Var components have to use "std:BOOL" instead of "std:BIT" if bitfield basetype is used
                IBuilderComponent c = bitfield.AddComponent(strItem, "std:BOOL", null, strRef);
                // When bit descriptions are given, the undescribed bits get no offline access. In
                // the shared, undescribed bitfields every bit keeps its default access.
                if (bitItems != null && item == null && c is IBuilderComponent2)
                {
                    IBuilderComponent2 c2 = c as IBuilderComponent2;
                    c2.SetAttributeOfflineAccess(AccessRight.None);
                }
            }
            return bitfield;
        }

        private IBuilderBitfieldType CreateBitFieldType(string name, string baseType, int length, IODataTDataItemBitDataItem[] bitItems)
        {
            IBuilderBitfieldType bitfield = builder.AddBitfieldType(name, baseType);
            for (int i = 0; i < length; i++)
            {
                string strItem = string.Format("Bit{0}", i);
                IBuilderStringRef strRef = null;
                if (bitItems != null)
                {
                    var item = Array.Find(bitItems, delegate(IODataTDataItemBitDataItem match) { return match.BitOffset == i; });
                    if (item != null)
                        strRef = textFactory.CreateStringRef(item);
                }
                if (strRef == null)
                    strRef = textFactory.GetStringRef(strItem, strItem);
                bitfield.AddComponent(strItem, "std:BOOL", null, strRef);
            }
            return bitfield;
        }

        private static TypeClass GetTypeClass(DataItemTypeEnumT type)
        {
            switch (type)
            {
                case DataItemTypeEnumT.Integer8:
                    return TypeClass.Sint;
                case DataItemTypeEnumT.Integer16:
                    return TypeClass.Int;
                case DataItemTypeEnumT.Integer32:
                    return TypeClass.Dint;
                case DataItemTypeEnumT.Unsigned8:
                    return TypeClass.Usint;
                case DataItemTypeEnumT.Unsigned16:
                    return TypeClass.Uint;
                case DataItemTypeEnumT.Unsigned32:
                    return TypeClass.Udint;
                case DataItemTypeEnumT.OctetString:
                    return TypeClass.Array_simple;
                default:
                    return TypeClass.Unknown;
            }
        }
    }
}
