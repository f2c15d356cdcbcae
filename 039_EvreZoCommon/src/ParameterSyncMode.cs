/*
 * Direction for syncing parameters: project to drive, drive to project, reset to default, or
 * ignore.
 */
namespace EvreZo.Common
{
    public enum ParameterSyncMode
        : int
    {
        ProjectToDrive = 0,
        DriveToProject = 1,
        ResetToDefault = 2,
        Ignore = 3
    }
}
