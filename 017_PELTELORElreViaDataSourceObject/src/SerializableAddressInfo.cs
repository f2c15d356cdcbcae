/*
 * Base persistable address info that stores only a size, copied from any IAddressInfo, and
 * compares instances by that size alone.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{C098CE52-EFE1-4A85-B74C-E28453A51E9A}")]
	[StorageVersion("3.3.0.0")]
	public class SerializableAddressInfo : GenericObject2, IAddressInfo
	{
		/// <summary>
		/// Protected so that subclasses can set it; SerializableConstAddressInfo forces it to 0.
		/// </summary>
		[DefaultSerialization("Size"), StorageVersion("3.3.0.0"), DefaultDuplication]
		protected int _iSize;

		public SerializableAddressInfo()
			: base()
		{ }

		public SerializableAddressInfo(IAddressInfo addrInfo)
		{
			if (addrInfo == null) throw new ArgumentNullException("addrInfo");
			_iSize = addrInfo.Size;
		}

		#region IAddressInfo Members
		

		/// <summary>
		/// At this level two instances with equal size are equal even when they are different
		/// subclasses; subclasses add their own fields to the comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (!(obj is SerializableAddressInfo))
				return false;

			SerializableAddressInfo another = (SerializableAddressInfo)obj;
			return this._iSize == another._iSize;
		}


		public int Size
		{
			get { return _iSize; }
		}

		#endregion

		public override int GetHashCode()
		{
			return this._iSize.GetHashCode();
		}
	}
}
