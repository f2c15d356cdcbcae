/*
 * Defines the DNP3 Ethernet client device category, id 43215, nested under the DNP3 Ethernet
 * category.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Hadron.Categories
{
	[TypeGuid("{74fb0dd0-130c-48cf-896f-1977a6a5d887}")]
	public class Dnp3EthernetClientCategory : BaseCategory
	{
        private const int CategoryId = 0xA8CF; // 43215

        /// <summary>
        /// Equals Dnp3EthernetCategory's TypeGuid, the same parent the server category uses.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override int Category { get { return CategoryId; } }

		public override string Name { get { return Strings.DeviceCategory_Dnp3EthernetClient; } }

		public override Guid ParentDeviceCategory { get { return _parentCategoryId; } }

	}
}
