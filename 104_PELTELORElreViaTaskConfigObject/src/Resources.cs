namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Names the texts of the task configuration (Resources.resx, embedded as
    /// PELTELOR.ElreVia.TaskConfigObject.Resources.resources) for the engine's resource manager.
    /// </summary>
    internal class Resources
    {
    }
}
