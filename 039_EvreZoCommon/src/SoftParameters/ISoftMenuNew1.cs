/*
 * Adds GetFriendlyKeyName, which returns a string name for a soft menu node.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftMenuNew1 : ISoftMenuNew
    {
        string GetFriendlyKeyName();
    }
}
