/*
 * Declares empty mapping classes for three 074B devices on connector Pelrito.WHSB, each adding
 * only attributes to IOMappingAbstract. Two of them give an analog-input channel type with a count
 * of 2, while HX6065 lists an analog-input and a digital-output channel type instead of a count.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
	#region DataBindings

	[DeviceBind("074B HX2200")]
	[IOMappingBind(ChannelType.AnalogInput, 2)]
	[DeviceExportable("HX2200_Mappings", true)]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX2200MappingBinding : IOMappingAbstract { }

	[DeviceBind("074B HX2300")]
	[IOMappingBind(ChannelType.AnalogInput, 2)]
	[DeviceExportable("HX2300_Mappings", true)]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX2300MappingBinding : IOMappingAbstract { }

	[DeviceBind("074B HX6065")]
	[IOMappingBind(ChannelType.AnalogInput, ChannelType.DigitalOutput)]
	[DeviceExportable("HX6065_Mappings", true)]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX6065MappingBinding : IOMappingAbstract { }

	#endregion
}
