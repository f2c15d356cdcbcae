/*
 * Holds one stack frame read for a core dump: its byte size, its start pointer boxed as uint or
 * ulong, and its data bytes.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core;

	internal class RawStackFrame
	{
		#region members
		private byte[] _data;
		/// <summary>
		/// Size must be set before Data is read, because the getter copies exactly Size bytes.
		/// </summary>
		private uint _size = UInt32.MaxValue;
		private object _ptr = 0;
		#endregion
		#region methods
		public RawStackFrame()
		{
		}

		public uint Size
		{
			get
			{
				return this._size;
			}
			set
			{
				this._size = value;
			}
		}

		public object Pointer
		{
			get
			{
				return this._ptr;
			}
			set
			{
				this._ptr = value;
			}
		}

		public byte[] Data
		{
			get
			{
				// Returns a new array holding the first Size bytes, so changes to it do not touch
				// the stored data.
				byte[] tmp = new byte[this.Size];
				Array.Copy(this._data, tmp, this.Size);
				return tmp;
			}
			set
			{
				this._data = value;
			}
		}
		#endregion
	}
}
