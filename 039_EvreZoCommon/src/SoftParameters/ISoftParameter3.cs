/*
 * Adds variable unit support through an optional unit selector id, mapping error state and value
 * pointer type, multi-parameter children as parameter summaries, and an ISoftValidity rule object.
 */
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter3 : ISoftParameter2
    {
        bool IsVariableUnits { get; set; }
        int? SoftParameterUnitSelectorId { get; set; }

        bool HasMappingError { get; set; }
        string ValuePointerMappingError { get; set; }
        string ValuePointerType { get; set; }

        bool IsMultiParameter { get; set; }
        ObservableCollection<IParameterProxy> MultiParameterChildren { get; }

        ISoftValidity SoftValidityRule { get; set; }
    }
}
