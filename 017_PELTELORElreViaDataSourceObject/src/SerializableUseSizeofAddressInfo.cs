/*
 * Marker address info that carries no data beyond the inherited size; it implements
 * IUseSizeofAddressInfo and is what the factory's CreateEmpty returns.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	[TypeGuid("{3E95CA73-F542-4202-963E-493B465B472C}")]
	[StorageVersion("3.3.0.0")]
	public class SerializableUseSizeofAddressInfo : SerializableAddressInfo, IUseSizeofAddressInfo
	{

		public SerializableUseSizeofAddressInfo()
			: base()
		{ }

	}
}
