/*
 * Value source for a parameter write: drive value, drive value updating the project, project
 * value, or reset to default.
 */
namespace EvreZo.Common
{
    public enum ParameterWriteMode
        : int
    {
        DRIVEVALUE = 0,
        DRIVEVALUEUPDATEPROJECT = 1,
        PROJECTVALUE = 2,
        RESET_TO_DEFAULT = 3
    }
}
