/*
 * Immutable absolute address of a memory block, made of an area index, a byte offset and a byte
 * size. RawDataLoader builds one to request raw memory through monitoring; the fields are set only
 * in the constructor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class AbsoluteAddressInfo : IAbsoluteAddressInfo
	{
		#region members
		private UInt16 _area;
		private int _offset;
		private int _size;
		#endregion
		#region methods
		public AbsoluteAddressInfo( UInt16 area, int offset, int size )
		{
			this._area = area;
			this._offset = offset;
			this._size = size;
		}

		/// <summary>
		/// The area is stored as UInt16 and widened to int here, so it is never negative and never
		/// above 65535.
		/// </summary>
		public int Area
		{
			get
			{
				return this._area;
			}
		}

		public int Offset
		{
			get
			{
				return this._offset;
			}
		}

		/// <summary>
		/// Returns the fixed value 0xff whatever the constructor received.
		/// </summary>
		public byte BitOffset
		{
			get
			{
				return 0xff;
			}
		}

		public int Size
		{
			get
			{
				return this._size;
			}
		}
		#endregion
	}
}
