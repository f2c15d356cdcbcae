/*
 * Represents one plain/inverse pair of PDO mappings inside an SRDO. The pair's position in its
 * parent's MappingList drives every derived value: its index, its siblings, its bit offset in the
 * SRDO and the ID of its I/O channel parameter on the connector. Reordering the list therefore
 * changes all of these. The pair is read from and written to connector data elements, exposed as
 * an I/O channel, and can look up its counterpart object through the dictionary's MappingFinder.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	#region SRDOMapping
	public class SRDOMapping : ICloneable
	{		
		public SRDOMapping(SRDO srdo)
		{
			_srdo = srdo;
        }

        #region Properties

		public int BitOffsetInSRDO
		{
			get
			{
				// Sums the plain widths of all mappings before this one. Preceding plain objects
				// spanning bits 0–7 and 0–15 give 8 + 16 = 24; inverse objects are not counted.
				int totalOffset = 0;
				foreach (SRDOMapping mapping in _srdo.MappingList)
				{
					if (mapping == this)
						break;
					totalOffset += mapping.PlainObject.usEndbit - mapping.PlainObject.usStartbit + 1;
				}
				return totalOffset;
			}
		}

        public string Datatype
        {
            get
            {
                return _stDatatype;
            }
            set
            {
                _stDatatype = value;
            }
        }

        public long IoChannelParamID
        {
            get
            {
                return GetIoChannelParamID(this._srdo.CommObjectIndex, SRDOMappingIndex);
            }
        }

		public SRDOMapping NextSibling
		{
			get
			{
				SRDOMapping result = null;
				if (_srdo != null)
				{
					// Returns null at either end of the list or when this mapping is not in it.
					int i = _srdo.MappingList.IndexOf(this);

					if (i >= 0 && i + 1 < _srdo.MappingList.Count)
					{
						result = _srdo.MappingList[i + 1];
					}
				}
				return result;
			}
		}

		public SRDO Parent
		{
			get
			{
				return _srdo;
			}
		}

		public SRDOMapping PreviousSibling
		{
			get
			{
				SRDOMapping result = null;
				if (_srdo != null)
				{
					int i = _srdo.MappingList.IndexOf(this);

					if (i > 0 && i - 1 < _srdo.MappingList.Count)
					{
						result = _srdo.MappingList[i - 1];
					}
				}
				return result;
			}
		}

		public int SRDOMappingIndex
		{
			get
			{
				// Returns -1 when this mapping is not in the parent's list.
				return _srdo.MappingList.IndexOf(this);
			}
		}         

        #endregion

		public static long GetIoChannelParamID(uint uiCommObjectIndex, int SRDOMappingIndex)
		{
			// Index 0x1301 at position 0 gives 0x10000001 + 0x1381000 + 0x10 = 0x11381011, and
			// position 1 gives 0x11381031. The plain entry's subindex (2i+1) sits from bit 4 and
			// the mapping object index from bit 12.
			return 0x10000001 + ((uiCommObjectIndex + 0x80) << 12) + ((SRDOMappingIndex * 2 + 1) << 4);
		}

        #region ICloneable Members

        public object Clone()
        {
            // The memberwise copy still points at the same parent SRDO; only the two PDOMapping
            // members are replaced by their own clones.
            SRDOMapping clone = (SRDOMapping)MemberwiseClone();
            if (this.PlainObject != null)
            {
                clone.PlainObject = (PDOMapping)this.PlainObject.Clone();
            }
            if (this.InverseObject != null)
            {
                clone.InverseObject = (PDOMapping)this.InverseObject.Clone();
            }

            return clone;
        }

        #endregion

        #region LoadFromConfig
        public void LoadFromConfig(IConnector con, IDataElement8 PlainDataElem, IDataElement8 InverseDataElem)
        {
			// The parameter ID depends on this mapping's position, so the mapping must already be
			// in the parent's MappingList before loading.
			if (this._srdo == null)
				return;

			PlainObject = new PDOMapping();
			IParameter paramPlainObject = con.HostParameterSet.GetParameter(IoChannelParamID);
			PlainObject.LoadFromConfig(PlainDataElem, paramPlainObject);

			// The data type is kept in the plain element's user comment, which is where
			// SaveToConfig writes it.
			_stDatatype =PlainDataElem.UserComment;
            InverseObject = new PDOMapping();
            InverseObject.LoadFromConfig(InverseDataElem);
        } 
        #endregion

        #region SaveIoChannel
        public void SaveIoChannel(InformationDirection SRDODirection,  IConnector conToModify)
        {
			if (this._srdo == null)
				return;

			IConverterToIEC3 converT = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.IECLanguageDefault) as IConverterToIEC3;

			long lIoChannelParamID = IoChannelParamID;

			// TX SRDOs become input channels and RX SRDOs output channels; an Invalid direction
			// removes the channel parameter instead.
			ChannelType type = (SRDODirection == InformationDirection.TX) ? ChannelType.Input : ChannelType.Output;
			if (SRDODirection == InformationDirection.Invalid)
				type = ChannelType.None;

			if (type == ChannelType.None)
			{ 
				conToModify.HostParameterSet.RemoveParameter(lIoChannelParamID);
				return;
			}


			// Gives, for example, '16#6000:16#01' for index 0x6000 subindex 1.
			string sDescription = "16#" + PlainObject.uiIndex.ToString("X4") + ":16#" + PlainObject.usSubIndex.ToString("X2");

			IParameter13 param = conToModify.HostParameterSet.GetParameter(lIoChannelParamID) as IParameter13;
			if (param != null)
			{
				// An existing parameter is reused only if its type, channel type and description
				// all match; otherwise it is removed and recreated.
				if ((param as IParameter10).ParamType != "std:" + Datatype ||
					type != param.ChannelType ||
					param.UserComment != sDescription)
				{
					conToModify.HostParameterSet.RemoveParameter(lIoChannelParamID);
					param = null;
				}
			}
			if (param == null)
			{
				param = conToModify.HostParameterSet.AddParameter(lIoChannelParamID, PlainObject.stName, 
					AccessRight.ReadWrite, AccessRight.ReadWrite, type, "std:" + Datatype) as IParameter13;
				IStringRef desRef = (conToModify.HostParameterSet as IParameterSet2).StringTable.CreateStringRef(string.Empty, string.Empty, sDescription);
				param.SetDescription(desRef);
				param.UserComment = sDescription;
			}

			int iBitOffsetInSRDO = BitOffsetInSRDO;
			// Shifts the bit range by the offset within the SRDO, so a 16-bit object at offset 24
			// covers bits 24 to 39. DriverSpecific is refreshed on every call, including for a
			// reused parameter.
			uint UnsafeDriverSpecific = PDOHelper.CalculateDriverSpecific(0, (ushort)(iBitOffsetInSRDO + PlainObject.usStartbit), (ushort)(iBitOffsetInSRDO + PlainObject.usEndbit));
			param.DriverSpecific = converT.GetInteger(UnsafeDriverSpecific, TypeClass.T_DWORD);
        }
        #endregion

        #region SaveToConfig
        public void SaveToConfig(IConnector con, IDataElement PlainDataElem, IDataElement InverseDataElem)
        {
            IStringTable strTable = (con.HostParameterSet as IParameterSet2).StringTable;
            PlainObject.SaveToDataElement(strTable, PlainDataElem as IDataElement8);
            // Stores the data type where LoadFromConfig reads it back.
            PlainDataElem.UserComment = Datatype;
            InverseObject.SaveToDataElement(strTable, InverseDataElem as IDataElement8);
        }
		#endregion
		#region GetSuitablePlainObject/GetSuitableInverseObject
		private static PDOMapping GetSuitableMapping(ObjectDictionary OD, PDOMapping mapping)
		{
			// Builds a mapping that spans the whole counterpart object, from bit 0 to size minus 1
			// (0 to 15 for a 16-bit object). Returns null if the mapping is null, if its object or
			// counterpart is not found, or if any exception is thrown.
			PDOMapping suitableMapping = null;
			if (mapping != null)
			{
				try
				{
					MappingFinder finder = OD.SRDOMappingFinder;
					ODObject odObj = OD.GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);
					if (odObj != null)
					{
						ODObject searchedObj = finder.GetMatchingSRDOMappingObject(odObj);
						if (searchedObj != null)
						{
							suitableMapping = new PDOMapping();
							suitableMapping.stName = searchedObj.sName;
							suitableMapping.uiIndex = searchedObj.uiIndex;
							suitableMapping.usSubIndex = searchedObj.usSubIndex;
							suitableMapping.uiLength = searchedObj.uiBitSize;
							suitableMapping.usStartbit = 0;
							suitableMapping.usEndbit = (ushort)(searchedObj.uiBitSize - 1);
						}
					}
				}
				catch { }
			}
			return suitableMapping;
		}

		public PDOMapping GetSuitablePlainObject(ObjectDictionary OD)
		{
			// The plain candidate is found from the inverse object, and the inverse candidate from
			// the plain object.
			return GetSuitableMapping(OD, InverseObject);
		}

		public PDOMapping GetSuitableInverseObject(ObjectDictionary OD)
		{
			return GetSuitableMapping(OD, PlainObject);
		}
		#endregion
        #region Fields
		private SRDO _srdo;
        private string _stDatatype;
        #endregion
        #region Members
        public PDOMapping InverseObject;
        public PDOMapping PlainObject;
        #endregion

	}
	#endregion
}
