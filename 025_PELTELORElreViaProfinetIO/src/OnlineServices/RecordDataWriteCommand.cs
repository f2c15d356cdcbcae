/*
 * Describes a record write to a PROFINET submodule and the fixed-size header of its response.
 * RecordDataCommand holds the API, slot, subslot and index that address the record.
 * RecordDataWriteCommand adds the data and serializes the request, and RecordDataWriteResponse
 * parses the reply header from raw bytes.
 */
using System;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	internal class RecordDataCommand
	{
		private uint			_API;
		private ushort			_Slot;
		private ushort			_Subslot;
		private ushort			_Index;

		#region Properties

		public uint API
		{
			get { return _API; }
			set { _API = value; }
		}

		public ushort Slot
		{
			get { return _Slot; }
			set { _Slot = value; }
		}

		public ushort Subslot
		{
			get { return _Subslot; }
			set { _Subslot = value; }
		}

		public ushort Index
		{
			get { return _Index; }
			set { _Index = value; }
		}

		#endregion
	}

	internal class RecordDataWriteCommand : RecordDataCommand
	{
		private byte[]			_WriteData;

		// Result
		public byte[] bytes;						// Returned data
		internal ushort error;

		#region Properties

		public byte[] WriteData
		{
			get { return _WriteData; }
			set { _WriteData = value; }
		}

		#endregion

		#region IOnlineDataNodeOperation Members

		/// <summary>
		/// Field order is API, data length, slot, subslot, index, then the data, so the length
		/// comes before the addressing fields. WriteData must be non-null, because its Length is
		/// part of the header.
		/// </summary>
		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(API);					// API
			writer.Write(WriteData.Length);
			writer.Write(Slot);
			writer.Write(Subslot);
			writer.Write(Index);

			writer.Write(WriteData);
		}

		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{
			// Each call replaces any earlier result held in bytes.
			bytes = reader.ReadBytes();
			return true;
		}

		#endregion
	}

	internal class RecordDataWriteResponse
	{
		/// <summary>
		/// Matches the fields Read consumes: four 32-bit values (16 bytes) plus five 16-bit values
		/// (10 bytes) make 26.
		/// </summary>
		public const uint HEADER_LENGTH = 26;

		private uint			_Status;
		private uint			_Cmd;
		private uint			_Pnio;

		private uint			_API;
		private ushort			_Slot;
		private ushort			_SubSlot;
		private ushort			_Index;
		private ushort			_AddVal1;
		private ushort			_AddVal2;

		#region Properties

		public uint Status
		{
			get { return _Status; }
			set { _Status = value; }
		}

		public uint Cmd
		{
			get { return _Cmd; }
			set { _Cmd = value; }
		}

		public uint Pnio
		{
			get { return _Pnio; }
			set { _Pnio = value; }
		}

		public uint API
		{
			get { return _API; }
			set { _API = value; }
		}

		public ushort Slot
		{
			get { return _Slot; }
			set { _Slot = value; }
		}

		public ushort SubSlot
		{
			get { return _SubSlot; }
			set { _SubSlot = value; }
		}

		public ushort Index
		{
			get { return _Index; }
			set { _Index = value; }
		}

		public ushort AddVal1
		{
			get { return _AddVal1; }
			set { _AddVal1 = value; }
		}

		public ushort AddVal2
		{
			get { return _AddVal2; }
			set { _AddVal2 = value; }
		}

		#endregion

		#region Helper methods

		internal static RecordDataWriteResponse Read(PELTELOR.ElreVia.ProfinetIO.Scan.ByteData byteData)
		{
			// The fields are read one after another in this fixed order, so byteData must be
			// positioned at the start of the header. No field is checked.
			RecordDataWriteResponse response = new RecordDataWriteResponse();

			response.Status		= byteData.ReadUInt32();			
			response.Cmd		= byteData.ReadUInt32();
			response.Pnio		= byteData.ReadUInt32();
			response.API		= byteData.ReadUInt32();
			response.Slot		= byteData.ReadUInt16();
			response.SubSlot	= byteData.ReadUInt16();
			response.Index		= byteData.ReadUInt16();
			response.AddVal1	= byteData.ReadUInt16();
			response.AddVal2	= byteData.ReadUInt16();

			return response;
		}

		#endregion Helper methods
	}
}
