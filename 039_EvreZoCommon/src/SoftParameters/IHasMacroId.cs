/*
 * Ties an item to an application macro by id and index, and holds its soft menu validity with
 * checks per application macro index.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IHasMacroId
    {
        int MacroId { get; set; }
        int Index { get; set; }
        ISoftMenuValidity SoftMenuValidity { get; set; }
        bool IsValid(SoftMenuType softMenuType, int applicationMacroIndex);
        bool IsValid(int applicationMacroIndex);
    }
}
