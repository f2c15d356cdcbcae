/*
 * Parses PROFINET diagnosis and identification and maintenance (I&M) records from ByteData buffers
 * into objects. DiagnosisData.Read reads a block header, an optional API field and the fixed
 * address fields. It then uses the USI value to choose between a list of channel, extended channel
 * or qualified channel entries and raw manufacturer bytes. SubmoduleState decodes a 16-bit
 * submodule state word into bit fields. The I&M classes read fixed-width fields in sequence and
 * expose them as properties for a property grid, where DefaultExpandableObjectConverter shows
 * nested objects as expandable rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.DeviceEditor;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
	/// <summary>
	/// Filled only by Read. For a USI above 0x7FFF other than 0x8000, 0x8002 and 0x8003,
	/// channelDiagItems stays empty and manfacturerDiag stays null.
	/// </summary>
	internal class DiagnosisData
	{
		internal BlockHeader blockHeader = null;
		//optional
		internal uint api;
		internal ushort slot;
		internal ushort sublsot;
		internal ushort channelNumber;
		internal ushort channelProperties;
		internal ushort usi;
		/// <summary>
		/// Holds entries of a single kind per block. Derived entry types are stored through the
		/// base type, so readers must cast them to reach the extended fields.
		/// </summary>
		internal List<ChannelDiagnosisData> channelDiagItems = new List<ChannelDiagnosisData>();
		/// <summary>
		/// Set only for USI values up to 0x7FFF, and holds all bytes left in the block after the
		/// USI.
		/// </summary>
		internal byte[] manfacturerDiag;

		/// <summary>
		/// BlockLength includes the two version bytes, so they are subtracted first, and the API
		/// takes 4 more bytes when the block version low is 1. For example, BlockLength 20 with
		/// version low 1 leaves 14 bytes: 10 for slot, subslot, channel number, channel properties
		/// and USI, and 4 for entries.
		/// </summary>
		internal static DiagnosisData Read(ByteData bytes)
		{
			DiagnosisData Datas = new DiagnosisData();
			Datas.blockHeader = BlockHeader.Read(bytes);
			uint lenght = Datas.blockHeader.BlockLength;
			if (lenght < 2)
				throw new FormatException("Invalid diagnosis block length.");
			lenght -= 2;

			if (Datas.blockHeader.BlockVersionLow == 1)
			{
				if (lenght < 4)
					throw new FormatException("Invalid diagnosis block length.");
				Datas.api = bytes.ReadUInt32();
				lenght -= 4;
			}

			// Compared as long so that uint and int values mix without wrapping. A header claiming
			// more data than remains in the buffer fails with FormatException instead of reading
			// past the end.
			if ((long)lenght > (long)bytes.Bytes.Length - (long)bytes.Pos)
				throw new FormatException("Invalid diagnosis block length.");

			// The block body is copied into its own big-endian buffer, so the entry loops below
			// stop at the block end and never run into the data that follows.
			byte[] buff = bytes.ReadBytes(lenght);
			ByteData datas = new ByteData(buff, TargetByteOrder.BigEndian);
			Datas.slot = datas.ReadUInt16();
			Datas.sublsot = datas.ReadUInt16();
			Datas.channelNumber = datas.ReadUInt16();
			Datas.channelProperties = datas.ReadUInt16();
			Datas.usi = datas.ReadUInt16();
			// The USI chooses the entry format: 0x8000 gives 6-byte channel entries, 0x8002 gives
			// 12-byte extended entries and 0x8003 gives 16-byte qualified entries. Each loop reads
			// until fewer bytes than one entry remain, so a trailing partial entry is dropped.
			if(Datas.usi == 0x8000)
			{
				ChannelDiagnosisData tmp = ChannelDiagnosisData.Read(datas);
				while(tmp != null)
				{
					Datas.channelDiagItems.Add(tmp);
					tmp = ChannelDiagnosisData.Read(datas);
				}
			}
			else if (Datas.usi == 0x8002)
			{
				ExtChannelDiagnosisData tmp = ExtChannelDiagnosisData.Read(datas);
				while (tmp != null)
				{
					Datas.channelDiagItems.Add(tmp);
					tmp = ExtChannelDiagnosisData.Read(datas);
				}
			}
			else if (Datas.usi == 0x8003)
			{
				QualifiedChannelDiagnosisData tmp = QualifiedChannelDiagnosisData.Read(datas);
				while (tmp != null)
				{
					Datas.channelDiagItems.Add(tmp);
					tmp = QualifiedChannelDiagnosisData.Read(datas);
				}
			}
			else if(Datas.usi <= 0x7FFF)
			{
				Datas.manfacturerDiag = datas.ReadBytes((uint)(datas.Bytes.Length - datas.Pos));
			}
			return Datas;
		}
	}

	/// <summary>
	/// Wraps one 16-bit state word and decodes fields on each property read. For example, 0x0840
	/// has bit 6 set, so DiagInfo is true; bits 11 to 14 give IdentInfo 1, which is Substitute;
	/// bits 7 to 10 give ARInfo 0, which is Own.
	/// </summary>
	internal class SubmoduleState
	{
		/// <summary>
		/// Values for Ident information.
		/// </summary>
		internal enum IdentInfos { OK = 0x0, Substitute = 0x1, Wrong = 0x2, NoSubmodule = 0x3 };
		/// <summary>
		/// Values for AR information.
		/// </summary>
		internal enum ARInfos { Own = 0x0, ApplicationReadyPending = 0x1, SuperordinatedLocked = 0x2, LockedByIOController = 0x3, LockedByIOSupervisor = 0x4 };
		/// <summary>
		/// Values for detail information.
		/// </summary>
		internal enum Details { No_submodule = 0x0, Wrong_submodule = 0x1, LockedByIOController = 0x2, ApplicationReadyPending = 0x4, Substitute = 0x7 };

		private ushort submoduleState;
		internal SubmoduleState(ushort submoduleState)
		{
			this.submoduleState = submoduleState;
		}

		/// <summary>
		/// Only in IO supervisor use, the FI bit is used to extend the diagnoses set by IODControl, it is shown in the Information flag.
		/// 
		/// True = fault cause is not only the planning of the module
		/// False = normal
		/// </summary>
		internal bool FormatIndicator
		{
			get
			{
				// Reads bit 15 alone.
				return (((submoduleState >> 0xF) & 0x1) > 0);
			}
		}

		/// <summary>
		/// Additional information to the state of the module(detail flag).
		/// </summary>
		internal Details Detail
		{
			get
			{
				// Masks off only bit 15, so the value also contains the ARInfo, IdentInfo and flag
				// bits. It equals a named Details value only when those bits are all zero.
				return (Details)((ushort)(submoduleState & (ushort)0x7FFF));
			}
		}

		/// <summary>
		/// Indicate that takeover is not allowed (error group ‘Wrong submodule plugged’).
		/// </summary>
		internal bool TakeoverNotAllowed
		{
			get
			{
				// Compares the low three bits only. For example, 0x0809 gives 1 and so true, while
				// 0x000B gives 3 and so false.
				return ((submoduleState & 0x7) == 0x1);
			}
		}

		/// <summary>
		/// Indicate that the channel diagnosis is with user defined qualified diagnosis info.	
		/// </summary>
		internal bool QualifiedInfo
		{
			get
			{
				return (((submoduleState >> 3) & 0x1) == 0x1);
			}
		}

		/// <summary>
		/// Maintenance is required.
		/// As an aggregation of detailed maintenance status reports with the local diagnosis manager (LDM). Is shown in the Information flag.
		/// </summary>
		internal bool MaintenanceRequired
		{
			get
			{
				return (((submoduleState >> 4) & 0x1) == 0x1);
			}
		}

		/// <summary>
		/// Maintenance is demanded.
		/// As an aggregation of detailed maintenance status reports with the local diagnosis manager (LDM). Is shown in the Information flag.
		/// </summary>
		internal bool MaintenanceDemanded
		{
			get
			{
				return (((submoduleState >> 5) & 0x1) == 0x1);
			}
		}

		/// <summary>
		/// Indicate that the submodule has diagnosis information, it is shown in the Information flag.
		/// </summary>
		internal bool DiagInfo
		{
			get
			{
				return (((submoduleState >> 6) & 0x1) == 0x1);
			}
		}

		/// <summary>
		/// Indicate the AR info of module, it is shown in the Information flag.
		/// </summary>
		internal ARInfos ARInfo
		{
			get
			{
				// Bits 7 to 10. Values 5 to 15 have no named ARInfos member and come back as plain
				// numbers.
				return (ARInfos)((submoduleState >> 7) & 0xF);
			}
		}
		
		/// <summary>
		/// Indicate the Ident info of module, it is shown in the Information flag.
		/// </summary>
		internal IdentInfos IdentInfo
		{
			get
			{
				// Bits 11 to 14. Values above 3 have no named IdentInfos member.
				return (IdentInfos)((submoduleState >> 11) & 0xF);
			}
		}
	}


	/// <summary>
	/// Each Read starts at the current position and advances it. It returns null when too few bytes
	/// remain for a whole entry, which is how the DiagnosisData loops detect the end.
	/// </summary>
	internal class ChannelDiagnosisData
	{
		internal ushort channelNumber;
		internal ushort channelProperties;
		internal ushort channelErrorType;
		internal static ChannelDiagnosisData Read(ByteData byteData)
		{
			if (byteData.Pos + 6 > byteData.Bytes.Length)
				return null;
			ChannelDiagnosisData diagData = new ChannelDiagnosisData();
			diagData.channelNumber = byteData.ReadUInt16();
			diagData.channelProperties = byteData.ReadUInt16();
			diagData.channelErrorType = byteData.ReadUInt16();
			return diagData;
		}
	}

	internal class ExtChannelDiagnosisData : ChannelDiagnosisData
	{
		internal ushort extChannelErrorType;
		internal uint extChannelAddValue;
		/// <summary>
		/// Hides the base Read with new, so callers must call it through this type to get 12-byte
		/// entries: the three base fields plus a 2-byte extended error type and a 4-byte added
		/// value.
		/// </summary>
		new internal static ExtChannelDiagnosisData Read(ByteData byteData)
		{
			if (byteData.Pos + 12 > byteData.Bytes.Length)
				return null;
			ExtChannelDiagnosisData diagData = new ExtChannelDiagnosisData();
			diagData.channelNumber = byteData.ReadUInt16();
			diagData.channelProperties = byteData.ReadUInt16();
			diagData.channelErrorType = byteData.ReadUInt16();
			diagData.extChannelErrorType = byteData.ReadUInt16();
			diagData.extChannelAddValue = byteData.ReadUInt32();
			return diagData;
		}
	}

	internal class QualifiedChannelDiagnosisData : ExtChannelDiagnosisData
	{
		internal uint qualifiedChannelQualifier;
		/// <summary>
		/// Reads 16-byte entries: the extended entry plus a 4-byte qualifier.
		/// </summary>
		new internal static QualifiedChannelDiagnosisData Read(ByteData byteData)
		{
			if (byteData.Pos +16 > byteData.Bytes.Length)
				return null;
			QualifiedChannelDiagnosisData diagData = new QualifiedChannelDiagnosisData();
			diagData.channelNumber = byteData.ReadUInt16();
			diagData.channelProperties = byteData.ReadUInt16();
			diagData.channelErrorType = byteData.ReadUInt16();
			diagData.extChannelErrorType = byteData.ReadUInt16();
			diagData.extChannelAddValue = byteData.ReadUInt32();
			diagData.qualifiedChannelQualifier = byteData.ReadUInt32();
			return diagData;
		}
	}
	#region I&M 
	[ReadOnly(true)]
	internal class IM0
	{
		BlockHeader _BlockHeader;
		byte _VendorIDHigh;
		byte _VendorIDLow;
		string _OrderID;
		string _IM_Serial_Number;
		UInt16 _IM_Hardware_Revision;
		IM_Software_Revision _IM_Software_Revision;
		UInt16 _IM_Revision_Counter;
		UInt16 _IM_Profile_ID;
		UInt16 _IM_Profile_Specific_Type;
		IM_Version _IM_Version;
		UInt16 _IM_Supported;

		/// <summary>
		/// Browsable(false) hides the header from the property grid.
		/// </summary>
		[Browsable(false)]
		[TypeConverter(typeof(DefaultExpandableObjectConverter))]
		public BlockHeader BlockHeader
		{
			get { return _BlockHeader; }
			set { _BlockHeader = value; }
		}

		public byte VendorIDHigh
		{
			get { return _VendorIDHigh; }
			set { _VendorIDHigh = value; }
		}

		public byte VendorIDLow
		{
			get { return _VendorIDLow; }
			set { _VendorIDLow = value; }
		}

		public string OrderID
		{
			get { return _OrderID; }
			set { _OrderID = value; }
		}

		public string IM_Serial_Number
		{
			get { return _IM_Serial_Number; }
			set { _IM_Serial_Number = value; }
		}

		public UInt16 IM_Hardware_Revision
		{
			get { return _IM_Hardware_Revision; }
			set { _IM_Hardware_Revision = value; }
		}
		[TypeConverter(typeof(DefaultExpandableObjectConverter))]
		public IM_Software_Revision IM_Software_Revision
		{
			get { return _IM_Software_Revision; }
			set { _IM_Software_Revision = value; }
		}

		public UInt16 IM_Revision_Counter
		{
			get { return _IM_Revision_Counter; }
			set { _IM_Revision_Counter = value; }
		}

		public UInt16 IM_Profile_ID
		{
			get { return _IM_Profile_ID; }
			set { _IM_Profile_ID = value; }
		}

		public UInt16 IM_Profile_Specific_Type
		{
			get { return _IM_Profile_Specific_Type; }
			set { _IM_Profile_Specific_Type = value; }
		}
		[TypeConverter(typeof(DefaultExpandableObjectConverter))]
		public IM_Version IM_Version
		{
			get { return _IM_Version; }
			set { _IM_Version = value; }
		}

		public UInt16 IM_Supported
		{
			get { return _IM_Supported; }
			set { _IM_Supported = value; }
		}

		/// <summary>
		/// Reads the fixed layout in order after the header: 2 vendor ID bytes, a 20-byte order ID,
		/// a 16-byte serial number, then the hardware revision, 4 software revision bytes, three
		/// more words, 2 version bytes and the supported word. These total 54 bytes, the same body
		/// size that IM1 and IM4 read.
		/// </summary>
		internal static IM0 Read(ByteData byteData)
		{
			IM0 IMObj = new IM0();
			IMObj._BlockHeader = BlockHeader.Read(byteData);
			IMObj._VendorIDHigh = byteData.ReadByte();
			IMObj._VendorIDLow = byteData.ReadByte();
			byte[] buffText = byteData.ReadBytes(20);
			IMObj._OrderID = Encoding.ASCII.GetString(buffText);
			buffText = byteData.ReadBytes(16);
			// Only the serial number is trimmed; OrderID keeps any padding spaces.
			IMObj._IM_Serial_Number = Encoding.ASCII.GetString(buffText).TrimEnd(' ');
			IMObj._IM_Hardware_Revision = byteData.ReadUInt16();
			IMObj._IM_Software_Revision = IM_Software_Revision.Read(byteData);
			IMObj._IM_Revision_Counter = byteData.ReadUInt16();
			IMObj._IM_Profile_ID = byteData.ReadUInt16();
			IMObj._IM_Profile_Specific_Type = byteData.ReadUInt16();
			IMObj._IM_Version = IM_Version.Read(byteData);
			IMObj._IM_Supported = byteData.ReadUInt16();

			return IMObj;

		}
	}

	internal class IM_Version
	{
		byte _IM_Version_Major;
		byte _IM_Version_Minor;

		public byte IM_Version_Major
		{
			get { return _IM_Version_Major; }
			set { _IM_Version_Major = value; }
		}

		public byte IM_Version_Minor
		{
			get { return _IM_Version_Minor; }
			set { _IM_Version_Minor = value; }
		}

		internal static IM_Version Read(ByteData byteData)
		{
			IM_Version IMObj = new IM_Version();
			IMObj._IM_Version_Major = byteData.ReadByte();
			IMObj._IM_Version_Minor = byteData.ReadByte();
			return IMObj;
		}
	}

	internal class IM_Software_Revision
	{
		char _SWRevisionPrefix;
		byte _IM_SWRevision_Functional_Enhancement;
		byte _IM_SWRevision_Bug_Fix;
		byte _IM_SWRevision_Internal_Change;
		
		public char SWRevisionPrefix
		{
			get { return _SWRevisionPrefix; }
			set { _SWRevisionPrefix = value; }
		}

		public byte IM_SWRevision_Functional_Enhancement
		{
			get { return _IM_SWRevision_Functional_Enhancement; }
			set { _IM_SWRevision_Functional_Enhancement = value; }
		}

		public byte IM_SWRevision_Bug_Fix
		{
			get { return _IM_SWRevision_Bug_Fix; }
			set { _IM_SWRevision_Bug_Fix = value; }
		}

		public byte IM_SWRevision_Internal_Change
		{
			get { return _IM_SWRevision_Internal_Change; }
			set { _IM_SWRevision_Internal_Change = value; }
		}

		/// <summary>
		/// Reads four bytes: an ASCII prefix character, then the functional enhancement, bug fix
		/// and internal change numbers. The prefix is decoded as ASCII, so a byte above 0x7F
		/// becomes '?'.
		/// </summary>
		internal static IM_Software_Revision Read(ByteData byteData)
		{
			IM_Software_Revision IMObj = new IM_Software_Revision();
			string tempstring = Encoding.ASCII.GetString(byteData.ReadBytes(1));
			IMObj._SWRevisionPrefix = tempstring[0];
			IMObj._IM_SWRevision_Functional_Enhancement = byteData.ReadByte();
			IMObj._IM_SWRevision_Bug_Fix = byteData.ReadByte();
			IMObj._IM_SWRevision_Internal_Change = byteData.ReadByte();

			return IMObj;
		}
	}

	[ReadOnly(true)]
	internal class IM4
	{
		BlockHeader _BlockHeader;
		[Browsable(false)]
		[TypeConverter(typeof(DefaultExpandableObjectConverter))]
		public BlockHeader BlockHeader
		{
			get { return _BlockHeader; }
			set { _BlockHeader = value; }
		}

		/// <summary>
		/// Keeps only the header. The 54 body bytes are read and discarded so that the position
		/// ends after the block.
		/// </summary>
		internal static IM4 Read(ByteData byteData)
		{
			IM4 IMObj = new IM4();
			IMObj.BlockHeader = BlockHeader.Read(byteData);
			byteData.ReadBytes(54); //ReservedIM

			return IMObj;
		}
	}

	[ReadOnly(true)]
	internal class IM1
	{
		BlockHeader _BlockHeader;
		private string _IM_Tag_Function;
		private string _IM_Tag_Location;

		[Browsable(false)]
		[TypeConverter(typeof(DefaultExpandableObjectConverter))]
		public BlockHeader BlockHeader
		{
			get { return _BlockHeader; }
			set { _BlockHeader = value; }
		}

		public string IM_Tag_Function
		{
			get { return _IM_Tag_Function; }
			set { _IM_Tag_Function = value; }
		}

		public string IM_Tag_Location
		{
			get { return _IM_Tag_Location; }
			set { _IM_Tag_Location = value; }
		}
		/// <summary>
		/// Reads a 32-byte function tag and a 22-byte location tag as ASCII without trimming, so
		/// any padding stays in both strings.
		/// </summary>
		internal static IM1 Read(ByteData byteData)
		{
			IM1 IMObj = new IM1();
			IMObj.BlockHeader = BlockHeader.Read(byteData);
			byte[] buffText = byteData.ReadBytes(32);
			IMObj.IM_Tag_Function = Encoding.ASCII.GetString(buffText);
			buffText = byteData.ReadBytes(22);
			IMObj._IM_Tag_Location = Encoding.ASCII.GetString(buffText);
			return IMObj;
		}
	}
	#endregion

	#region Helper
	/// <summary>
	/// Lets a property grid expand nested objects while ConvertTo returns an empty string for every
	/// value. CanConvertTo answers true for any target type, so a collapsed row shows no summary
	/// text.
	/// </summary>
	class DefaultExpandableObjectConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			return string.Empty;
		}
	}
	#endregion
}
