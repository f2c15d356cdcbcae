/*
 * Extends ISoftParameter1 with one settable bool, IsAliasParameter.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Added IsAliasParameter
    /// </summary>
    [ReleasedInterface]
    public interface ISoftParameter2 : ISoftParameter1
    {
        bool IsAliasParameter { get; set; }
    }
}
