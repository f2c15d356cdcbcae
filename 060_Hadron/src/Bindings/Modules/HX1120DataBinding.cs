namespace Hadron.Bindings.Modules
{
    using CodeBase.DeviceBinding;
    using Hadron.Bindings.DevicesBase;

    /// <summary>
    /// Generic <see cref="IDeviceBinding"/> implementation for the HX1120 bind type.
    /// </summary>
    [DeviceBindAttribute("074B HX1120")]
    [ConnectorBindAttribute("Pelrito.WHSB")]
    public class HX1120DataBinding : DeviceDataBinding
    {
    }
}
