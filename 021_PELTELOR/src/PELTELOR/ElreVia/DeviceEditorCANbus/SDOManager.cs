/*
 * Loads and saves the SDO list stored in a CANopen slave's configuration, working through
 * SDOHelper and EDSFileHelper. SDOs are passed out as SDO wrappers around the helper's ODObjects,
 * and ISDOs coming in are turned back into ODObjects. Saving rebuilds the whole list, links each
 * jump line to its target object, and then writes it back.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	class SDOManager : ISDOManager
	{
		IMetaObject _metaSlave;

		public SDOManager(IMetaObject metaObject)
		{
			this.MetaObject = metaObject;
		}

		#region ISDOManager Members

		public IMetaObject MetaObject
		{
			get
			{
				return _metaSlave;
			}
			// Throws for null or a non-slave object. Since the constructor goes through this
			// setter, it throws in the same cases.
			set
			{
				if(value != null && CANHelper.IsCANopenSlave(value))
				{
					_metaSlave = value;
				}
				else
					throw new Exception("SlaveMetaObject is no valid CANopen slave device.");
			}
		}

		/// <summary>
		/// Uses setLByLS_setHByLS as the default SDO type.
		/// </summary>
		public ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue)
		{
			return CreateSDO(uiIndex, usSubIndex, stName, DataType, stValue, SDOType.setLByLS_setHByLS);
		}

		public ISDO CreateSDO(uint uiIndex, ushort usSubIndex, string stName, TypeClass DataType, string stValue, SDOType eType)
		{
			return new SDO() { Index = uiIndex, SubIndex = usSubIndex, Name = stName, DataType = DataType, Value = stValue, Type = eType };
		}

		public IList<ISDO> LoadSDOs()
		{
			LList<ISDO> sdos = new LList<ISDO>();
			IDeviceObject devObj = CANHelper.GetDeviceObject(MetaObject);
			EDSFileHelper edsHelper = new EDSFileHelper(MetaObject);
			SDOHelper sdoHelper = new SDOHelper(devObj, edsHelper);
			sdoHelper.LoadSDOFromConfig(true, false);
			sdos.AddRange(sdoHelper.SDOList.ConvertAll<SDO>(SDO.ODObjectToSDO));
			return sdos;
		}

		/// <summary>
		/// Throws when MetaObject is not IsToModify, and in that case nothing is saved.
		/// </summary>
		public void SaveSDOs(IList<ISDO> lSDOs)
		{
			if (MetaObject.IsToModify)
			{
				IDeviceObject devObj = CANHelper.GetDeviceObject(MetaObject);
				EDSFileHelper edsHelper = new EDSFileHelper(MetaObject);
				SDOHelper sdoHelper = new SDOHelper(devObj, edsHelper);
				sdoHelper.SDOList = new List<ODObject>();
				foreach (ISDO s in lSDOs)
				{
					sdoHelper.SDOList.Add(SDO.SDOToODObject(s));
				}

				// References are resolved only after the whole list is built, so a jump can point
				// forward. For example, uiJumpLine 3 links to SDOList[2]. A value of 0 or one
				// greater than Count leaves ReferenceSDO untouched.
				foreach (ODObject odobj in sdoHelper.SDOList)
				{
					if (odobj.uiJumpLine != 0 && odobj.uiJumpLine <= sdoHelper.SDOList.Count)
						odobj.ReferenceSDO = sdoHelper.SDOList[(int)odobj.uiJumpLine - 1]; //uiJumpLine begins with 1
				}

				sdoHelper.SaveSDOToConfig();
			}
			else
				throw new Exception("SlaveMetaObject is no modifiable CANopen slave device.");
		}

		#endregion
	}
}
