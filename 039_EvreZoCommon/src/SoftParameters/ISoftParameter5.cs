/*
 * Adds the overlay parameter's type as a settable string.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameter5 : ISoftParameter4
    {
        string OverlayParameterType { get; set; }
    }
}
