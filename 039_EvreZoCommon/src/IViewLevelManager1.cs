/*
 * Adds an event raised when the selected operator level changes.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common
{
    [ReleasedInterface]
   public interface IViewLevelManager1 : IViewLevelManager
    {
        event EventHandler<EventArgs> SelectedOperatorLevelChanged;
    }
}
