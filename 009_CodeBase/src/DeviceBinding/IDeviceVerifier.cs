/*
 * Contract for a check on a device binding, exposing full and short messages, a severity and a
 * deny-save flag.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.DeviceBinding
{
    public interface IDeviceVerifier
    {
        string FullMessage { get; }
        string ShortMessage { get; }
        Severity Severity { get; }
        bool IsDeniedSave { get; }

        bool Verifier(IDeviceBinding deviceBinding);
    }
}
