/*
 * Lays out a connection's I/O as generic byte or word channels without reading assembly parameter
 * descriptions. CreateMapping reads the generic device options from the connector, then steps
 * through the TO size to create input channels and the OT size to create output channels. Each
 * channel goes at the caller's last ID, which is then advanced. MappingType decides whether inputs
 * may use word channels.
 */
using System;

using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class SingleTypeMappingCreator : BaseMappingCreator
    {
        /// <summary>
        /// Defaults to BYTE. Only BOTH enables word-sized input channels.
        /// </summary>
        private ChannelMappingType _cmt = ChannelMappingType.BYTE;
        public ChannelMappingType MappingType
        {
            get { return _cmt; }
            set { _cmt = value; }
        }

        public override void CreateMapping(IConnector connector, EthernetIPConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            String stName = "";
            String stType = "";
            String stBaseType = String.Empty;
            GenericDeviceOptions gdoGenericDeviceOptions = new GenericDeviceOptions();
            gdoGenericDeviceOptions.ReadGenericeDeviceOptions(connector);

            bool b32BitDevice = false;

            for (int iCurInputSize = 0; iCurInputSize < connection.uiTOSize; )
            {
                // Names count from 1 using the low 16 bits of the ID, so an ID whose low 16 bits
                // are 4 gives Input5.
                stName = "Input" + ((lLastInputChannel & 0xFFFF) + 1);
                stType = string.Empty;
                stBaseType = string.Empty;
                if (MappingType == ChannelMappingType.BOTH)
                {
                    // A word is used while at least two bytes remain and byte-only channels are
                    // not forced. The uiTOSize >= 2 test keeps sizes below 2 on the byte path.
                    // With uiTOSize 5, this gives word, word, byte.
                    if (iCurInputSize <= (connection.uiTOSize - 2) && connection.uiTOSize >= 2 && !gdoGenericDeviceOptions._bOnlyByteChannels)
                    {
                        stType = "localTypes:TBitFieldWord";
                        stBaseType = "WORD";
                        iCurInputSize += 2;
                    }
                    else
                    {
                        stType = "localTypes:TBitFieldByte";
                        stBaseType = "BYTE";
                        iCurInputSize += 1;
                    }
                }
                else
                {
                    stType = "localTypes:TBitFieldByte";
                    stBaseType = "BYTE";
                    iCurInputSize += 1;
                }

                AddChannelMappingParameter(connector, lLastInputChannel, stBaseType, stType, stName, ChannelType.INPUT, AccessRight.ONLINE, connection.usConnectionNumber);
                lLastInputChannel++;
            }

            for (int iCurOutputSize = 0; iCurOutputSize < connection.uiOTSize; )
            {
                stName = "Output" + ((lLastOutputChannel & 0xFFFF) + 1);
                stType = string.Empty;
                stBaseType = string.Empty;
                // b32BitDevice is set false above and never changed, so every output channel takes
                // the byte branch and uiOTSize 3 yields three byte channels.
                if (b32BitDevice)
                {
                    if (iCurOutputSize <= (connection.uiOTSize - 2) && connection.uiOTSize >= 2 && !gdoGenericDeviceOptions._bOnlyByteChannels)
                    {
                        stType = "localTypes:TBitFieldWord";
                        stBaseType = "WORD";
                        iCurOutputSize += 2;
                    }
                    else
                    {
                        stType = "localTypes:TBitFieldByte";
                        stBaseType = "BYTE";
                        iCurOutputSize += 1;
                    }
                }
                else
                {
                    stType = "localTypes:TBitFieldByte";
                    stBaseType = "BYTE";
                    iCurOutputSize += 1;
                }

                AddChannelMappingParameter(connector, lLastOutputChannel, stBaseType, stType, stName, ChannelType.OUTPUT, AccessRight.ONLINE, connection.usConnectionNumber);
                lLastOutputChannel++;
            }
        }
    }
}
