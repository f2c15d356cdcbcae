namespace Hadron.Bindings.Modules
{
    using CodeBase.DeviceBinding;
    using Hadron.Bindings.DevicesBase;

    /// <summary>
    /// Generic <see cref="IDeviceBinding"/> implementation for the HX1100 bind type.
    /// </summary>
    [DeviceBindAttribute("074B HX1100")]
    [ConnectorBindAttribute("Pelrito.WHSB")]
    public class HX1100DataBinding : DeviceDataBinding
    {
    }
}
