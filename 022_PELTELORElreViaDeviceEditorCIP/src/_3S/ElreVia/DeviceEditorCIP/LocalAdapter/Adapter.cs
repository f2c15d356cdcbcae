/*
 * Collects the constants the local adapter editor shares: numeric parameter IDs and ID bases, data
 * element type names, sub-element names, section, interface, device and file keys, and assembly
 * type labels. It also defines a value struct that holds a device's identity fields. The mapping
 * code in this document reads some of them, such as LOCALTYPE_BASEPARAMN and the BASEPARAMN
 * sub-element names it fills when it creates base ParamN parameters.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    /// <summary>
    /// Holds only constants. It is abstract and its constructor is protected, so it cannot be
    /// created directly, and its members are read as LocalAdapterConstants.NAME.
    /// </summary>
    public abstract class LocalAdapterConstants
    {
        /* Parameter IDs */
        public const int PARAMETERID_MODULE_SELECTEDMODULEKEY = 1;
        public const int PARAMETERID_DEVICEINFO = 2;
        /// <summary>
        /// Connection parameters are numbered from PARAMETERID_FIRSTCONNECTION (1001).
        /// PARAMETERID_NUMOFCONNECTIONS sits just before it at 1000, and path IDs start at 2000.
        /// </summary>
        public const int PARAMETERID_NUMOFCONNECTIONS = 1000;
        public const int PARAMETERID_FIRSTCONNECTION = 1001;
        public const int PARAMETERID_FIRSTCONNECTIONPATH = 2000;
        public const int PARAMETERID_MODULE_TMP_CHANNEL = 9999;
        /// <summary>
        /// The module channel and ParamN bases are 10000 apart, so an index added to one base stays
        /// inside its own block for indexes 0 to 9999.
        /// </summary>
        public const int PARAMETERID_MODULE_FIRSTINPUTCHANNEL = 10000;
        public const int PARAMETERID_MODULE_FIRSTOUTPUTCHANNEL = 20000;
        public const int PARAMETERID_MODULE_FIRSTINPUT_PARAMN = 30000;
        public const int PARAMETERID_MODULE_FIRSTOUTPUT_PARAMN = 40000;

        /* DataElement Types */
        public const string LOCALTYPE = "localTypes:";
        /// <summary>
        /// Both values spell out the LOCALTYPE prefix literally instead of building on it, so
        /// editing LOCALTYPE alone leaves them unchanged.
        /// </summary>
        public const string LOCALTYPE_CONNECTION = "localTypes:Connection";
        /// <summary>
        /// AddChannelParamN gives every base ParamN parameter this type name. The three
        /// SUBPARAM_BASEPARAMN names further down are the sub-elements it then fills.
        /// </summary>
        public const string LOCALTYPE_BASEPARAMN = "localTypes:CIPBaseParamN";

        /* sub DataElement Names*/
        public const string SUBPARAM_NAME_IPADDRESS = "IPAddress";
        public const string SUBPARAM_NAME_MACADDRESS = "MACAddress";
        public const string SUBPARAM_NAME_TCPPORT = "TCPPort";
        public const string SUBPARAM_NAME_UDPPORT = "UDPPort";
        public const string SUBPARAM_NAME_VENDORNAME = "VendorName";
        public const string SUBPARAM_NAME_VENDORID = "VendorID";
        public const string SUBPARAM_NAME_PRODUCTNAME = "ProductName";
        public const string SUBPARAM_NAME_PRODUCTCODE = "ProductCode";
        public const string SUBPARAM_NAME_MAJORREVISION = "MajorRevision";
        public const string SUBPARAM_NAME_MINORREVISION = "MinorRevision";
        public const string SUBPARAM_CONNECTION_NUMBER = "ConnectionNumber";
        public const string SUBPARAM_CONNECTION_TRIGGER = "TriggerTransport";
        public const string SUBPARAM_CONNECTION_PARAMETERS = "ConnectionParameters";
        public const string SUBPARAM_CONNECTION_OTRPI = "OTRPI";
        public const string SUBPARAM_CONNECTION_TORPI = "TORPI";
        public const string SUBPARAM_CONNECTION_TOSIZE = "TOSize";
        public const string SUBPARAM_CONNECTION_OTSIZE = "OTSize";
        public const string SUBPARAM_CONNECTION_TARGETCONFIGSIZE = "TargetConfigSize";
        public const string SUBPARAM_CONNECTION_PATHSIZE = "ConnectionPathSize";
        public const string SUBPARAM_BASEPARAMN_READONLY = "ReadOnly";
        public const string SUBPARAM_BASEPARAMN_BITSIZE = "BitSize";
        public const string SUBPARAM_BASEPARAMN_DATASIZE = "DataSize";

        /* Sections */
        public const string PARAM_SECTION_DEVICEPARAMETERS = "DeviceParamters";
        public const string PARAM_SECTION_DEVICECONNECTIONS = "Connections";

        /* heading of mapping channels name */
        public const string PREFIX_COMMON = "Common";

        /* interface setting Constants */
        public const string INTERFACE_EDS = "EDS";

        /* Device Constants */
        public const string ADAPTER_DEVICE = "Adapter";

        /* EDS Constants */
        public const string EDSTYPE_MODULE = "Module";
        public const string EDSTYPE_CHASSIS = "Chassis";
        public const string FILEKEY_CHASSIS_EDS = "Common.File.EDS.Adapter.Chassis";
        public const string FILEKEY_MODULE_EDS = "Common.File.EDS.Adapter.Module";

        /* Assembly Types */
        public const string ASSEMBLYTYPE_INPUT = "Input Assembly";
        public const string ASSEMBLYTYPE_OUTPUT = "Output Assembly";

        public const string DeviceDescriptionConverterError = "DeviceDescriptionConverterError";
        public const string ImportError = "ImportError";

        protected LocalAdapterConstants()
        {
        }
    }

    /// <summary>
    /// A plain value type, so assignment copies all seven fields. A default instance has null
    /// strings and zero numbers.
    /// </summary>
    public struct DeviceInformation
    {
        public string VendorName;
        public UInt16 VendorID;
        public UInt16 DeviceType;
        public UInt16 ProductCode;
        public string ProductName;
        public UInt16 MajorRevision;
        public UInt16 MinorRevision;

        /// <summary>
        /// The parameters share the field names, so each assignment needs this. to reach the field
        /// rather than the parameter.
        /// </summary>
        public DeviceInformation(string VendorName, UInt16 VendorID, UInt16 DeviceType, UInt16 ProductCode, string ProductName, UInt16 MajorRevision, UInt16 MinorRevision)
        {
            this.VendorName = VendorName;
            this.VendorID = VendorID;
            this.DeviceType = DeviceType;
            this.ProductCode = ProductCode;
            this.ProductName = ProductName;
            this.MajorRevision = MajorRevision;
            this.MinorRevision = MinorRevision;
        }
    }
}
