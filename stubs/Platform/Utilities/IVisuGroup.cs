// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IVisuGroup
    {
        int Id { get; }

        string Name { get; }

        string GroupNameIndex { get; set; }
    }
}
