// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRecipeLoadedEntry
    {
        string MaxVal { get; }

        string MinVal { get; }

        string Comment { get; }

        string Name { get; }

        string Value { get; }
    }
}
