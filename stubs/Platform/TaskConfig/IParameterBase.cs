// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IParameterBase
    {
        object XMLId { get; }

        string Description { get; }

        string Name { get; }
    }
}
