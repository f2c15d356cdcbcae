/*
 * Defines the IEC 61850 device category with id 43300 and a localized name, and does not override
 * ParentDeviceCategory.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Categories
{
	[TypeGuid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}")]
	public class Iec61850Category : BaseCategory
	{
		private const int CategoryId = 0xA924; // 43300

		public override int Category
		{
			get { return CategoryId; }
		}

		public override string Name
		{
			get { return Strings.DeviceCategory_Iec61850; }
		}

	}
}
