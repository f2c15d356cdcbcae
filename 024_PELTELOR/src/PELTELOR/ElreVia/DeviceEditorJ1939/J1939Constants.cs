/*
 * Holds the numeric ids and string names for J1939 connector parameters, module types, local type
 * names, and the parameter structures of PGs and signals. The class is abstract with a protected
 * constructor, so it serves only as a holder of static values. J1939EditorFactory compares
 * MANAGER_TYPE and DEVICE_TYPE with a connector's ModuleType. J1939DeviceConnectorEditor reads
 * ECU_LOCALDEVICE from a connector's host parameter set.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public abstract class J1939Constants
    {
        protected J1939Constants(){}

        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the values at run
        /// time instead of copying them in at compile time.
        /// </summary>
        public static readonly int      MANAGER_TYPE = 24;
        public static readonly int      DEVICE_TYPE = 25;
        
        // the database parameter
        public static readonly long     MANAGER_DATABASE_NAME = 0;

        //ECU params
        public static readonly long     ECU_PREFERRED_ADDRESS = 0;
        /// <summary>
        /// The ids 1, 2, 4 and 5 follow ECU_PREFERRED_ADDRESS, and id 3 is not listed here.
        /// </summary>
        public static readonly long     ECU_NAME = 1;
        public static readonly long     ECU_LOCALDEVICE = 2;
        public static readonly long     ECU_SUPERVISION_ENABLED = 4;
        public static readonly long     ECU_SUPERVISION_LIFETIME = 5;

        //types
        public static readonly string   TYPE_NAMESPACE = "localTypes";
        public static readonly string   BITFIELD_TYPE_PREFIX = "TBitField";
        public static readonly string   BYTEARRAY_TYPE_PREFIX = "TByteArray";

        /// <summary>
        /// FIRST_TXPG_OFFLINE_ID equals this id plus PG_OFFSET: 16777216 + 4096 = 16781312.
        /// </summary>
        public static readonly long     NUMBER_OF_TXPGs_ID = 16777216; //0x01000000  
        public static readonly long     FIRST_TXPG_OFFLINE_ID = 16781312; //0x01001000
        /// <summary>
        /// Stepping from FIRST_TXPG_OFFLINE_ID by PG_OFFSET reaches this id after 4094 steps, since
        /// (33550336 - 16781312) / 4096 = 4094.
        /// </summary>
        public static readonly long     LAST_TXPG_OFFLINE_ID = 33550336; //0x01FFF000

        /// <summary>
        /// The Rx ids repeat the Tx layout 16777216 higher: 16777216 + 16777216 = 33554432,
        /// 16781312 + 16777216 = 33558528 and 33550336 + 16777216 = 50327552.
        /// </summary>
        public static readonly long     NUMBER_OF_RXPGs_ID = 33554432; //0x02000000
        public static readonly long     FIRST_RXPG_OFFLINE_ID = 33558528; //0x02001000
        public static readonly long     LAST_RXPG_OFFLINE_ID = 50327552; //0x02FFF000

        /// <summary>
        /// The step between offline PG ids, 1024 times SIGNAL_OFFSET (4096 / 4).
        /// </summary>
        public static readonly long     PG_OFFSET = 4096;//0x00001000;

        public static readonly long     SIGNAL_OFFSET = 4; //0x00000004;
        
        // offline PG params
        public static readonly string   PG_OFFLINE_PARAMS_TYPE = "PG_Offline_Params";
        public static readonly string   PG_OFFLINE_NAME = "PGNName";
        public static readonly string   PG_OFFLINE_DESC = "PGNDescription";

        // online PG params
        public static readonly string   PG_ONLINE_PARAMS_TYPE = "PG_Online_Params";
        public static readonly string   PG_ONLINE_PGN = "PGN";
        public static readonly string   PG_ONLINE_LENGTH = "Length";
        // PG p2p params
        public static readonly string   PG_P2PONLINE_PARAMS_TYPE = "PG_P2POnline_Params";
        /// <summary>
        /// These hold the same strings as PG_ONLINE_PGN and PG_ONLINE_LENGTH; only the parameter
        /// type name differs between the two sets.
        /// </summary>
        public static readonly string   PG_P2PONLINE_PGN = "PGN";
        public static readonly string   PG_P2PONLINE_LENGTH = "Length";
        public static readonly string   PG_P2PONLINE_SOURCEADDRESS = "SourceAddress";
        // Tx PG params
        public static readonly string   PG_TRANSMISSION_TYPE = "PG_Transmission_Params";
        public static readonly string   PG_TRANSMISSION_PRIORITY = "Priority";
        public static readonly string   PG_TRANSMISSION_TRANS_MODE = "TransmissionMode";
        public static readonly string   PG_TRANSMISSION_CYCLETIMEFACTOR = "CycleTimeFactor";
        public static readonly string   PG_TRANSMISSION_DEST_ADDRESS = "DestinationAddress";

        // offline Signal params
        public static readonly string   SIGNAL_OFFLINE_PARAMS_TYPE = "Signal_Offline_Params";
        public static readonly string   SIGNAL_OFFLINE_SPN = "SPN";
        public static readonly string   SIGNAL_OFFLINE_SPNNAME = "Name";
        public static readonly string   SIGNAL_OFFLINE_DESC = "Description";
        public static readonly string   SIGNAL_OFFLINE_UNIT = "Unit";
        public static readonly string   SIGNAL_OFFLINE_MIN = "Min";
        public static readonly string   SIGNAL_OFFLINE_MAX = "Max";

        // Signal offset (id offset equals hex offset for 4 bit param values)
        public static readonly long     PGSIGNAL_OFFSET = 16; //0x00000010

        // Signal online params
        public static readonly string   SIGNAL_ONLINE_PARAMS_TYPE = "Signal_Online_Params";
        public static readonly string   SIGNAL_ONLINE_BITSIZE = "BitSize"; 
        public static readonly string   SIGNAL_ONLINE_BITPOS = "BitPos";
        public static readonly string   SIGNAL_CONVERT32_PARAMS_TYPE = "Signal_Convert_Params_32";
        public static readonly string   SIGNAL_CONVERT64_PARAMS_TYPE = "Signal_Convert_Params_64";
        public static readonly string   SIGNAL_CONVERT_FLAGS = "Flags";
        public static readonly string   SIGNAL_CONVERT_RAWDATATYPE = "RAWType";
        public static readonly string   SIGNAL_CONVERT_DATATYPE = "SignalType";
        public static readonly string   SIGNAL_CONVERT_PSIGVALUE = "pSigValue";
        public static readonly string   SIGNAL_CONVERT_SCALING = "Scaling";
        public static readonly string   SIGNAL_CONVERT_OFFSET = "Offset";
    }
}
