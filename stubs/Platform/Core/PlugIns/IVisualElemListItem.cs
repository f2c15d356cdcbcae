// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.PlugIns
{
    public interface IVisualElemListItem
    {
        int Id { get; set; }

        string Name { get; set; }

        System.Drawing.Rectangle Position { get; set; }
    }
}
