/*
 * Builds and maintains the host parameters that map one EtherNet/IP connection's assembly
 * parameters to I/O channels. Each channel is a triplet of three entries. The channel itself sits
 * in the input or output channel range. A base ParamN sits at the same offset in the matching
 * temporary range, and a CIP ParamN at the same offset in the CIP ParamN range. CreateMapping lays
 * out whole assemblies and prunes leftovers. InsertChannel, RemoveChannel, SwapChannels and
 * EditChannel change single triplets and keep their three entries at equal offsets, moving IDs
 * through reserved save and swap IDs with SwapParameter.
 */
using System;

using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class CIPParameterMappingCreator : BaseMappingCreator
    {
        /// <summary>
        /// These are the six range bases. Each is 65536 above the previous one, except the
        /// temporary input range, which starts 262144 above the first input channel. A channel's
        /// offset from its own base is reused in the other two ranges of its direction.
        /// </summary>
        private const long FIRST_INPUT_CHANNEL = 268500992L;
        private const long FIRST_OUTPUT_CHANNEL = 268566528L;
        private const long FIRST_INPUT_TMP_CHANNEL = 268763136L;
        private const long FIRST_OUTPUT_TMP_CHANNEL = 268828672L;
        private const long FIRST_INPUT_CIPPARAMN = 268894208L;
        private const long FIRST_OUTPUT_CIPPARAMN = 268959744L;
        /// <summary>
        /// Parking and swap IDs just below FIRST_INPUT_CHANNEL, outside every range computed from
        /// the bases above. Each is cleared before it is reused.
        /// </summary>
        private const long SAVE_CHANNEL = 268500991L;
        private const long SAVE_BASEPARAMN = 268500990L;
        private const long SAVE_CIPPARAMN = 268500988L;
        private const long SWAP_TMP_PARAMETER = 268500987L;

        /// <summary>
        /// Continues numbering from the caller's last input and output channel IDs and advances
        /// them by one per mapped parameter, so successive connections append after each other. The
        /// temporary and CIP ParamN IDs start at the same offset. For example, with
        /// lLastInputChannel = FIRST_INPUT_CHANNEL + 3, the first base ParamN goes to
        /// FIRST_INPUT_TMP_CHANNEL + 3 and the first CIP ParamN to FIRST_INPUT_CIPPARAMN + 3.
        /// </summary>
        public override void CreateMapping(IConnector connector, EthernetIPConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            long lTmpInputChannel = FIRST_INPUT_TMP_CHANNEL + (lLastInputChannel - FIRST_INPUT_CHANNEL);
            long lTmpInputParamN = FIRST_INPUT_CIPPARAMN + (lLastInputChannel - FIRST_INPUT_CHANNEL);

            long lTmpOutputChannel = FIRST_OUTPUT_TMP_CHANNEL + (lLastOutputChannel - FIRST_OUTPUT_CHANNEL);
            long lTmpOutputParamN = FIRST_OUTPUT_CIPPARAMN + (lLastOutputChannel - FIRST_OUTPUT_CHANNEL);

            String stName = "";
            String stType = "";
            String stBaseType = String.Empty;
            
            ChannelType chType;
            UInt32 uiMappingPosition = 0;

            // Input triplets are created only when the connection's TO size is non-zero.
            if (connection.uiTOSize > 0)
            {
                chType = ChannelType.INPUT;

                foreach (CIPParameter cipParam in connection.inputAssembly.AssemblyParameters)
                {
                    stName = cipParam.stParameterName;
                    GetIECType(cipParam, out stType, out stBaseType);
                    
                    // Each parameter yields a triplet. First comes the online channel with its IEC
                    // type, then the base ParamN and the CIP ParamN at matching offsets, both with
                    // no channel type and no access.
                    AddChannelMappingParameter(connector, lLastInputChannel, stBaseType, stType, stName, chType, AccessRight.ONLINE, connection.usConnectionNumber);
                    lLastInputChannel++;

                    AddChannelParamN(connector, lTmpInputChannel, stName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);
                    lTmpInputChannel++;

                    AddCIPParamN(connector, lTmpInputParamN, stName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);
                    lTmpInputParamN++;

                    // A running bit total decides when the assembly is covered. With uiTOSize 4
                    // and bit sizes 16, 8, 8, the totals are 16, 24 and 32, and 32 / 8 = 4 stops
                    // the loop after the third parameter. Integer division means 12 bits count as
                    // one byte, and parameters past the size get no channel.
                    uiMappingPosition += cipParam.uiBitSize;

                    if (uiMappingPosition / 8 >= connection.uiTOSize)
                        break;
                }
            }
            else
            {
                chType = ChannelType.NONE;
                stType = "std:BYTE";
                stBaseType = stType;
            }

            if (connection.uiOTSize > 0)
            {
                chType = ChannelType.OUTPUT;
                // The bit total restarts for the output assembly, which is measured against
                // uiOTSize in the same way.
                uiMappingPosition = 0;

                foreach (CIPParameter cipParam in connection.outputAssembly.AssemblyParameters)
                {
                    stName = cipParam.stParameterName;
                    GetIECType(cipParam, out stType, out stBaseType);

                    // Output triplets follow the same pattern in the output, temporary output and
                    // output CIP ParamN ranges.
                    AddChannelMappingParameter(connector, lLastOutputChannel, stBaseType, stType, stName, chType, AccessRight.ONLINE, connection.usConnectionNumber);
                    lLastOutputChannel++;

                    AddChannelParamN(connector, lTmpOutputChannel, stName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);
                    lTmpOutputChannel++;

                    AddCIPParamN(connector, lTmpOutputParamN, stName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);
                    lTmpOutputParamN++;

                    uiMappingPosition += cipParam.uiBitSize;

                    if (uiMappingPosition / 8 >= connection.uiOTSize)
                        break;
                }
            }
            else
            {
                chType = ChannelType.NONE;
                stType = "std:BYTE";
                stBaseType = stType;
            }

            /* remove last parameters from device description, that still exist from other device description with more parameters*/
            while (connector.HostParameterSet.Contains(lTmpInputChannel))
            {
                connector.HostParameterSet.RemoveParameter(lTmpInputChannel);
                lTmpInputChannel++;
            }

            // The same pruning runs for the output base ParamN range and then for both CIP ParamN
            // ranges. Each loop starts just past the last ID written and removes consecutive IDs
            // until the first gap.
            while (connector.HostParameterSet.Contains(lTmpOutputChannel))
            {
                connector.HostParameterSet.RemoveParameter(lTmpOutputChannel);
                lTmpOutputChannel++;
            }

            while (connector.HostParameterSet.Contains(lTmpInputParamN))
            {
                connector.HostParameterSet.RemoveParameter(lTmpInputParamN);
                lTmpInputParamN++;
            }

            while (connector.HostParameterSet.Contains(lTmpOutputParamN))
            {
                connector.HostParameterSet.RemoveParameter(lTmpOutputParamN);
                lTmpOutputParamN++;
            }
        }

        /// <summary>
        /// Places the assembly parameter whose index equals ParameterID's offset in its range at
        /// ParameterID; for example, FIRST_INPUT_CHANNEL + 2 takes inputAssembly parameter 2. Any
        /// triplet already at that slot, and those after it, move up by one slot. If GetChannelType
        /// gives neither INPUT nor OUTPUT, cipParam stays null and the method returns without
        /// changes.
        /// </summary>
        public void InsertChannel(IConnector connector, EthernetIPConnection connection, long ParameterID)
        {
            CIPParameter cipParam = null;

            long lChannelParameterIDCurr = 0;
            long lTmpInputParamN = 0;
            bool bChannelParked = false;

            String stType = String.Empty;
            String stBaseType = String.Empty;
            ChannelType chType = ChannelType.NONE;

            chType = GetChannelType(ParameterID);

            switch (chType)
            {
                case ChannelType.INPUT:
                    cipParam = connection.inputAssembly.AssemblyParameters[(int)(ParameterID - FIRST_INPUT_CHANNEL)];
                    lChannelParameterIDCurr = FIRST_INPUT_TMP_CHANNEL + (ParameterID - FIRST_INPUT_CHANNEL);
                    lTmpInputParamN = FIRST_INPUT_CIPPARAMN + (ParameterID - FIRST_INPUT_CHANNEL);
                    break;
                case ChannelType.OUTPUT:
                    cipParam = connection.outputAssembly.AssemblyParameters[(int)(ParameterID - FIRST_OUTPUT_CHANNEL)];
                    lChannelParameterIDCurr = FIRST_OUTPUT_TMP_CHANNEL + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    lTmpInputParamN = FIRST_OUTPUT_CIPPARAMN + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    break;
            }

            if (cipParam == null)
                return;

            GetIECType(cipParam, out stType, out stBaseType);

            // When the slot is taken, the existing triplet is parked at the three SAVE IDs so the
            // new one can be written in its place. Any earlier occupant of a SAVE ID is removed
            // first. Each parked parameter gets its new ID before the entry at its old ID is
            // removed.
            if (connector.HostParameterSet.Contains(ParameterID) && chType != ChannelType.NONE)
            {
                /* move channel, base ParamN and CIP ParamN to their temporary save addresses */

                IParameter15 basechannel = connector.HostParameterSet.GetParameter(ParameterID) as IParameter15;
                if (connector.HostParameterSet.Contains(SAVE_CHANNEL))
                    connector.HostParameterSet.RemoveParameter(SAVE_CHANNEL);
                basechannel.SetParameterId(SAVE_CHANNEL);
                connector.HostParameterSet.RemoveParameter(ParameterID);

                IParameter15 basechannelparamN = connector.HostParameterSet.GetParameter(lChannelParameterIDCurr) as IParameter15;
                if (connector.HostParameterSet.Contains(SAVE_BASEPARAMN))
                    connector.HostParameterSet.RemoveParameter(SAVE_BASEPARAMN);
                basechannelparamN.SetParameterId(SAVE_BASEPARAMN);
                connector.HostParameterSet.RemoveParameter(lChannelParameterIDCurr);

                IParameter15 basechannelparamNTmp = connector.HostParameterSet.GetParameter(lTmpInputParamN) as IParameter15;
                if (connector.HostParameterSet.Contains(SAVE_CIPPARAMN))
                    connector.HostParameterSet.RemoveParameter(SAVE_CIPPARAMN);
                basechannelparamNTmp.SetParameterId(SAVE_CIPPARAMN);
                connector.HostParameterSet.RemoveParameter(lTmpInputParamN);
                bChannelParked = true;
            }

            // The new triplet is written at ParameterID and the matching offsets. If nothing was
            // parked, this simply fills an empty slot.
            AddChannelMappingParameter(connector, ParameterID, stBaseType, stType, cipParam.stParameterName, chType, AccessRight.ONLINE, connection.usConnectionNumber);

            AddChannelParamN(connector, lChannelParameterIDCurr, cipParam.stParameterName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);

            AddCIPParamN(connector, lTmpInputParamN, cipParam.stParameterName, ChannelType.NONE, AccessRight.NONE, connection.usConnectionNumber, cipParam);

            // While a parked triplet exists, each next occupied slot is swapped with it, so the
            // parked IDs then hold the displaced triplet. At the first free slot, the parked
            // triplet moves there and the SAVE IDs are removed, which ends the loop. Example: with
            // slots 0 to 2 filled and an insert at 1, old 1 is parked and the new triplet goes to
            // 1. Old 1 then swaps into 2, which parks old 2, and old 2 lands in free slot 3.
            long lCurrentOffset = 1;
            if (bChannelParked)
            {
                while (connector.HostParameterSet.Contains(SAVE_CHANNEL))
                {
                    if (connector.HostParameterSet.Contains(ParameterID + lCurrentOffset))
                    {
                        SwapParameter(connector, SAVE_CHANNEL, ParameterID + lCurrentOffset);
                        SwapParameter(connector, SAVE_BASEPARAMN, lChannelParameterIDCurr + lCurrentOffset);
                        SwapParameter(connector, SAVE_CIPPARAMN, lTmpInputParamN + lCurrentOffset);
                        lCurrentOffset++;
                    }
                    else
                    {
                        IParameter15 basechannel = connector.HostParameterSet.GetParameter(SAVE_CHANNEL) as IParameter15;
                        basechannel.SetParameterId(ParameterID + lCurrentOffset); // move back temporary address to current address
                        connector.HostParameterSet.RemoveParameter(SAVE_CHANNEL);

                        IParameter15 basechannelparamN = connector.HostParameterSet.GetParameter(SAVE_BASEPARAMN) as IParameter15;
                        basechannelparamN.SetParameterId(lChannelParameterIDCurr + lCurrentOffset);
                        connector.HostParameterSet.RemoveParameter(SAVE_BASEPARAMN);

                        IParameter15 basechannelparamNTmp = connector.HostParameterSet.GetParameter(SAVE_CIPPARAMN) as IParameter15;
                        basechannelparamNTmp.SetParameterId(lTmpInputParamN + lCurrentOffset); // move back temporary address to current address
                        connector.HostParameterSet.RemoveParameter(SAVE_CIPPARAMN);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the triplet at ParameterID and shifts each following triplet down by one ID, up
        /// to the first missing channel ID, keeping offsets aligned across the three ranges.
        /// Example: with channels at offsets 0 to 3, removing 1 moves offset 2 to 1 and offset 3 to
        /// 2.
        /// </summary>
        public void RemoveChannel(IConnector connector, long ParameterID)
        {
            IParameter15 parameter = null;

            long lParameterCIPBaseParamN = 0;
            long lParameterCIPParamN = 0;

            ChannelType chType = GetChannelType(ParameterID);

            switch (chType)
            {
                case ChannelType.INPUT:
                    lParameterCIPBaseParamN = FIRST_INPUT_TMP_CHANNEL + (ParameterID - FIRST_INPUT_CHANNEL);
                    lParameterCIPParamN = FIRST_INPUT_CIPPARAMN + (ParameterID - FIRST_INPUT_CHANNEL);
                    break;
                case ChannelType.OUTPUT:
                    lParameterCIPBaseParamN = FIRST_OUTPUT_TMP_CHANNEL + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    lParameterCIPParamN = FIRST_OUTPUT_CIPPARAMN + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    break;
            }

            // Zero means GetChannelType matched neither direction, so no range is known and
            // nothing is touched.
            if (lParameterCIPBaseParamN == 0)
                return;

            if (connector.HostParameterSet.Contains(ParameterID))
            {
                connector.HostParameterSet.RemoveParameter(ParameterID);

                connector.HostParameterSet.RemoveParameter(lParameterCIPBaseParamN);

                connector.HostParameterSet.RemoveParameter(lParameterCIPParamN);
            }

            // The shift runs even when ParameterID itself was absent. Each entry's cast result is
            // checked on its own, so a null for one ParamN does not stop the other two from
            // moving.
            for (long lPos = 1; connector.HostParameterSet.Contains(ParameterID + lPos); lPos++)
            {
                parameter = connector.HostParameterSet.GetParameter(ParameterID + lPos) as IParameter15;
                if (parameter != null)
                    parameter.SetParameterId(ParameterID + lPos - 1);

                parameter = connector.HostParameterSet.GetParameter(lParameterCIPBaseParamN + lPos) as IParameter15;
                if (parameter != null)
                    parameter.SetParameterId(lParameterCIPBaseParamN + lPos - 1);

                parameter = connector.HostParameterSet.GetParameter(lParameterCIPParamN + lPos) as IParameter15;
                if (parameter != null)
                    parameter.SetParameterId(lParameterCIPParamN + lPos - 1);
            }
        }

        /// <summary>
        /// Exchanges two whole triplets, and both channel IDs must exist. The ranges are chosen
        /// from ParameterID1's type only and applied to ParameterID2 as well, so both IDs are
        /// expected in the same direction.
        /// </summary>
        public void SwapChannels(IConnector connector, long ParameterID1, long ParameterID2)
        {
            if (connector.HostParameterSet.Contains(ParameterID1) && connector.HostParameterSet.Contains(ParameterID2))
            {
                long lTmpInputParamN1 = 0;
                long lTmpInputParamN2 = 0;
                long lCIPParamN1 = 0;
                long lCIPParamN2 = 0;

                ChannelType chType = GetChannelType(ParameterID1);

                switch (chType)
                {
                    case ChannelType.INPUT:
                        lTmpInputParamN1 = FIRST_INPUT_TMP_CHANNEL + (ParameterID1 - FIRST_INPUT_CHANNEL);
                        lTmpInputParamN2 = FIRST_INPUT_TMP_CHANNEL + (ParameterID2 - FIRST_INPUT_CHANNEL);
                        lCIPParamN1 = FIRST_INPUT_CIPPARAMN + (ParameterID1 - FIRST_INPUT_CHANNEL);
                        lCIPParamN2 = FIRST_INPUT_CIPPARAMN + (ParameterID2 - FIRST_INPUT_CHANNEL);
                        break;
                    case ChannelType.OUTPUT:
                        lTmpInputParamN1 = FIRST_OUTPUT_TMP_CHANNEL + (ParameterID1 - FIRST_OUTPUT_CHANNEL);
                        lTmpInputParamN2 = FIRST_OUTPUT_TMP_CHANNEL + (ParameterID2 - FIRST_OUTPUT_CHANNEL);
                        lCIPParamN1 = FIRST_OUTPUT_CIPPARAMN + (ParameterID1 - FIRST_OUTPUT_CHANNEL);
                        lCIPParamN2 = FIRST_OUTPUT_CIPPARAMN + (ParameterID2 - FIRST_OUTPUT_CHANNEL);
                        break;
                }

                if (lTmpInputParamN1 == 0 || lTmpInputParamN2 == 0)
                    return;

                // All three swaps run so the channel, base ParamN and CIP ParamN stay at matching
                // offsets. SwapParameter needs both IDs of each pair to be present.
                SwapParameter(connector, ParameterID1, ParameterID2);
                
                SwapParameter(connector, lTmpInputParamN1, lTmpInputParamN2);
                
                SwapParameter(connector, lCIPParamN1, lCIPParamN2);
            }
        }

        /// <summary>
        /// Brings an existing triplet in line with an edited CIPParameter, writing only values that
        /// differ. Name and HelpString are stored in single quotes, so a name Speed is compared and
        /// written as 'Speed'. A changed name is also set as the channel's display name through the
        /// string table.
        /// </summary>
        public void EditChannel(IConnector connector, CIPParameter cipParam, long ParameterID)
        {
            long lTmpInputChannelID = 0;
            long lParameterCIPParamN = 0;

            ChannelType chType = GetChannelType(ParameterID);

            switch (chType)
            {
                case ChannelType.INPUT:
                    lTmpInputChannelID = FIRST_INPUT_TMP_CHANNEL + (ParameterID - FIRST_INPUT_CHANNEL);
                    lParameterCIPParamN = FIRST_INPUT_CIPPARAMN + (ParameterID - FIRST_INPUT_CHANNEL);
                    break;
                case ChannelType.OUTPUT:
                    lTmpInputChannelID = FIRST_OUTPUT_TMP_CHANNEL + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    lParameterCIPParamN = FIRST_OUTPUT_CIPPARAMN + (ParameterID - FIRST_OUTPUT_CHANNEL);
                    break;
            }

            if (connector.HostParameterSet.Contains(ParameterID) && connector.HostParameterSet.Contains(lTmpInputChannelID))
            {
                IStringRef name = null;
                IStringTable table = null;

                // The CIP ParamN supplies Name and HelpString. BitSize is kept in both ParamN
                // entries.
                IParameter15 basechannelparamN = connector.HostParameterSet.GetParameter(lParameterCIPParamN) as IParameter15;
                IParameter15 basechannelparamNTmp = connector.HostParameterSet.GetParameter(lTmpInputChannelID) as IParameter15;
                IParameter15 basechannel = connector.HostParameterSet.GetParameter(ParameterID) as IParameter15;

                if (basechannelparamNTmp != null && basechannel != null)
                {
                    if (basechannelparamN.SubElements.Contains("Name") && !basechannelparamN.SubElements["Name"].Value.Equals(string.Format("'{0}'", cipParam.stParameterName)))
                    {
                        basechannelparamN.SubElements["Name"].Value = string.Format("'{0}'", cipParam.stParameterName);
                        table = ((IParameterSet2)connector.HostParameterSet).StringTable;
                        if (table != null)
                        {
                            name = table.CreateStringRef("", "", cipParam.stParameterName);
                            basechannel.SetName(name);
                        }
                    }

                    // The help string changes only while the channel's own Description is empty,
                    // so a description already on the channel is not replaced. The quoted
                    // HelpString sub-element is updated in the same step.
                    if (basechannelparamN.SubElements.Contains("HelpString") && !basechannelparamN.SubElements["HelpString"].Value.Equals(string.Format("'{0}'", cipParam.stHelpString)) && basechannel.Description.Equals(String.Empty))
                    {
                        basechannelparamN.SubElements["HelpString"].Value = string.Format("'{0}'", cipParam.stHelpString);
                        table = ((IParameterSet2)connector.HostParameterSet).StringTable;
                        if (table != null)
                        {
                            name = table.CreateStringRef("", "", cipParam.stHelpString);
                            basechannel.SetDescription(name);
                        }
                    }

                    // Bit sizes are kept as text, so a size of 12 is compared and written as the
                    // string 12.
                    if (basechannelparamNTmp.SubElements.Contains("BitSize") && !basechannelparamNTmp.SubElements["BitSize"].Value.Equals(cipParam.uiBitSize.ToString()))
                    {
                        basechannelparamNTmp.SubElements["BitSize"].Value = cipParam.uiBitSize.ToString();
                    }

                    if (basechannelparamN.SubElements.Contains("BitSize") && !basechannelparamN.SubElements["BitSize"].Value.Equals(cipParam.uiBitSize.ToString()))
                    {
                        basechannelparamN.SubElements["BitSize"].Value = cipParam.uiBitSize.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Swaps two IDs by rotating through SWAP_TMP_PARAMETER. The first parameter moves to the
        /// temporary ID, the second to the first ID, and then the first to the second ID, with each
        /// vacated entry removed. Both IDs must hold an IParameter15 parameter, because the cast
        /// results are used directly.
        /// </summary>
        private void SwapParameter(IConnector connector, long ParameterID1, long ParameterID2)
        {
            /* create temporary parameter address */
            if (connector.HostParameterSet.Contains(SWAP_TMP_PARAMETER))
                connector.HostParameterSet.RemoveParameter(SWAP_TMP_PARAMETER);

            IParameter15 basechannel = connector.HostParameterSet.GetParameter(ParameterID1) as IParameter15;
            basechannel.SetParameterId(SWAP_TMP_PARAMETER); // save first parameter at temporary address
            connector.HostParameterSet.RemoveParameter(ParameterID1);
            IParameter15 basechannelparamNTmp = connector.HostParameterSet.GetParameter(ParameterID2) as IParameter15;
            basechannelparamNTmp.SetParameterId(ParameterID1); // move second parameter to first address
            connector.HostParameterSet.RemoveParameter(ParameterID2);
            basechannel.SetParameterId(ParameterID2); // move back temporary address to second address
            connector.HostParameterSet.RemoveParameter(SWAP_TMP_PARAMETER);
        }

        /// <summary>
        /// Creates a triplet's base ParamN, typed LOCALTYPE_BASEPARAMN and always registered with
        /// ChannelType.NONE and AccessRight.NONE. It then copies ReadOnly, BitSize and DataSize
        /// from the CIP parameter as text, so true becomes True. Sub-elements are set only if the
        /// ID exists afterwards and the parameter is an IParameter16. The return value is that of
        /// AddChannelMappingParameter.
        /// </summary>
        private bool AddChannelParamN(IConnector con, long ParameterID, String stName, ChannelType chType, AccessRight offlineRights, UInt16 usConnectionNumber, CIPParameter cipParam)
        {
            String stType = LocalAdapterConstants.LOCALTYPE_BASEPARAMN;
            String stBaseType = stType;
            bool pelviTix = AddChannelMappingParameter(con, ParameterID, stBaseType, stType, stName, ChannelType.NONE, AccessRight.NONE, usConnectionNumber);

            /* set Subparameter of ParamN address of TMP Channel posibibly for ReadOnly */
            if (con.HostParameterSet.Contains(ParameterID))
            {
                IParameter16 basechannel = con.HostParameterSet.GetParameter(ParameterID) as IParameter16;

                if (basechannel != null)
                {
                    basechannel.SubElements[LocalAdapterConstants.SUBPARAM_BASEPARAMN_READONLY].Value = cipParam.bReadOnly.ToString();
                    basechannel.SubElements[LocalAdapterConstants.SUBPARAM_BASEPARAMN_BITSIZE].Value = cipParam.uiBitSize.ToString();
                    basechannel.SubElements[LocalAdapterConstants.SUBPARAM_BASEPARAMN_DATASIZE].Value = cipParam.byDataSize.ToString();
                }
            }

            return pelviTix;
        }

        /// <summary>
        /// Creates the CIP ParamN that holds the full CIP description, again with ChannelType.NONE
        /// and AccessRight.NONE. Name, HelpString and DataType are stored in single quotes, and
        /// ReadOnly, BitSize and DataSize as plain text.
        /// </summary>
        private bool AddCIPParamN(IConnector con, long ParameterID, String stName, ChannelType chType, AccessRight offlineRights, UInt16 usConnectionNumber, CIPParameter cipParam)
        {
            String stType = "localTypes:CIPParamN";
            String stBaseType = stType;
            bool pelviTix = AddChannelMappingParameter(con, ParameterID, stBaseType, stType, stName, ChannelType.NONE, AccessRight.NONE, usConnectionNumber);

            /* set values to ParamN */
            if (con.HostParameterSet.Contains(ParameterID))
            {
                IParameter16 basechannel = con.HostParameterSet.GetParameter(ParameterID) as IParameter16;

                if (basechannel != null)
                {
                    basechannel.SetAccessRight(true, AccessRight.NONE);
                    basechannel.SubElements["Name"].Value = string.Format("'{0}'", cipParam.stParameterName);
                    basechannel.SubElements["HelpString"].Value = string.Format("'{0}'", cipParam.stHelpString);
                    basechannel.SubElements["ReadOnly"].Value = cipParam.bReadOnly.ToString();
                    basechannel.SubElements["BitSize"].Value = cipParam.uiBitSize.ToString();
                    basechannel.SubElements["DataSize"].Value = cipParam.byDataSize.ToString();
                    basechannel.SubElements["DataType"].Value = string.Format("'{0}'", cipParam.stDatatype);
                }
            }

            return pelviTix;
        }

        /// <summary>
        /// Picks the channel type from the bit size. Whole bytes and single bits use the CIP data
        /// type mapped by CIPHelper, with a std: prefix, for both outputs. Other widths become bit
        /// fields with a bare base type: 3 bits gives TBitFieldByte over BYTE, 12 bits
        /// TBitFieldWord over WORD, and 20 bits TBitFieldDWord over DWORD. A bit size of 0 passes
        /// the modulo test and takes the first branch.
        /// </summary>
        private void GetIECType(CIPParameter cipParam, out String stType, out String stBaseType)
        {
            if (cipParam.uiBitSize % 8 == 0)
            {
                stType = "std:" + CIPHelper.MapCIPTypeToIECType(cipParam.stDatatype);
                stBaseType = stType;
            }
            else
            {
                if (cipParam.uiBitSize == 1)
                {
                    stType = "std:" + CIPHelper.MapCIPTypeToIECType(cipParam.stDatatype);
                    stBaseType = stType;
                }
                else if (cipParam.uiBitSize < 8)
                {
                    stType = "localTypes:TBitFieldByte";
                    stBaseType = "BYTE";
                }
                else if (cipParam.uiBitSize < 16)
                {
                    stType = "localTypes:TBitFieldWord";
                    stBaseType = "WORD";
                }
                else
                {
                    stType = "localTypes:TBitFieldDWord";
                    stBaseType = "DWORD";
                }
            }
        }
    }
}
