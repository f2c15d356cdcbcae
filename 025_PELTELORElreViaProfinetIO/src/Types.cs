/*
 * Registers the struct types that describe Profinet device parameters in a device description
 * builder, and holds the type-name constants they use. Each Add*Type method first checks the
 * builder for its type name, so repeating a call on the same builder adds nothing. It then fetches
 * component captions from the static string-reference factory and adds one struct with fixed
 * components. That factory starts null and must be set through TextFactory before any call that
 * builds a new struct. AddSlaveParameterType adds the diag and identification structs before its
 * own.
 */
using System;

using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Some typenames used by IO/ProfiNet
    /// </summary>
    abstract class Types
    {
        // Stringtable textid factory
        internal static ProfinetIO.Import.StringRefFactory TextFactory 
        {
            // The backing field is static, so assigning here replaces the factory for every later
            // build call in the process. The getter returns whatever was last set, or null before
            // any assignment.
            set { _textIDFactory = value; } 
            get { return _textIDFactory; }
        }

        /// <summary>
        /// GetStringRef dereferences this without a check, so any Add*Type call that builds a new
        /// struct throws NullReferenceException while it is still null.
        /// </summary>
        private static ProfinetIO.Import.StringRefFactory _textIDFactory = null;

        private static IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textIDFactory.CreateStringRef(stIdentifier, stValue);
        }

        /// <summary>
        /// Looks up a caption through the shared factory by identifier, with stValue as its text.
        /// stLanguage is accepted but not forwarded, and every caller here passes string.Empty.
        /// </summary>
        private static IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return _textIDFactory.GetStringRef(stIdentifier, stValue);
        }

        #region String constants

        /// <summary>
        /// The Add*Type methods use these names both as the type to create and as the key for the
        /// ContainsTypeName check. Changing a value therefore changes which existing type counts as
        /// already present.
        /// </summary>
        public static readonly string TIdentificationParameter = "TIdentificationParameter";

        public static readonly string TSlaveParameter = "TSlaveParameter";

        public static readonly string TModuleParameter = "TModuleParameter";

        public static readonly string TParameterRecordData = "TParameterRecordData";

        public static readonly string TF_ParameterRecordData = "TF_ParameterRecordData";

        public static readonly string TVirtualSubmodule = "TVirtualSubmodule";

        public static readonly string TInterfaceSubmodule = "TInterfaceSubmodule";

        public static readonly string TPortSubmodule = "TPortSubmodule";

        public static readonly string TIsochroneMode = "TIsochroneMode";

        public static readonly string TSubmodule = "TSubmodule";

        public static readonly string TSlaveDiag = "TSlaveDiag";

        /// <summary>
        /// io mapping type for a submodule
        /// </summary>
        public static readonly string TVitualSubModuleIOMapping = "TVitualSubModuleIOMapping";

        public static readonly string TMAUTypeEnum = "TMAUTypeEnum";

        public static readonly string TLinkStateDiagnosisEnum = "TLinkStateDiagnosisEnum";

        public static readonly string TRT_Class3Properties = "TRT_Class3Properties";

        public static readonly string TSynchronisationMode = "TSynchronisationMode";

        public static readonly string TSyncRoleEnum = "TSyncRoleEnum";

        public static readonly string TApplicationRelations = "TApplicationRelations";

        public static readonly string TTimingProperties = "TTimingProperties";

        public static readonly string TRT_Class3TimingProperties = "TRT_Class3TimingProperties";

        public static readonly string TMediaRedundancy = "TMediaRedundancy";

        public static readonly string TRTClassEnum = "TRTClassEnum";

        public static readonly string TGeneral = "TGeneral";

        public static readonly string TDiag = "TDiag";

        #endregion

        #region build methods

        /// <summary>
        /// Appends the length in decimal to the record-data base name, e.g. 8 gives
        /// "TParameterRecordData8". A negative length is not rejected, so -1 gives
        /// "TParameterRecordData-1".
        /// </summary>
        public static string BuildParameterRecordDataTypeName(int dataLength)
        {
            return TParameterRecordData + dataLength.ToString();
        }

        /// <summary>
        /// Adds a struct of two std:UINT counters, numInputs and numOutputs, each captioned with
        /// its own name. It wraps the work in an if rather than returning early, with the same
        /// effect when the type exists.
        /// </summary>
        public static void AddVitualSubModuleIOMappingType(IBuilder2 builder)
        {
            if (!builder.ContainsTypeName(TVitualSubModuleIOMapping))
            {
                IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TVitualSubModuleIOMapping);

                IBuilderStringRef descr = GetStringRef(string.Empty, "numInputs", "numInputs");
                structBuilder.AddComponent("numInputs", StdTypes.UInt, null, descr);
                descr = GetStringRef(string.Empty, "numOutputs", "numOutputs");
                structBuilder.AddComponent("numOutputs", StdTypes.UInt, null, descr);
            }
        }

        /// <summary>
        /// Adds a struct with a single std:UDINT Flags field. It returns before touching the string
        /// factory when the type already exists.
        /// </summary>
        public static void AddSlaveDiagParameterType(IBuilder2 builder)
        {
            if (builder.ContainsTypeName(TSlaveDiag))
                return;

            IBuilderStringRef refFlags      = GetStringRef(string.Empty, "Flags", "Flags");

            IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TSlaveDiag);

            structBuilder.AddComponent("Flags", StdTypes.UDInt, null, refFlags);
        }

        /// <summary>
        /// Adds the network identity struct. It holds three 4-byte arrays for IP address, subnet
        /// mask and gateway, a 6-byte array for the MAC address, and a station name string.
        /// </summary>
        public static void AddIdentificationParameterType(IBuilder2 builder)
        {
            if (builder.ContainsTypeName(TIdentificationParameter))
                return;

            IBuilderStringRef refIPAddress      = GetStringRef(string.Empty, "IPAddress", "IP address");
            IBuilderStringRef refSubnetMask     = GetStringRef(string.Empty, "SubnetMask", "Subnet mask");
            IBuilderStringRef refDefaultGateway = GetStringRef(string.Empty, "DefaultGateway", "Default gateway");
            IBuilderStringRef refMACAddress     = GetStringRef(string.Empty, "MACAddress", "MAC address");
            IBuilderStringRef refStationName    = GetStringRef(string.Empty, "StationName", "Station name");

            IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TIdentificationParameter);

            // BuildArrayType(BaseTypes.Byte, 4) yields "std:ARRAY[0..3] OF BYTE"; the element name
            // comes from BaseTypes without the std: prefix. The 6-byte MAC array below becomes
            // [0..5].
            structBuilder.AddComponent("IPAddress", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, refIPAddress);
            structBuilder.AddComponent("SubnetMask", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, refSubnetMask);
            structBuilder.AddComponent("DefaultGateway", StdTypes.BuildArrayType(BaseTypes.Byte, 4), null, refDefaultGateway);
            structBuilder.AddComponent("MACAddress", StdTypes.BuildArrayType(BaseTypes.Byte, 6), null, refMACAddress);
            // Uses the plain StdTypes.String name rather than a BuildStringType result, so no
            // length is attached to the station name.
            structBuilder.AddComponent("StationName", StdTypes.String, null, refStationName);

        }

        /// <summary>
        /// Adds the per-device parameter struct. It holds device and vendor ids, an embedded
        /// identification struct, RT class and VLAN settings, timing values, two boolean capability
        /// flags and data length limits. All fields except the flags and the identification struct
        /// are std:UINT.
        /// </summary>
        public static void AddSlaveParameterType(IBuilder2 builder)
        {
            if (builder.ContainsTypeName(TSlaveParameter))
                return;
            // Ensures TSlaveDiag and TIdentificationParameter exist before this struct is added;
            // the Identification component below refers to TIdentificationParameter by name. Both
            // callees repeat the same check, so these outer checks only save a call.
            if (!builder.ContainsTypeName(TSlaveDiag))
                AddSlaveDiagParameterType(builder);
            if (!builder.ContainsTypeName(TIdentificationParameter))
                AddIdentificationParameterType(builder);

            IBuilderStringRef refDeviceId = GetStringRef(string.Empty, "DeviceId", "DeviceId");
            IBuilderStringRef refVendorId = GetStringRef(string.Empty, "VendorId", "VendorId");
            IBuilderStringRef refIdentification = GetStringRef(string.Empty, "Identification", "Identification");
            IBuilderStringRef refRTClass = GetStringRef(string.Empty, "RTClass", "RT Class");
            IBuilderStringRef refVLANID = GetStringRef(string.Empty, "VLANID", "VLAN ID");
            IBuilderStringRef refVLANPriority = GetStringRef(string.Empty, "VLANPRIORITY", "VLAN Priority");
            IBuilderStringRef refSendClock = GetStringRef(string.Empty, "SendClock", "Send clock");
            IBuilderStringRef refReductionRatio = GetStringRef(string.Empty, "ReductionRatio", "Reduction ratio");
            IBuilderStringRef refWatchdogInterval = GetStringRef(string.Empty, "WatchdogInterval", "Watchdog interval");
            IBuilderStringRef refMultipleWriteSup = GetStringRef(string.Empty, "MultipleWriteSupported", "Multiple write supported");
            IBuilderStringRef refIOXSRequired = GetStringRef(string.Empty, "IOXSRequired", "IOXS required");
            IBuilderStringRef refMaxInputLen = GetStringRef(string.Empty, "MaxInputLength", "Maximum input length");
            IBuilderStringRef refMaxOutputLen = GetStringRef(string.Empty, "MaxOutputLength", "Maximum output length");
            IBuilderStringRef refMaxDataLen = GetStringRef(string.Empty, "MaxDataLength", "Maximum data length");
            IBuilderStringRef refMinDevInterval = GetStringRef(string.Empty, "MinDeviceInterval", "Minimum interval for sending cyclic IO data");
            IBuilderStringRef refObjUUIDInst = GetStringRef(string.Empty, "ObjectUUID_LocalIndex", "Instance of the object UUID");

            IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TSlaveParameter);

            structBuilder.AddComponent("DeviceId", StdTypes.UInt, null, refDeviceId);
            structBuilder.AddComponent("VendorId", StdTypes.UInt, null, refVendorId);
            // The component type is the struct name itself, not a std: type.
            // AddIdentificationParameterType must therefore have run on this builder first.
            structBuilder.AddComponent("Identification", TIdentificationParameter, null, refIdentification);
            structBuilder.AddComponent("RTClass", StdTypes.UInt, null, refRTClass);
            structBuilder.AddComponent("VLANID", StdTypes.UInt, null, refVLANID);
            structBuilder.AddComponent("VLANPriority", StdTypes.UInt, null, refVLANPriority);
            structBuilder.AddComponent("SendClock", StdTypes.UInt, null, refSendClock);
            structBuilder.AddComponent("ReductionRatio", StdTypes.UInt, null, refReductionRatio);
            structBuilder.AddComponent("WatchdogInterval", StdTypes.UInt, null, refWatchdogInterval);
            structBuilder.AddComponent("MultipleWriteSupported", StdTypes.Bool, null, refMultipleWriteSup);
            structBuilder.AddComponent("IOXSRequired", StdTypes.Bool, null, refIOXSRequired);
            structBuilder.AddComponent("MaxInputLength", StdTypes.UInt, null, refMaxInputLen);
            structBuilder.AddComponent("MaxOutputLength", StdTypes.UInt, null, refMaxOutputLen);
            structBuilder.AddComponent("MaxDataLength", StdTypes.UInt, null, refMaxDataLen);
            structBuilder.AddComponent("MinDeviceInterval", StdTypes.UInt, null, refMinDevInterval);
            structBuilder.AddComponent("ObjectUUID_LocalIndex", StdTypes.UInt, null, refObjUUIDInst);
        }

        /// <summary>
        /// Adds the safety parameter record struct: a CRC, an index and a transfer sequence as
        /// std:UINT, plus a 16-byte FParameter array.
        /// </summary>
        public static void AddF_ParameterRecordDataType(IBuilder2 builder)
        {
            if (builder.ContainsTypeName(TF_ParameterRecordData))
                return;

            IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TF_ParameterRecordData);
            IBuilderStringRef refIdx = GetStringRef(string.Empty, "Index", "Index");
            IBuilderStringRef refTrSeq = GetStringRef(string.Empty, "TransferSequence", "Transfer sequence");
            IBuilderStringRef refCrc = GetStringRef(string.Empty, "FParamDescCRC", "FParamDescCRC");
            IBuilderStringRef refParam = GetStringRef(string.Empty, "FParameter", "FParameter");


            // Components are added as FParamDescCRC, Index, TransferSequence, FParameter,
            // independent of the order the captions were fetched in.
            structBuilder.AddComponent("FParamDescCRC", StdTypes.UInt, null, refCrc);
            structBuilder.AddComponent("Index", StdTypes.UInt, null, refIdx);
            structBuilder.AddComponent("TransferSequence", StdTypes.UInt, null, refTrSeq);
            // Gives "std:ARRAY[0..15] OF BYTE". The same string serves as the component type and
            // as the type of the value type created for it.
            string baseType = StdTypes.BuildArrayType(BaseTypes.Byte, 16);
            IBuilderValueType valueType = ((IBuilder)builder).CreateValueType(baseType);
            // Within this file, only this component and IsochroneModeRequired pass a value type
            // instead of null. This one gets no default value.
            structBuilder.AddComponent("FParameter", baseType, valueType, refParam);

        }

        /// <summary>
        /// Adds the isochronous timing struct: three std:UINT T_DC values, three std:UDINT T_IO
        /// values and one boolean flag.
        /// </summary>
        public static void AddIsochroneModeType(IBuilder2 builder)
        {
            if (builder.ContainsTypeName(TIsochroneMode))
                return;
            IBuilderStringRef refBase = GetStringRef(string.Empty, "T_DC_Base", "T_DC_Base");
            IBuilderStringRef refMin = GetStringRef(string.Empty, "T_DC_Min", "T_DC_Min");
            IBuilderStringRef refMax = GetStringRef(string.Empty, "T_DC_Max", "T_DC_Max");
            IBuilderStringRef refIOBase = GetStringRef(string.Empty, "T_IO_Base", "T_IO_Base");
            IBuilderStringRef refIn = GetStringRef(string.Empty, "T_IO_InputMin", "T_IO_InputMin");
            IBuilderStringRef refOut = GetStringRef(string.Empty, "T_IO_OutputMin", "T_IO_OutputMin");
            IBuilderStringRef refModeReq = GetStringRef(string.Empty, "IsochroneModeRequired", "Isochrone mode required");

            IBuilderStructType structBuilder = ((IBuilder)builder).AddStructType(TIsochroneMode);
            structBuilder.AddComponent("T_DC_Base", StdTypes.UInt, null, refBase);
            structBuilder.AddComponent("T_DC_Min", StdTypes.UInt, null, refMin);
            structBuilder.AddComponent("T_DC_Max", StdTypes.UInt, null, refMax);
            structBuilder.AddComponent("T_IO_Base", StdTypes.UDInt, null, refIOBase);
            structBuilder.AddComponent("T_IO_InputMin", StdTypes.UDInt, null, refIn);
            structBuilder.AddComponent("T_IO_OutputMin", StdTypes.UDInt, null, refOut);
            // The flag gets an explicit default of "false" through its own value type, while the
            // numeric components carry no default.
            IBuilderValueType vtBool = ((IBuilder)builder).CreateValueType(StdTypes.Bool);
            vtBool.SetDefaultValue("false");
            structBuilder.AddComponent("IsochroneModeRequired", StdTypes.Bool, vtBool, refModeReq);
        }
        #endregion

    }
}
