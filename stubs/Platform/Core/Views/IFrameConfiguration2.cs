// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrameConfiguration2 : IFrameConfiguration
    {
        string GetMenuConfigurationFilePath(string profile, object currentCallDataValue);

        string GetKeyboardConfigurationFilePath(string profile, object currentCallDataValue);

        string GetToolbarConfigurationFilePath(string currentTargetProfile, object currentCallDataValue);
    }
}
