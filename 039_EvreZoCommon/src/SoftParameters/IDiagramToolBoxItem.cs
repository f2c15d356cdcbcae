/*
 * Describes a diagram toolbox entry by a display name and its ToolBoxItemType kind.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDiagramToolBoxItem
    {
        string Name { get; set; }
        ToolBoxItemType ToolBoxItemType { get; set; }
    }
}
