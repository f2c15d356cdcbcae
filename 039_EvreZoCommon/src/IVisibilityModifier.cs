/*
 * One visibility rule: initialised with objects, it sets IsVisible on an object, answers
 * visibility per identifier, and raises VisibleChanged.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IVisibilityModifier
    {
        event EventHandler<VisibilityChangedEventArgs> VisibleChanged;

        void Initialise(IEnumerable<object> objectsToManage);

        void SetIsVisible(IHasIsVisibleProperty objectWithIsVisibleProperty);

        bool GetIsVisibleForIdentifier(long identifier);
    }
}
