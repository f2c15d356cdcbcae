/*
 * Adds a read-only nullable Precision and a method to refresh properties after the type changes.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter1 : ISoftParameter
    {
        int? Precision { get; }
        void UpdatePropertiesAfterTypeChange();

    }
}
