using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The SFC settings of a POU, kept as a property of its meta object: the namespace under
	/// which the SFC library is reached.
	/// </summary>
	[TypeGuid("{347663A9-2096-4A6D-B57D-747E79D9A84B}")]
	[Serializable]
	public class SFCProperty : GenericObject2, IObjectProperty
	{
		public static readonly Guid Guid = TypeGuidAttribute.FromType(typeof(SFCProperty)).Guid;

		[DefaultSerialization("LibNamespace")]
		[StorageVersion("3.3.0.0")]
		protected string _stLibNamespace;

		public string LibNamespace
		{
			get { return _stLibNamespace; }
			set { _stLibNamespace = value; }
		}
	}
}
