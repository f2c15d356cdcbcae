// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public enum LoginType
    {
        Passwort,
        WithoutDeviceLogin,
        User,
        AskForCredentials,
        NoLogin,
        UseDefaultLogin,
        KnownCredentials,
        UseRuntimeCredentials
    }
}
