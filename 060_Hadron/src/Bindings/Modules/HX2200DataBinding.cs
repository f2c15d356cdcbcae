namespace Hadron.Bindings.Modules
{
    using CodeBase.DeviceBinding;
    using Hadron.Bindings.DevicesBase;

    /// <summary>
    /// Generic <see cref="IDeviceBinding"/> implementation for the HX2200 bind type.
    /// </summary>
    [DeviceBindAttribute("074B HX2200")]
    [ConnectorBindAttribute("Pelrito.WHSB")]
    public class HX2200DataBinding : DeviceDataBinding
    {
    }
}
