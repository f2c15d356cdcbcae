/*
 * Defines the DNP3 Ethernet device category, id 43210, nested under the DNP3 category by parent
 * GUID.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace Hadron.Categories
{
	[TypeGuid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}")]
	public class Dnp3EthernetCategory : BaseCategory
	{
		private const int CategoryId = 0xA8CA; // 43210

        /// <summary>
        /// Equals Dnp3Category's TypeGuid, which makes this category its child.
        /// </summary>
        private readonly Guid _parentCategoryId = new Guid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}");

        public override int Category { get { return CategoryId; } }

		public override string Name { get { return Strings.DeviceCategory_Dnp3Ethernet; } }

		public override Guid ParentDeviceCategory { get { return _parentCategoryId; } }
    }
}
