using System;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The explicit numbers are the stored values, so existing members must not be renumbered.
	/// </summary>
	public enum CyclicDataCmdType
	{
		CmdTypeLRD = 0,
		CmdTypeLWR = 1,
		CmdTypeLRW = 2
	}

	public enum EL69xx
	{
		EL6900 = 0,
		EL6910 = 1,
		EK1960 = 2
	}

	public enum PDOTYPE
	{
		RX = 0,
		TX = 1,
	}

	public enum MyGenericCellDataType
	{
		Undefined = 0,
		Range32 = 1,
		FixedChoice = 2,
		Real = 3
	}

	internal enum EndCompoundType
	{
		MasterChange = 0,
		ModularChange = 1,
		LogicalDeviceChange = 2,
		RemoveTaskCall = 3
	}

	/// <summary>
	/// Stored as a byte. Requests use odd codes, and the matching response is the next even code.
	/// </summary>
	internal enum ETC_SDO_INFO_REQUESTRESPONSE : byte
	{
		SDO_INFO_GET_OD_LIST_REQUEST = 0x01,
		SDO_INFO_GET_OD_LIST_RESPONSE = 0x02,
		SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST = 0x03,
		SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE = 0x04,
		SDO_INFO_GET_ENTRY_DESCRIPTION_REQUEST = 0x05,
		SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE = 0x06,
		SDO_INFO_GET_ERROR_REQUEST = 0x07
	}

	internal enum ETC_SDO_INFO_OBJECT_CODE
	{
		ObjectCode_Variable = 0x07,
		ObjectCode_ARRAY = 0x08,
		ObjectCode_Record = 0x09
	}

	/// <summary>
	/// Backed by ushort, so a list type fits a 16-bit field.
	/// </summary>
	internal enum ETC_SDO_INFO_LIST_TYPE : ushort
	{
		GetNumberOfObjects = 0x0000,
		AllObjects = 0x0001,
		MappableRxPDO = 0x0002,
		MappableTxPDO = 0x0003,
		ReplacementObjects = 0x0004,
		StartupObjects = 0x0005
	}

	/// <summary>
	/// Field order and widths define the layout, so fields must not be reordered or retyped.
	/// </summary>
	public struct ETCStructSyncChannel
	{
		public uint uiPhysStartAdr; // Physical start address
		public uint uiLength; // Length of process data
		public byte byFlagTypeDir;
		public byte byFlagEvent;
		public byte byFlagCtrl; // Configuration

		public byte byType; // SM type
		public byte byVirtual; // virtual syncmanager list entry

	}

	public struct ETCStructMMUChannel
	{
		public UInt32 dwGlobStartAdr;	// cyclic process data address
		public UInt32 uiLength; 			// length of process data field
		public Byte byStartBit;  		// Bit offset cyclic process data   (global address)  blOffsBitGlobAdr
		public Byte byEndBit;    		// Bit offset cyclic process data   (global address)  bhOffsBitGlobAdr
		public UInt32 uiPhysStartAdr;	// address in ETC syncmanager phys process data area  bhSyncmAdr
		/// <summary>
		/// For output data this offset is always 0.
		/// </summary>
		public Byte byLogicalStartBit; // bit offset in ETC syncmanager phys process data. only for input data. alwaýs 0 for output data
		public Byte byAccess;				// Read/Write access
		public UInt32 dwFlags;
	}

}
