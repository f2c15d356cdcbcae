using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Represents an DeviceNetBridge connection.
    /// </summary>
    public class DeviceNetConnection
    {
        /// <summary>
        /// this enum defines the type of device net connection
        /// </summary>
        [Flags()]
        public enum ConnectionType
        {
            POLLED = 1,
            STROBED = 2,
            COS = 4,
            CYCLIC = 8,
            MULTICAST_POLL = 16
        };

        /// <summary>
        /// defines the action to be executed, if a watchdog timeout occurs
        /// </summary>
        public enum WatchdogTimeoutAction : byte
        {
            TRANSITION_TO_TIMEOUT = 0,
            AUTO_DELETE = 1,
            AUTO_RESET = 2,
            DEFERRED_DELETE = 3
        }

        /// <summary>
        /// holds information about COS and Cyclic connection
        /// </summary>
        public struct COSCyclicSettings
        {
            /// <summary>
            /// defines if this is an acknowledged connection?
            /// </summary>
            public bool bAcknowledgedConnection;

            /// <summary>
            /// defines the time out in ms after which a timeout condition for the acknowledgement occurs
            /// </summary>
            public UInt16 usTimeout;

            /// <summary>
            /// defines the ignore time in ms after which the connection transits
            /// from COS/Cyclic to Cyclic
            /// </summary>
            public UInt16 usInhibitTime;
        }


        /// <summary>
        /// stores the RPI value for the connection
        /// </summary>
        public UInt32 uiRPI = 75;
        /// <summary>
        /// defines the type of the connection
        /// </summary>
        private ConnectionType eType = ConnectionType.CYCLIC;
        /// <summary>
        /// Holds the settings for the COS/Cyclic connection type
        /// </summary>
        public COSCyclicSettings CoSCyclicSettings;
        /// <summary>
        /// Defines which connection type this connection is backward compatible to.
        /// This field also defines the possible connection points in the device
        /// </summary>
        public ConnectionType eCompatibilityField = ConnectionType.POLLED | ConnectionType.STROBED |
            ConnectionType.COS | ConnectionType.CYCLIC | ConnectionType.MULTICAST_POLL; // Set all bits for initialialisation
        /// <summary>
        /// defines the action to execute, if a watchdog timeout occurres
        /// </summary>
        public WatchdogTimeoutAction eTimeoutAction;
        /// <summary>
        /// defines if the input object is used
        /// </summary>
        public bool bInputEnabled;
        /// <summary>
        /// defines the input object for this connection
        /// </summary>
        public DeviceNetIOEntry InputObject;
        /// <summary>
        /// defines if the output object is used
        /// </summary>
        public bool bOutputEnabled;
        /// <summary>
        /// defines the output object for this connection
        /// </summary>
        public DeviceNetIOEntry OutputObject;

        /// <summary>
        /// defines if the output bit should be used for strobed connections
        /// </summary>
        public bool bUseOutputBit;

        /// <summary>
        /// Gets or sets the connection type
        /// </summary>
        public ConnectionType Type
        {
            get { return eType; }
            set { eType = value; }
        }

        /// <summary>
        /// Returns the configuration type setting for the protocol
        /// </summary>
        public byte ConfigType
        {
            get
            {
                // Only COS and Cyclic have an acknowledged variant; every other type goes out as
                // its flag value, e.g. POLLED gives 1 and STROBED gives 2.
                if (eType == ConnectionType.COS || eType == ConnectionType.CYCLIC)
                {
                    if (CoSCyclicSettings.bAcknowledgedConnection)
                    {
                        // Acknowledged COS is encoded as 0x10 and acknowledged Cyclic as 0x20,
                        // values outside the five flag bits, so the setter can tell them apart
                        // from plain types.
                        if (eType == ConnectionType.COS)
                            return 0x10;
                        else
                            return 0x20;
                    }
                    else
                        return (byte)eType;
                }
                else
                    return (byte)eType;
            }
            set
            {
                // Inverse of the getter: 0x10 and 0x20 restore the type plus the acknowledged
                // flag, any other byte is cast straight to a type and clears the flag, so
                // ConfigType round-trips for the values the getter produces.
                switch (value)
                {
                    case 0x10:
                        eType = ConnectionType.COS;
                        CoSCyclicSettings.bAcknowledgedConnection = true;
                        break;
                    case 0x20:
                        eType = ConnectionType.CYCLIC;
                        CoSCyclicSettings.bAcknowledgedConnection = true;
                        break;
                    default:
                        // No range check here: a byte such as 3 becomes POLLED|STROBED, which
                        // ToString then reports as "unknown".
                        eType = (ConnectionType)value;
                        CoSCyclicSettings.bAcknowledgedConnection = false;
                        break;
                }
            }
        }

        /// <summary>
        /// extracts the connection information from the given eds file entry
        /// </summary>
        /// <param name="stLine">the line to be parsed</param>
        /// <param name="IOInfoSection">the eds file to search</param>
        /// <returns>true, if the line could be parsed; otherwise false.</returns>
        public bool ParseConnectionLine(string stLine, CIPEDSFile.IOInfoSection IOInfoSection)
        {
            // Fields are read by position: 0 is the compatibility mask, 1 the input key, 2 the
            // output key; the method returns true only once the third field is reached.
            string[] stStrings = CIPHelper.SplitLine(stLine);

            int iCurIndex = 0;
            System.Globalization.NumberStyles numstyle = System.Globalization.NumberStyles.None;
            foreach (string stString in stStrings)
            {
                // Lower-casing first lets "0X1F" and "0x1f" both be taken as hex after the prefix
                // is stripped.
                string stCurString = stString.Trim().ToLowerInvariant();
                if (stCurString.StartsWith("0x"))
                {
                    numstyle = System.Globalization.NumberStyles.HexNumber;
                    stCurString = stCurString.Replace("0x", "");
                }
                else
                {
                    numstyle = System.Globalization.NumberStyles.Integer;
                }
                switch (iCurIndex)
                {
                    case 0:
                        {
                            UInt16 usValue = 0;
                            // A failed parse leaves 0, so an unreadable first field yields an
                            // empty compatibility mask rather than an error.
                            UInt16.TryParse(stCurString, numstyle, null, out usValue);
                            // Only the five defined connection flags are kept, e.g. 0xFF becomes
                            // 0x1F.
                            usValue &= 0x1F;
                            eCompatibilityField = (ConnectionType)usValue;
                        }
                        break;
                    case 1:
                        {
                            UInt16 usValue = 0;
                            if (UInt16.TryParse(stCurString, numstyle, null, out usValue))
                            {
                                // The lookup runs only on a numeric key; otherwise InputObject
                                // keeps whatever it held before the call.
                                InputObject = IOInfoSection.GetInputByKey(usValue);
                            }
                            // The enabled flag follows the lookup, so an unknown key leaves the
                            // input disabled.
                            bInputEnabled = (InputObject != null);
                        }
                        break;
                    case 2:
                        {
                            UInt16 usValue = 0;
                            if (UInt16.TryParse(stCurString, numstyle, null, out usValue))
                            {
                                OutputObject = IOInfoSection.GetOutputByKey(usValue);
                            }
                            bOutputEnabled = (OutputObject != null);
                            // Returning here ignores any fields after the third.
                            return true;
                        }
                }
                iCurIndex++;
            }
            // Fewer than three fields means the line is rejected, with the fields that were read
            // already applied.
            return false;
        }


        /// <summary>
        /// Fills the own data with the data from the original
        /// </summary>
        /// <param name="original">the original to take the data from</param>
        public void Clone(DeviceNetConnection original)
        {
            uiRPI = original.uiRPI;
            eType = original.eType;
            // COSCyclicSettings is a struct, so this assignment copies its values.
            CoSCyclicSettings = original.CoSCyclicSettings;
            eCompatibilityField = original.eCompatibilityField;
            eTimeoutAction = original.eTimeoutAction;
            bInputEnabled = original.bInputEnabled;
            // IO entries are copied into new objects so that editing the copy does not change the
            // original's entries.
            if (original.InputObject != null)
            {
                InputObject = new DeviceNetIOEntry();
                InputObject.Clone(original.InputObject);
            }
            else
            {
                InputObject = null;
            }
            bOutputEnabled = original.bOutputEnabled;
            if (original.OutputObject != null)
            {
                OutputObject = new DeviceNetIOEntry();
                OutputObject.Clone(original.OutputObject);
            }
            else
            {
                OutputObject = null;
            }
            bUseOutputBit = original.bUseOutputBit;
        }

        /// <summary>
        /// Gets the connection type as string
        /// </summary>
        /// <returns>the connection type as string</returns>
        public override string ToString()
        {
            switch (eType)
            {
                case ConnectionType.COS: return Strings.CoS;
                case ConnectionType.CYCLIC: return Strings.Cyclic;
                // MULTICAST_POLL and combined flag values have no display name and fall to
                // "unknown".
                case ConnectionType.POLLED: return Strings.Polled;
                case ConnectionType.STROBED: return Strings.BitStrobed;
                default: return "unknown";
            }
        }
    }
}
