/*
 * Persistable copy of a property address: the size kept by the base class, plus an instance area
 * and offset and a property area with separate get and set offsets. The constructor copies all
 * five values from an IPropertyAddressInfo, and afterwards they can only be read. Equals and
 * GetHashCode use all five fields plus size.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{38CF70C0-A2B7-4cf3-94D5-B8FA050273C1}")]
	[StorageVersion("3.4.1.0")]
	public class SerializablePropertyAddressInfo : SerializableAddressInfo, IPropertyAddressInfo
	{

		/// <summary>
		/// Duplication copies these fields, so duplicates keep the same area and offset values.
		/// </summary>
		[DefaultSerialization("AreaProp"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _areaProperty;
		[DefaultSerialization("OffsetGet"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _offsetGet;
		[DefaultSerialization("OffsetSet"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _offsetSet;
		[DefaultSerialization("AreaInst"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _areaInst;
		[DefaultSerialization("OffsetInst"), StorageVersion("3.4.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _offsetInst;

		public SerializablePropertyAddressInfo()
			: base()
		{

		}

		/// <summary>
		/// base(addressInfo) runs first and copies the size; the five property fields are copied
		/// here.
		/// </summary>
		public SerializablePropertyAddressInfo(IPropertyAddressInfo addressInfo)
			: base(addressInfo)
		{
			if (addressInfo == null)
				throw new ArgumentNullException("addressInfo");
			_areaInst = addressInfo.AreaInstance;
			_areaProperty = addressInfo.AreaProperty;
			_offsetGet = addressInfo.OffsetGet;
			_offsetInst = addressInfo.OffsetInstance;
			_offsetSet = addressInfo.OffsetSet;
		}

		public int AreaProperty
		{
			get { return _areaProperty; }
		}
		public int OffsetGet
		{
			get { return _offsetGet; }
		}
		public int OffsetSet
		{
			get { return _offsetSet; }
		}
		public int AreaInstance
		{
			get { return _areaInst; }
		}
		public int OffsetInstance
		{
			get { return _offsetInst; }
		}

		/// <summary>
		/// Requires this class or a subclass, then equal size and all five fields; for example, two
		/// infos differing only in OffsetSet are unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			SerializablePropertyAddressInfo another = obj as SerializablePropertyAddressInfo;
			if (another == null)
				return false;

			return  base.Equals(obj)
				 && another._areaInst   == this._areaInst
				 && another._areaProperty == this._areaProperty
				 && another._offsetGet == this._offsetGet
				 && another._offsetInst == this._offsetInst
				 && another._offsetSet == this._offsetSet;
		}

		/// <summary>
		/// XOR of size and the five fields; this is consistent with Equals, though swapped values
		/// such as OffsetGet 4 with OffsetSet 8 versus 8 with 4 hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode() 
				^ this._areaInst.GetHashCode()
				^ this._areaProperty.GetHashCode()
				^ this._offsetGet.GetHashCode()
				^ this._offsetInst.GetHashCode()
				^ this._offsetSet.GetHashCode();
		}
	}
}
