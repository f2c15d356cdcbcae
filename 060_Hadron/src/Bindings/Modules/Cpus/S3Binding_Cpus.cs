/*
 * Binds two 074B CPU device strings, HX3040 and HX3040R, to one shared connector name,
 * Pelrito.HX3040, through empty DeviceDataBinding subclasses.
 */
using CodeBase.DeviceBinding;
using Hadron.Bindings.DevicesBase;

namespace Hadron.Bindings.Modules.Cpus
{
	#region Pelrito

	[DeviceBind("074B HX3040")]
	[ConnectorBind("Pelrito.HX3040")]
	public class HX3040DataBinding : DeviceDataBinding { }

	[DeviceBind("074B HX3040R")]
	[ConnectorBind("Pelrito.HX3040")]
	public class HX3040RDataBinding : DeviceDataBinding { }
	#endregion
}
