/*
 * Creates the array I/O channels for one EtherNet/IP connection on a device connector.
 * CreateMapping adds one input and one output channel at the ids held by the two ref counters, and
 * advances both counters so the next connection continues where this one ended. Each live channel
 * also gets a hidden copy with the same name and type, at an id rebased onto 0x10030000 or
 * 0x10040000. Stale hidden copies that follow are then removed. Existing channels are replaced
 * through AddChannelMappingParameter in BaseMappingCreator, which keeps their mappings when the
 * types are compatible.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class ArrayMappingCreator : BaseMappingCreator
    {
        /// <summary>
        /// Element type of every generated array, "BYTE" by default. CreateMapping reads it on each
        /// call, so a change through ArrayBaseType affects only connections mapped after the
        /// change.
        /// </summary>
        private string _stArrayBaseType = "BYTE";

        #region IMappingCreator Member

        public override void CreateMapping(IConnector connector, EthernetIPConnection connection,ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            // The hidden copy keeps the live channel's offset from the first channel of its range,
            // rebased onto 0x10030000. For example, lLastInputChannel =
            // ETHERNETIP_FIRSTINPUTCHANNEL + 2 gives 0x10030002.
            long lOldInputChannel = 0x10030000L +
                                (lLastInputChannel - CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL);
            long lOldOutputChannel = 0x10040000L +
                                (lLastOutputChannel - CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL);

            string stName = "";
            string stType = "";
            ChannelType chType;
            //Input

            string stTypeBaseTypeName = string.Empty;
            // The T→O size becomes the array length: a size of 8 gives "std:ARRAY [0..7] OF BYTE"
            // with ChannelType.ParameterArrayIn. A size of 0 falls back to a single BYTE with
            // NoChannel, so the slot still exists but carries no I/O.
            if (connection.uiTOSize > 0)
            {
                chType = ChannelType.ParameterArrayIn;
                stType = "std:ARRAY [0.." + (connection.uiTOSize - 1).ToString() + "] OF " + _stArrayBaseType;
                stTypeBaseTypeName = stType;
            }
            else
            {
                chType = ChannelType.NoChannel;
                stType = "std:" + _stArrayBaseType;
                stTypeBaseTypeName = stType;
            }
            // The name comes from the low 16 bits of the id plus one. A channel id whose low word
            // is 0x0002 is named "Input3".
            stName = "Input" + ((lLastInputChannel & 0xFFFFL) + 1).ToString();

            // The live channel, read/write offline. If the id is already taken, the helper carries
            // over its description and mappings when the old type is compatible.
            AddChannelMappingParameter(
                connector,lLastInputChannel,stTypeBaseTypeName ,  stType, stName, chType,
                AccessRight.ReadAndWrite, connection.usConnectionNumber);

            // The counter is advanced by ref, so the caller's next connection is placed right
            // after this one.
            lLastInputChannel++;

            // The hidden copy has the same name and type but NoChannel and NoAccess.
            AddChannelMappingParameter(
                connector,lOldInputChannel,stTypeBaseTypeName, stType, stName, ChannelType.NoChannel,
                AccessRight.NoAccess, connection.usConnectionNumber);
            lOldInputChannel++;

            //Output
            if (connection.uiOTSize > 0)
            {
                chType = ChannelType.ParameterArrayOut;
                stType = "std:ARRAY [0.." + (connection.uiOTSize - 1).ToString() + "] OF " + _stArrayBaseType;
                stTypeBaseTypeName = stType;
            }
            else
            {
                chType = ChannelType.NoChannel;
                stType = "std:" + _stArrayBaseType;
                stTypeBaseTypeName = stType;
            }
            // Output names follow the same rule as input names, based on the output counter's low
            // word.
            stName = "Output" + ((lLastOutputChannel & 0xFFFFL) + 1).ToString();

            AddChannelMappingParameter(
                connector, lLastOutputChannel, stTypeBaseTypeName, stType, stName, chType,
                AccessRight.ReadAndWrite, connection.usConnectionNumber);
            lLastOutputChannel++;

            AddChannelMappingParameter(
                connector, lOldOutputChannel, stTypeBaseTypeName, stType, stName, ChannelType.NoChannel,
                AccessRight.NoAccess, connection.usConnectionNumber);
            lOldOutputChannel++;



            //lösche alle alten Mapping-Channels, welche nicht mehr benötigt werden
            // Only when no live channel follows: the hidden copies of later connections are still needed.
            for (; connector.HostParameterSet.Contains(lOldInputChannel) && !connector.HostParameterSet.Contains(lLastInputChannel); lOldInputChannel++)
            {
                // This deletes consecutive hidden ids right after this connection's copy and stops
                // at the first id that is absent.
                connector.HostParameterSet.RemoveParameter(lOldInputChannel);
            }
            for (; connector.HostParameterSet.Contains(lOldOutputChannel) && !connector.HostParameterSet.Contains(lLastOutputChannel); lOldOutputChannel++)
            {
                connector.HostParameterSet.RemoveParameter(lOldOutputChannel);
            }
        }

        public string ArrayBaseType
        {
            get
            {
                return _stArrayBaseType;
            }
            set
            {
                _stArrayBaseType = value;
            }
        }

        #endregion


    }
}
