/*
 * Groups units for a soft parameter around base units and a base format, creates them through
 * NewUnit, drops them with RemoveUnit, and reports a problem through HasError and ErrorMessage.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.ObjectModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterUnitSelector
    {
        ISoftParameterUnit NewUnit();

        void RemoveUnit(ISoftParameterUnit unitToRemove);

        ValueFormat BaseFormat { get; set; }
        string BaseUnits { get; set; }
        string Description { get; set; }
        string ErrorMessage { get; set; }
        bool HasError { get; set; }
        int Id { get; set; }
        string Name { get; set; }
        ObservableCollection<ISoftParameterUnit> SoftParameterUnits { get; }
        string UnitsSelect { get; set; }

    }
}
