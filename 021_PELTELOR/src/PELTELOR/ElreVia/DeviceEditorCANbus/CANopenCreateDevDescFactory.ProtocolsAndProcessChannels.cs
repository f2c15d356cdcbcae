using System;
using System.Collections.Generic;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory
    {
        /// <summary>	
        /// Check the required protocols to identify whether this factory object can be responsible
        /// for creating a DTM.
        /// </summary>		
        /// <param name="info">Protocol id's</param>
        /// <returns>
        /// FdtProtocolSupport.FullySupported if the CAN protocol is among the given protocols,
        /// otherwise FdtProtocolSupport.NotSupported.
        /// </returns>
        public FdtProtocolSupport CheckRequiredProtocols( object info )
        {
            // check if the required protocol is given, must fit to the FDT identifier and the
            // Channel Type assigned to the DTM
            IList<Guid> protocolList = info as IList<Guid>;

            // Anything that is not an IList<Guid>, including null, is reported as unsupported.
            if ( protocolList != null )
            {
                foreach ( Guid id in protocolList )
                {
                    // A single match is enough. Other protocols in the list do not reduce support.
                    if ( id == this.CAN_PROTOCOL_ID )
                    {
                        return FdtProtocolSupport.FullySupported;
                    }
                }
                return FdtProtocolSupport.NotSupported;
            }
            else
            {
                return FdtProtocolSupport.NotSupported;
            }
        }

        /// <summary>	
        /// Creates a list of DTMProcessChannel by going through all IO Modules delivered via parameter and find all IO Channels.
        /// </summary>		
        /// <param name="xmlProcessChannels">the list of complete XMLDocument for each IO Module</param>
        /// <returns>
        /// List of all extracted DTMProcessChannel
        /// </returns>
        List<DTMProcessChannel> GetProcessChannels( List<XmlDocument> xmlProcessChannels )
        {
            List<DTMProcessChannel> allProcessChannels = new List<DTMProcessChannel>();

            foreach ( XmlDocument Module in xmlProcessChannels )
            {
                // This is declared once per module and is overwritten by each TryParse before it
                // is tested.
                UInt32 uiTempCobId;
                //Search all Channels
                foreach ( XmlNode channelNode in Module.GetElementsByTagName( "FDTChannel" ) )
                {
                    // This stays true unless a PDO COB-ID with the remote request bit set is
                    // found.
                    bool bIsValid = true;
                    DTMProcessChannel channel = new DTMProcessChannel();

                    //read the size of the IO Point
                    XmlAttribute attribute = channelNode.Attributes["bitLength"];
                    // If parsing fails, TryParse writes 0 to iBitLength, which later selects the
                    // default branch of the type mapping.
                    if ( attribute != null ) int.TryParse( attribute.Value, out channel.iBitLength );

                    //read Data Direction
                    attribute = channelNode.Attributes["fdt:signalType"];
                    if ( attribute != null )
                    {
                        // The comparison ignores case. Any other value leaves both bIsInput and
                        // bIsOutput false, so the channel has no direction.
                        if ( attribute.Value.ToLowerInvariant() == "input" ) channel.bIsInput = true;
                        if ( attribute.Value.ToLowerInvariant() == "output" ) channel.bIsOutput = true;
                    }

                    //read the type of the data of the channel
                    attribute = channelNode.Attributes["fdt:dataType"];
                    if ( attribute != null ) channel.stDataType = attribute.Value;

                    //read the measurement unit of the value
                    attribute = channelNode.Attributes["fdt:Unit"];
                    if ( attribute != null ) channel.stUnit = attribute.Value;

                    //read the application tag of the frame
                    attribute = channelNode.Attributes["frameApplicationTag"];
                    if ( attribute != null ) channel.stFrameApplicationTag = attribute.Value;

                    //read the explicit IEC data type. 
                    //The IECDataType is formated as BIT[x], BYTE[x], SINT[x], USINT[x], INT[x], UINT[x], DINT[x], UDINT[x], REAL[x]
                    attribute = channelNode.Attributes["iecDataType"];
                    if ( attribute != null ) channel.stIecDataType = attribute.Value;

                    //read the name of the parameter
                    attribute = channelNode.Attributes["fdt:tag"];
                    if ( attribute != null ) channel.stParamName = attribute.Value;

                    //read the id of the parameter
                    attribute = channelNode.Attributes["fdt:id"];
                    if ( attribute != null ) channel.stParamId = attribute.Value;

                    // read the description of the parameter
                    attribute = channelNode.Attributes["fdt:descriptor"];
                    if ( attribute != null ) channel.stDescription = attribute.Value;

                    // The IEC type is derived only when the XML gives no explicit iecDataType.
                    // This relies on stIecDataType starting as string.Empty; an explicit value
                    // always takes precedence.
                    if ( channel.stIecDataType == string.Empty )
                    {
                        // This call needs stDataType to be non-null when fdt:dataType is absent.
                        // Comparing in lower case makes "Float" and "FLOAT" map alike.
                        string dataType = channel.stDataType.ToLowerInvariant();
                        switch ( dataType )
                        {
                            case "float":
                            case "double":
                                // A float of 32 bits maps to REAL and one of 64 bits to LREAL. Any
                                // other length, including 0 from a missing or unparsable
                                // bitLength, falls back to REAL.
                                switch ( channel.iBitLength )
                                {
                                    case 32:
                                        channel.stIecDataType = "REAL";
                                        break;

                                    case 64:
                                        channel.stIecDataType = "LREAL";
                                        break;

                                    default:
                                        channel.stIecDataType = "REAL";
                                        break;

                                };
                                break;

                            case "int":
                            case "hexstring":
                            case "byte":
                                // Signed and byte-like types map by bit length: 1 to BIT, 8 to
                                // SINT, 16 to INT, 32 to DINT, 64 to LINT. Any other length
                                // becomes INT.
                                switch ( channel.iBitLength )
                                {
                                    case 1:
                                        channel.stIecDataType = "BIT";
                                        break;

                                    case 8:
                                        channel.stIecDataType = "SINT";
                                        break;

                                    case 16:
                                        channel.stIecDataType = "INT";
                                        break;

                                    case 32:
                                        channel.stIecDataType = "DINT";
                                        break;

                                    case 64:
                                        channel.stIecDataType = "LINT";
                                        break;

                                    default:
                                        channel.stIecDataType = "INT";
                                        break;

                                };
                                break;

                            case "unsigned":
                                // Unsigned types follow the same lengths with unsigned IEC types.
                                // Any other length becomes UINT, but a length of 1 still gives
                                // BIT.
                                switch ( channel.iBitLength )
                                {
                                    case 1:
                                        channel.stIecDataType = "BIT";
                                        break;

                                    case 8:
                                        channel.stIecDataType = "USINT";
                                        break;

                                    case 16:
                                        channel.stIecDataType = "UINT";
                                        break;

                                    case 32:
                                        channel.stIecDataType = "UDINT";
                                        break;

                                    case 64:
                                        channel.stIecDataType = "ULINT";
                                        break;

                                    default:
                                        channel.stIecDataType = "UINT";
                                        break;

                                };
                                break;

                            // An unknown data type leaves stIecDataType empty.
                            default:
                                break;
                        };
                    }

                    //read the physical Adress of the Channel
                    foreach ( XmlNode physAdressNode in ( (XmlElement)channelNode ).GetElementsByTagName( "PDOAddress" ) )
                    {
                        attribute = physAdressNode.Attributes["cobId"];
                        if ( attribute != null )
                        {
                            UInt32.TryParse( attribute.Value, out uiTempCobId );
                            // Bit 31 of the COB-ID is tested on the full 32-bit value; if parsing
                            // fails, TryParse leaves 0, so the channel is kept. A value such as
                            // 2147484033 (0x80000181) marks the channel invalid.
                            if ((uiTempCobId & 0x80000000) != 0)
                            {
                                //RTR Bit -> Variable is ReadOnly, since we do not start any request
                                bIsValid = false;
                                // Setting bIsValid to false drops the whole channel. The loop
                                // still goes on to the next PDOAddress node, so a later node
                                // without the bit cannot bring the channel back.
                                continue;
                            }
                            else
                            {
                                // Only the low 16 bits of the parsed value are kept, so flag bits
                                // above them, such as bit 30, do not reach uiCobId.
                                channel.uiCobId = (UInt16)( uiTempCobId & 0xFFFF );
                            }
                        }
                        attribute = physAdressNode.Attributes["bitOffset"];
                        if ( attribute != null ) UInt32.TryParse( attribute.Value, out channel.uiBitOffset );
                    }
                    // The SDO lookup is also limited to the channel. With several SDOAddress nodes
                    // in one channel, the last index and subIndex overwrite the earlier ones.
                    foreach ( XmlNode physAdressNode in ( (XmlElement)channelNode ).GetElementsByTagName( "SDOAddress" ) )
                    {
                        attribute = physAdressNode.Attributes["index"];
                        if ( attribute != null ) UInt16.TryParse( attribute.Value, out channel.uiIndex );
                        attribute = physAdressNode.Attributes["subIndex"];
                        if (attribute != null) Byte.TryParse(attribute.Value, out channel.bySubIndex);
                    }

                    // Only channels without the remote request bit reach the result, in document
                    // order across all modules.
                    if (bIsValid)
                    {
                        allProcessChannels.Add(channel);
                    }
                }
            }

            return allProcessChannels;
        }
    }
}
