// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.PlugIns
{
    public interface IVisualElemListItem
    {
        int Id { get; }

        object Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPosition Position { get; }
    }
}
