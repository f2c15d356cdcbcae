/*
 * Lists the available operator view levels and holds the currently selected one, which can be set.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IViewLevelManager
    {
        List<ViewLevel> OperatorLevels { get; }
        ViewLevel SelectedOperatorLevel { get; set; }
    }
}
