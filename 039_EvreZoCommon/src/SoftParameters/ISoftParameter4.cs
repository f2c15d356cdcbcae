/*
 * Adds the overlay parameter's name as a settable string.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter4 : ISoftParameter3
    {
        string OverlayParameterName { get; set; }
    }
}
