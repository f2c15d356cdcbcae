/*
 * Persistable address built from a constant value string; its size is forced to 0, and equality
 * requires both equal size and equal value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{87C610A6-49FE-44A5-B577-F6D3E3B721CF}")]
	[StorageVersion("3.5.1.0")]
	public class SerializableConstAddressInfo : SerializableAddressInfo
	{
		[DefaultSerialization("ConstValue"), StorageVersion("3.5.1.0"), DefaultDuplication]
		private string _value;
		public SerializableConstAddressInfo()
			: base()
		{ }

		public SerializableConstAddressInfo(string constValue)
		{
			if (constValue == null)
				throw new ArgumentNullException("constValue");
			this._value = constValue;
			this._iSize = 0;
		}

		public string Value
		{
			get { return _value; }
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this._value.GetHashCode();
		}

		/// <summary>
		/// Using as together with ReferenceEquals makes a null or unrelated object return false
		/// before base.Equals compares size.
		/// </summary>
		public override bool Equals(object obj)
		{
			SerializableConstAddressInfo another = obj as SerializableConstAddressInfo;
			if (object.ReferenceEquals(another, null))
				return false;

			return base.Equals(obj) && another._value == this._value;
		}
	}
}
