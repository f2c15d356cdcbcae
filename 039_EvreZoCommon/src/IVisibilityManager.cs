/*
 * Manages visibility for a set of objects: modifiers can be added, and Initialise takes the
 * objects to manage.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IVisibilityManager
    {
        void AddVisibilityModifier(IVisibilityModifier visibilityModifier);

        void Initialise(IEnumerable<object> objectsToManage);
    }
}
