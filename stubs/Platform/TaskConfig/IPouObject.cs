// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A call of a program unit by a task.</summary>
    public interface IPouObject
    {
        string Name { get; set; }

        string Comment { get; set; }

        long Id { get; }
    }
}
