// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IPouObject
    {
        string Comment { get; }

        long Id { get; }

        string Name { get; }
    }
}
