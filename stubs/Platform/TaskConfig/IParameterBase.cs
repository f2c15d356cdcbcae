// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A parameter that the target defines for a kind of task.</summary>
    public interface IParameterBase
    {
        string XMLId { get; }

        string Description { get; }

        string Name { get; }
    }
}
