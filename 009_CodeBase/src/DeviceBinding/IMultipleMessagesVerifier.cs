/*
 * Verifier contract that adds a bool-returning MoveNext method.
 */
namespace CodeBase.DeviceBinding
{
    public interface IMultipleMessagesVerifier : IDeviceVerifier
    {
        bool MoveNext();
    }
}
