/*
 * Adds an UpdateSoftParameter overload that also receives the parameter's tag from before the
 * edit.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterRepository2 : ISoftParameterRepository1
    {
        // Supports Multi-Lingual configurations with ISoftParameter.Name
        void UpdateSoftParameter(ISoftParameter SoftParameterToUpdate, long originalTag);
    }
}
