/*
 * Defines the DNP3 Ethernet server device category, id 43211, nested under the DNP3 Ethernet
 * category.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Hadron.Categories
{
	[TypeGuid("{65f034e2-8acc-422a-a530-7ffd984d6fbb}")]
	public class Dnp3EthernetServerCategory : BaseCategory
	{
        private const int CategoryId = 0xA8CB; // 43211

        /// <summary>
        /// Equals Dnp3EthernetCategory's TypeGuid, the same parent the client category uses.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override int Category { get { return CategoryId; } }

		public override string Name { get { return Strings.DeviceCategory_Dnp3EthernetServer; } }

		public override Guid ParentDeviceCategory { get { return _parentCategoryId; } }
    }
}
