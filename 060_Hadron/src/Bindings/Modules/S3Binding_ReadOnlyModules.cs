/*
 * Registers data bindings for 074B HX modules and NX modules, each an empty DeviceDataBinding
 * subclass whose DeviceBind and ConnectorBind attributes carry all the content, with every class
 * on connector Pelrito.WHSB. The HX classes name the device by a string, while the NX classes pass
 * a type from Evsatro.Devices.ShapeControllers.Modules together with the string
 * DeviceIdentificationId. HX2300 and HX6065 also have mapping classes under the same device
 * strings in the IOModules namespace.
 */
using CodeBase.DeviceBinding;
using Hadron.Bindings.DevicesBase;

namespace Hadron.Bindings.Modules
{
	#region I/O modules

	/// <summary>
	/// Uses the same device string as HX2300MappingBinding, so changing the string here alone would
	/// leave the two classes naming different devices.
	/// </summary>
	[DeviceBind("074B HX2300")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX2300DataBinding : DeviceDataBinding { }

	[DeviceBind("074B HX2320")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX2320DataBinding : DeviceDataBinding { }

	[DeviceBind("074B HX6065")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX6065DataBinding : DeviceDataBinding { }
	#endregion

	
	/// <summary>
	/// These HX classes sit outside the I/O modules region but use the same string-based form as
	/// the ones inside it.
	/// </summary>
	[DeviceBind("074B HX6000")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX6000DataBinding : DeviceDataBinding { }

	[DeviceBind("074B HX6020")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX6020DataBinding : DeviceDataBinding { }

	[DeviceBind("074B HX8320")]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX8320DataBinding : DeviceDataBinding { }

	/// <summary>
	/// The typeof argument ties this binding to the NX1001 type when compiling, so renaming or
	/// removing that type breaks the build; the second argument is a plain string that the compiler
	/// does not check against the type.
	/// </summary>
	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX1001), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX1001DataBinding : DeviceDataBinding { }


	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX1005), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX1005DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX2001), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX2001DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX2020), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX2020DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX4000), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX4000DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX6000), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX6000DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX6010), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX6010DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX6014), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX6014DataBinding : DeviceDataBinding { }

	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX6020), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX6020DataBinding : DeviceDataBinding { }

	/// <summary>
	/// NX6100 is the last of ten NX bindings, and each follows the same pattern of a module type,
	/// DeviceIdentificationId and Pelrito.WHSB.
	/// </summary>
	[DeviceBind(typeof(Evsatro.Devices.ShapeControllers.Modules.NX6100), "DeviceIdentificationId")]
	[ConnectorBind("Pelrito.WHSB")]
	public class NX6100DataBinding : DeviceDataBinding { }
}
