/*
 * An indexed device binding that names one input variable and one output variable.
 */
using CodeBase.DeviceBinding;

namespace Hadron.Bindings
{
    public interface ICpuEventsRoutingBinding : IDeviceBinding, IDeviceIndexed
    {
        string InputVariableName { get; set; }
        string OutputVariableName { get; set; }
    }
}
