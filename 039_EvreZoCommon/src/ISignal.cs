/*
 * Marked obsolete; exposes just a settable name.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    [System.Obsolete]
    public interface ISignal
    {
        string Name { get; set; }
    }
}
