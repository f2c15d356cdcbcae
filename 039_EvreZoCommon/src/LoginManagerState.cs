/*
 * Login manager states, from no device set (0) through connected and logged in (4), plus a failure
 * state 5.
 */
namespace EvreZo.Common
{
    public enum LoginManagerState
        : int
    {
        NoDeviceSet = 0,
        DeviceSet = 1,
        Connecting = 2,
        Connected = 3,
        ConnectedAndLoggedIn = 4,
        FailedToProgramDrive = 5
    }
}
