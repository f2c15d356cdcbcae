/*
 * Defines the top-level DNP3 device category, id 0xA8C0, whose TypeGuid serves as the parent of
 * Dnp3EthernetCategory.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Categories
{
	[TypeGuid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}")]
	public class Dnp3Category : BaseCategory
	{
		private const int CategoryId = 0xA8C0;

		public override int Category
		{
			get { return CategoryId; }
		}


		public override string Name
		{
			get { return Strings.DeviceCategory_Dnp3; }
		}

	}
}
