using System;
using System.Runtime.InteropServices;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Holds the fixed download header, tracks the section sizes and derives each section offset so
	/// that the sections follow the header back to back in a fixed order.
	/// </summary>
	internal class CompactDownloadHeader
	{
		private CodeHeader _header;
		private bool _bMotorola;
		private uint _uiDeviceHeaderSize;
		/// <summary>
		/// The code size is kept outside the header struct because Write never emits it. It only
		/// feeds the application info offset.
		/// </summary>
		private uint _uiSizeCode;

		/// <summary>
		/// Creates the header with the default tag and version.
		/// </summary>
		/// <param name="bMotorola">True if the values are written in Motorola byte order.</param>
		public CompactDownloadHeader(bool bMotorola)
		{
			_header.uiHeaderTag = 0x1234ABCD;
			_header.uiHeaderVersion = 2;
			_header.uiCrc = 0;

			_bMotorola = bMotorola;
		}

		/// <summary>
		/// Stored here, but UpdateOffsets does not read it.
		/// </summary>
		public uint DeviceHeaderSize
		{
			get { return _uiDeviceHeaderSize; }
			set
			{
				_uiDeviceHeaderSize = value;
				UpdateOffsets();
			}
		}

		public uint HeaderTag
		{
			get { return _header.uiHeaderTag; }
			set { _header.uiHeaderTag = value; }
		}
		public uint HeaderVersion
		{
			get { return _header.uiHeaderVersion; }
			set { _header.uiHeaderVersion = value; }
		}
		/// <summary>
		/// This is the marshalled size of CodeHeader: ten uints, two ushorts and fifteen uints, 104
		/// bytes in all. It is also the offset of the code, so adding, removing or resizing a
		/// struct field moves every section.
		/// </summary>
		public uint HeaderSize
		{
			get { return (uint)Marshal.SizeOf(typeof(CodeHeader)); }
		}
		public uint TotalSize
		{
			get { return _header.uiTotalSize; }
			set { _header.uiTotalSize = value; }
		}
		public uint DeviceType
		{
			get { return _header.uiDeviceType; }
			set { _header.uiDeviceType = value; }
		}
		public uint DeviceId
		{
			get { return _header.uiDeviceId; }
			set { _header.uiDeviceId = value; }
		}
		public uint DeviceVersion
		{
			get { return _header.uiDeviceVersion; }
			set { _header.uiDeviceVersion = value; }
		}
		public uint Flags
		{
			get { return _header.uiFlags; }
			set { _header.uiFlags = value; }
		}
		public uint CompilerVersion
		{
			get { return _header.uiCompilerVersion; }
			set { _header.uiCompilerVersion = value; }
		}
		/// <summary>
		/// Setting a size recomputes all offsets, so a later change of one size cannot leave stale
		/// offsets behind it.
		/// </summary>
		public uint CodeAreaSize
		{
			get { return _header.uiCodeAreaSize; }
			set
			{
				_header.uiCodeAreaSize = value;
				UpdateOffsets();
			}
		}
		public ushort CodeAreaIndex
		{
			get { return _header.usCodeAreaIndex; }
			set { _header.usCodeAreaIndex = value; }
		}
		public ushort CodeAreaFlags
		{
			get { return _header.usCodeAreaFlags; }
			set { _header.usCodeAreaFlags = value; }
		}
		/// <summary>
		/// UpdateOffsets overwrites this and the other Offset setters whenever a size changes, so
		/// values set directly here do not survive.
		/// </summary>
		public uint OffsetCode
		{
			get { return _header.uiOffsetCode; }
			set { _header.uiOffsetCode = value; }
		}
		public uint SizeCode
		{
			get { return _uiSizeCode; }
			set
			{
				_uiSizeCode = value;
				UpdateOffsets();
			}
		}

		public uint SizeInArea
		{
			get { return _header.uiSizeInArea; }
			set
			{
				_header.uiSizeInArea = value;
				UpdateOffsets();
			}
		}
		public uint OffsetApplicationInfo
		{
			get { return _header.uiOffsetApplicationInfo; }
			set { _header.uiOffsetApplicationInfo = value; }
		}
		public uint SizeApplicationInfo
		{
			get { return _header.uiSizeApplicationInfo; }
			set
			{
				_header.uiSizeApplicationInfo = value;
				UpdateOffsets();
			}
		}
		public uint OffsetAreaTable
		{
			get { return _header.uiOffsetAreaTable; }
			set { _header.uiOffsetAreaTable = value; }
		}
		public uint SizeAreaTable
		{
			get { return _header.uiSizeAreaTable; }
			set
			{
				_header.uiSizeAreaTable = value;
				UpdateOffsets();
			}
		}
		public uint OffsetFunctionTable
		{
			get { return _header.uiOffsetFunctionTable; }
			set { _header.uiOffsetFunctionTable = value; }
		}
		public uint SizeFunctionTable
		{
			get { return _header.uiSizeFunctionTable; }
			set
			{
				_header.uiSizeFunctionTable = value;
				UpdateOffsets();
			}
		}
		public uint OffsetExternalFunctionTable
		{
			get { return _header.uiOffsetExternalFunctionTable; }
			set { _header.uiOffsetExternalFunctionTable = value; }
		}
		public uint SizeExternalFunctionTable
		{
			get { return _header.uiSizeExternalFunctionTable; }
			set
			{
				_header.uiSizeExternalFunctionTable = value;
				UpdateOffsets();
			}
		}
		public uint OffsetRegisterIecFunctionTable
		{
			get { return _header.uiOffsetRegisterIecFunctionTable; }
			set { _header.uiOffsetRegisterIecFunctionTable = value; }
		}
		public uint SizeRegisterIecFunctionTable
		{
			get { return _header.uiSizeRegisterIecFunctionTable; }
			set
			{
				_header.uiSizeRegisterIecFunctionTable = value;
				UpdateOffsets();
			}
		}
		public uint OffsetBlob
		{
			get { return _header.uiOffsetBlob; }
			set { _header.uiOffsetBlob = value; }
		}
		public uint SizeBlob
		{
			get { return _header.uiSizeBlob; }
			set
			{
				_header.uiSizeBlob = value;
				UpdateOffsets();
			}
		}
		public uint Crc
		{
			get { return _header.uiCrc; }
			set { _header.uiCrc = value; }
		}
		/// <summary>
		/// Lays the sections out back to back: code, application info, area table, function table,
		/// external function table, register IEC function table, blob. For example, with a code
		/// size of 512 and an application info size of 32, the code is at 104, the application info
		/// at 616 and the area table at 648. The uint sums wrap without error if the sizes add up
		/// past 4 GB.
		/// </summary>
		public void UpdateOffsets()
		{
			OffsetCode = HeaderSize;
			OffsetApplicationInfo = OffsetCode + SizeCode;
			OffsetAreaTable = OffsetApplicationInfo + SizeApplicationInfo;
			OffsetFunctionTable = OffsetAreaTable + SizeAreaTable;
			OffsetExternalFunctionTable = OffsetFunctionTable + SizeFunctionTable;
			OffsetRegisterIecFunctionTable = OffsetExternalFunctionTable + SizeExternalFunctionTable;
			OffsetBlob = OffsetRegisterIecFunctionTable + SizeRegisterIecFunctionTable;
		}
        /// <summary>
        /// This function writes the values to the stream.
        /// </summary>
        /// <param name="writer">The bynary writer to which the values are written.</param>
		public void Write(BinaryWriter writer)
		{
			// Every value is written in the byte order chosen in the constructor.
			ConvertHelper convertHelper = new ConvertHelper(_bMotorola);
			long lOldPosition = writer.BaseStream.Position;
			// The header always goes at the start of the stream, so the caller can write the body
			// first and fill in the header last. This needs a seekable stream.
			writer.BaseStream.Position = 0;

			convertHelper.WriteUint32(writer, HeaderTag);
			convertHelper.WriteUint32(writer, HeaderVersion);
			// The computed struct size is written, not uiHeaderSize, which is never set.
			convertHelper.WriteUint32(writer, HeaderSize);
			// The write order here is the wire layout and matches the CodeHeader field order. Any
			// change must be made on both sides.
			convertHelper.WriteUint32(writer, SizeInArea);
			convertHelper.WriteUint32(writer, DeviceType);
			convertHelper.WriteUint32(writer, DeviceId);
			convertHelper.WriteUint32(writer, DeviceVersion);
			convertHelper.WriteUint32(writer, Flags);
			convertHelper.WriteUint32(writer, CompilerVersion);
			convertHelper.WriteUint32(writer, CodeAreaSize);
			// The only two 16-bit fields. They keep the following uints 4-byte aligned at offset
			// 40.
			convertHelper.WriteUint16(writer, CodeAreaIndex);
			convertHelper.WriteUint16(writer, CodeAreaFlags);
			convertHelper.WriteUint32(writer, OffsetCode);
			convertHelper.WriteUint32(writer, TotalSize);
			convertHelper.WriteUint32(writer, OffsetApplicationInfo);
			convertHelper.WriteUint32(writer, SizeApplicationInfo);
			convertHelper.WriteUint32(writer, OffsetAreaTable);
			convertHelper.WriteUint32(writer, SizeAreaTable);
			convertHelper.WriteUint32(writer, OffsetFunctionTable);
			convertHelper.WriteUint32(writer, SizeFunctionTable);
			convertHelper.WriteUint32(writer, OffsetExternalFunctionTable);
			convertHelper.WriteUint32(writer, SizeExternalFunctionTable);
			convertHelper.WriteUint32(writer, OffsetRegisterIecFunctionTable);
			convertHelper.WriteUint32(writer, SizeRegisterIecFunctionTable);
			convertHelper.WriteUint32(writer, OffsetBlob);
			convertHelper.WriteUint32(writer, SizeBlob);
			convertHelper.WriteUint32(writer, Crc);

			// Restores the caller's position, so the body writing can continue after the header
			// has been filled in.
			writer.BaseStream.Position = lOldPosition;
		}

		/// <summary>
		/// The field order and types define the marshalled size used as HeaderSize. Write emits the
		/// fields in this same order.
		/// </summary>
		public struct CodeHeader
		{
			/// <summary>
			/// 0x1234ABCD constant value for good association
			/// </summary>
			public uint uiHeaderTag;
			/// <summary>
			/// for versioning
			/// </summary>
			public uint uiHeaderVersion;
			/// <summary>
			/// Size of this structure
			/// </summary>
			public uint uiHeaderSize;
			/// <summary>
			/// Complete memory size in the download area. (That includes application id/checksum/size etc. 
			/// It is the size of the block downloaded)
			/// </summary>
			public uint uiSizeInArea;
			/// <summary>
			/// Taken from application
			/// </summary>
			public uint uiDeviceType;
			/// <summary>
			/// Taken from device
			/// </summary>
			public uint uiDeviceId;
			/// <summary>
			/// Version of the device
			/// </summary>
			public uint uiDeviceVersion;
			/// <summary>
			/// Flags for download information
			/// </summary>
			public uint uiFlags;

			/// <summary>
			/// The compiler version that was used to build the application.
			/// </summary>
			public uint uiCompilerVersion;
			public uint uiCodeAreaSize;
			/// <summary>
			/// Index of the memory area where the code is downloaded to.
			/// </summary>
			public ushort usCodeAreaIndex;
			public ushort usCodeAreaFlags;

			/// <summary>
			/// Offset of the code in this download file
			/// </summary>
			public uint uiOffsetCode;
			public uint uiTotalSize;

			/// <summary>
			/// Offset of the Application-Info structure in this download file
			/// </summary>
			public uint uiOffsetApplicationInfo;
			/// <summary>
			/// Size of the Application-Info structure in this download file
			/// </summary>
			public uint uiSizeApplicationInfo;
			/// <summary>
			/// Offset of the downloadee-memory-area-table in this download file
			/// </summary>
			public uint uiOffsetAreaTable;
			/// <summary>
			/// Size of the downloadee-memory-area-table in this download file
			/// </summary>
			public uint uiSizeAreaTable;
			/// <summary>
			/// Offset of the function-table in this download file.
			/// </summary>
			public uint uiOffsetFunctionTable;
			/// <summary>
			/// Size of the function-table in this download file
			/// </summary>
			public uint uiSizeFunctionTable;
			/// <summary>
			/// Offset of the external-function-table in this download file
			/// </summary>
			public uint uiOffsetExternalFunctionTable;
			/// <summary>
			/// Size of the external-function-table in this download file
			/// </summary>
			public uint uiSizeExternalFunctionTable;
			/// <summary>
			/// Offset of the registeriec-function-table in this download file.
			/// </summary>
			public uint uiOffsetRegisterIecFunctionTable;
			/// <summary>
			/// Size of the registeriec-function-table in this download file
			/// </summary>
			public uint uiSizeRegisterIecFunctionTable;
			/// <summary>
			/// Offset of the blob in this download file
			/// </summary>
			public uint uiOffsetBlob;
			/// <summary>
			/// Size of the blob in this download file
			/// </summary>
			public uint uiSizeBlob;
			/// <summary>
			/// CRC value
			/// </summary>
			public uint uiCrc;
		};

	}
}
