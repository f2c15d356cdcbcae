/*
 * Supplies the shared machinery that concrete mapping creators use to place channels on a
 * connector's host parameter set. AddChannelMappingParameter replaces a channel at a given id.
 * When the old channel's type is compatible, it parks the old channel under a temporary id,
 * creates the new one, copies the old description and I/O mappings across, and then drops the
 * temporary channel. The Copy* helpers walk channels, sub-elements and variable mappings in
 * parallel to do that copy. GetChannelType classifies an id by the ranges the creators allocate
 * from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// This class provides the capability to add mapping channels to a device connector.
    /// </summary>
    public abstract class BaseMappingCreator
    {


        #region IMappingCreator Member

        /// <summary>
        /// Implementations add the channels for one connection at the ids in the counters and
        /// advance the counters past the ids they used.
        /// </summary>
        public abstract void CreateMapping(IConnector connector, EthernetIPConnection connection,ref long lLastInputChannel, ref long lLastOutputChannel);

        /// <summary>
        /// Tries to add a channel parameter to the specified connector.
        /// </summary>
        /// <param name="con">The connector to add the channel to</param>
        /// <param name="ParameterID">The unique parameter id</param>
        /// <param name="stBaseType">The IEC type</param>
        /// <param name="chType">The channel type</param>
        /// <param name="offlineRights">The offline access rights</param>
        /// <param name="usConnectionNumber">The id to which the channel is assigned</param>
        /// <returns>True, if no parameter with the specified id existed before</returns>
        protected bool AddChannelMappingParameter(IConnector con, long ParameterID,string stBaseType, string stType, string stName, ChannelType chType, AccessRight offlineRights, ushort usConnectionNumber)
        {
            bool bNewChannel = true;
            IParameter15 newChannel = null;

            // An existing id always ends with the return value false, whether or not its mappings
            // can be kept.
            if (con.HostParameterSet.Contains(ParameterID))
            {
                newChannel = con.HostParameterSet.GetParameter(ParameterID) as IParameter15;
                // The types count as compatible when their IEC type classes match after
                // uppercasing and stripping "STD:", or when the base type strings are equal. For
                // example, an old "std:ARRAY [0..3] OF BYTE" and a new "std:ARRAY [0..7] OF BYTE"
                // share a class, so the old channel is kept aside for copying.
                if (IECHelper.GetClass(newChannel.ParamType.ToUpperInvariant().Replace("STD:", "")) == IECHelper.GetClass(stBaseType.ToUpperInvariant().Replace("STD:", "")) ||
                    newChannel.BaseType == stBaseType)
                {

                    // Any leftover temporary channel is removed first, so the temporary id is free
                    // before the old channel is re-keyed onto it.
                    if (con.HostParameterSet.Contains(CIPConstants.ETHERNETIP_TMPCHANNEL))
                        con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_TMPCHANNEL);

                    newChannel.SetParameterId(CIPConstants.ETHERNETIP_TMPCHANNEL);

                    con.HostParameterSet.RemoveParameter(ParameterID);
                    newChannel = null;
                }
                else
                {
                    // With an incompatible type, the old channel is simply dropped and its
                    // mappings are not carried over.
                    con.HostParameterSet.RemoveParameter(ParameterID);
                    newChannel = null;
                }
                bNewChannel = false;
            }
            if (newChannel == null)
            {
                // Online access is always ReadAndWrite; only the offline right comes from the
                // caller.
                newChannel = con.HostParameterSet.AddParameter( ParameterID, stName, AccessRight.ReadAndWrite, offlineRights, chType, stType ) as IParameter15;
                
                // The connection number is stored as decimal text, so connection 3 gives "3".
                newChannel.DriverSpecific = usConnectionNumber.ToString();

                if ( bNewChannel == false)
                {

                    // This is null when no channel was parked under the temporary id;
                    // CopyChannelMapping then does nothing.
                    IParameter15 oldChannel = con.HostParameterSet.GetParameter(CIPConstants.ETHERNETIP_TMPCHANNEL) as IParameter15;
                    IStringRef idescr = null;
                    IStringTable stringTable = ((IParameterSet2)con.HostParameterSet).StringTable;

                    // The old description is carried over only when the new channel has none of
                    // its own.
                    if (oldChannel != null && stringTable != null && newChannel.Description.Equals(string.Empty))
                    {
                        idescr = stringTable.CreateStringRef("", "", oldChannel.Description);
                        newChannel.SetDescription(idescr);
                    }
                    
                    CopyChannelMapping(oldChannel, newChannel);
                    // The temporary channel is removed at once, so the temporary id is free for
                    // the next call.
                    con.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIP_TMPCHANNEL);
                }
            }
            return bNewChannel;
        }

        /// <summary>
        /// Copy the content of one channel to another
        /// </summary>
        /// <param name="oldChannel">Source channel</param>
        /// <param name="newChannel">Destination channel</param>
        private void CopyChannelMapping(IParameter15 oldChannel, IParameter15 newChannel)
        {
            if (oldChannel != null && newChannel != null)
            {
                String oldcpNameType = oldChannel.ParamType.ToUpperInvariant().Replace("STD:", "");
                String newcpNameType = newChannel.ParamType.ToUpperInvariant().Replace("STD:", "");

                // For struct types, mappings are copied only when the base type classes match;
                // struct channels with a different base type keep no mappings.
                if (IECHelper.GetClass(oldcpNameType) == TypeClass.StructType)
                {
                    if (IECHelper.GetBaseTypeClass(oldcpNameType) == IECHelper.GetBaseTypeClass(newcpNameType))
                    {//Bitdatentyp // gleicher Bitdatentyp

                        newChannel.AlwaysMapping = oldChannel.AlwaysMapping;
                        CopyVariableMapping(oldChannel.IoMapping.VariableMappings, newChannel.IoMapping.VariableMappings);
                        CopySubElementsMapping(oldChannel.SubElements, newChannel.SubElements);
                    }// else irgendein unterschiedlicher Datentyp
                }
                else if (IECHelper.GetClass(oldcpNameType) == IECHelper.GetClass(newcpNameType))
                {//irgendeine IECSimple, Array,.. gleicher IEC-Datentyp
                    newChannel.AlwaysMapping = oldChannel.AlwaysMapping;
                    // The IEC address is copied only when the old channel had a manually set
                    // address; an automatic address is left for the new channel to assign.
                    if (!oldChannel.IoMapping.AutomaticIecAddress)
                    {
                        newChannel.IoMapping.AutomaticIecAddress = oldChannel.IoMapping.AutomaticIecAddress;
                        newChannel.IoMapping.IecAddress = oldChannel.IoMapping.IecAddress;
                    }
                    CopyVariableMapping(oldChannel.IoMapping.VariableMappings, newChannel.IoMapping.VariableMappings);
                    CopySubElementsMapping(oldChannel.SubElements, newChannel.SubElements);
                }
            }
        }

        /// <summary>
        /// Copy the content of one subelement to another
        /// </summary>
        /// <param name="srcElementList">Source subelement</param>
        /// <param name="destElementList">Destination subelement</param>
        private void CopySubElementsMapping(IDataElementCollection srcElementList, IDataElementCollection destElementList)
        {
            if (srcElementList != null && destElementList != null)
            {
                // Both collections are walked side by side and paired by position. The walk stops
                // at the end of the shorter one and recurses only where both elements have
                // children.
                System.Collections.IEnumerator srcIE = srcElementList.GetEnumerator();
                System.Collections.IEnumerator destIE = destElementList.GetEnumerator();
                while (srcIE.MoveNext() && destIE.MoveNext())
                {
                    IDataElement8 src = srcIE.Current as IDataElement8;
                    IDataElement8 dest = destIE.Current as IDataElement8;
                    CopyVariableMapping(src.IoMapping.VariableMappings, dest.IoMapping.VariableMappings);
                    if ((src.HasSubElements) && (dest.HasSubElements))
                        CopySubElementsMapping(src.SubElements, dest.SubElements);
                }
            }
        }
       
        /// <summary>
        /// Copy the variable mapping of one channel to another
        /// </summary>
        /// <param name="srcMappingList">Source channel</param>
        /// <param name="destMappingList">Destination channel</param>
        private void CopyVariableMapping(IVariableMappingCollection srcMappingList, IVariableMappingCollection destMappingList)
        {
            // Mappings are appended without clearing the destination first; a null or empty source
            // leaves it unchanged.
            if ( (srcMappingList != null) && (destMappingList != null) && (srcMappingList.Count > 0) )
                {
                    foreach(IVariableMapping2 tVariableMapping in srcMappingList)
                    {
                        destMappingList.AddMapping( tVariableMapping.Variable, tVariableMapping.CreateVariable );
                    }
                }
        }

        /// <summary>
        /// Gets the channel type of the specified id
        /// </summary>
        /// <param name="ParameterID">The channel id</param>
        /// <returns>The channel type of the id</returns>
        public ChannelType GetChannelType(long ParameterID)
        {
						// Ids in [FIRSTINPUT, FIRSTOUTPUT) are inputs, and ids in [FIRSTOUTPUT,
						// 0x10030000) are outputs. Everything else, including the hidden copies at
						// 0x10030000 and above, yields NoChannel.
						if (ParameterID >= CIPConstants.ETHERNETIP_FIRSTINPUTCHANNEL && ParameterID < CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL)
            {
                return ChannelType.ParameterArrayIn;
            }
            else if (ParameterID >= CIPConstants.ETHERNETIP_FIRSTOUTPUTCHANNEL && ParameterID < 0x10030000L)
            {
                return ChannelType.ParameterArrayOut;
            }
            else return ChannelType.NoChannel;
        }  
        #endregion

    }
}
