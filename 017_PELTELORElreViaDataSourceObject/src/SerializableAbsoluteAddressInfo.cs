/*
 * Persistable snapshot of an absolute address: the size from the base class plus area, offset and
 * bit offset copied from an IAbsoluteAddressInfo. Either constructor copies the values once, and
 * afterwards they can only be read through the interface properties. Equality and hashing cover
 * the size and all three location fields.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{59BD1640-555A-47DC-A57C-7F4B18BF0594}")]
	[StorageVersion("3.3.0.0")]
	public class SerializableAbsoluteAddressInfo : SerializableAddressInfo, IAbsoluteAddressInfo
	{
		[DefaultSerialization("Area"), StorageVersion("3.3.0.0"), DefaultDuplication]
		private int _iArea;
		[DefaultSerialization("Offset"), StorageVersion("3.3.0.0"), DefaultDuplication]
		private int _iOffset;
		[DefaultSerialization("BitOffset"), StorageVersion("3.3.0.0"), DefaultDuplication]
		private byte _btBitOffset;

		public SerializableAbsoluteAddressInfo()
			: base()
		{ }

		/// <summary>
		/// Accepts the general interface so that callers holding any address info can pass it;
		/// anything not absolute is rejected with ArgumentException. base(addrInfo) runs before
		/// these checks, so a null argument is reported by the base constructor.
		/// </summary>
		public SerializableAbsoluteAddressInfo(IAddressInfo addrInfo)
			: base(addrInfo)
		{

			if (addrInfo == null)
				throw new ArgumentNullException("addrInfo");

			if (!(addrInfo is IAbsoluteAddressInfo))
				throw new ArgumentException("IAbsoluteAddressInfo required!");

			Initialize((IAbsoluteAddressInfo)addrInfo);
		}

		public SerializableAbsoluteAddressInfo(IAbsoluteAddressInfo addrInfo)
			: base(addrInfo)
		{
			if (addrInfo == null)
				throw new ArgumentNullException("addrInfo");
			Initialize(addrInfo);
		}

		private void Initialize(IAbsoluteAddressInfo addrInfo)
		{
			System.Diagnostics.Debug.Assert(addrInfo != null);
			this._iArea = addrInfo.Area;
			this._iOffset = addrInfo.Offset;
			this._btBitOffset = addrInfo.BitOffset;
		}

		#region IAbsoluteAddressInfo Members

		public byte BitOffset
		{
			get { return _btBitOffset; }
		}

		public int Area
		{
			get { return _iArea; }
		}

		public int Offset
		{
			get { return _iOffset; }
		}
		#endregion

		/// <summary>
		/// The type test uses is, so an instance of a subclass can compare equal; base.Equals also
		/// compares size.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (!(obj is SerializableAbsoluteAddressInfo))
				return false;

			SerializableAbsoluteAddressInfo another = (SerializableAbsoluteAddressInfo)obj;
			return base.Equals(obj) && this._iArea == another._iArea && this._btBitOffset == another._btBitOffset && this._iOffset == another._iOffset;
		}

		/// <summary>
		/// XOR of the four components; objects that are equal produce equal hashes because Equals
		/// compares the same fields.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this._iArea.GetHashCode() ^ this._iOffset.GetHashCode() ^ this._btBitOffset.GetHashCode();
		}
	}
}
