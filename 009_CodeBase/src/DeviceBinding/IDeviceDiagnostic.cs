/*
 * Contract exposing a readable and writable DiagnosticVariable string.
 */
namespace CodeBase.DeviceBinding
{
    public interface IDeviceDiagnostic
    {
        string DiagnosticVariable { get; set; }
    }
}
