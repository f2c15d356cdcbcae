/*
 * Orders routing variables by their data locations through DataLocationComparer; a null variable
 * is passed on as a null location. The verifier relies on this single ordering for both sorting
 * and binary search.
 */
using System.Collections.Generic;
using CodeBase.Comparers;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    internal class EventsRoutingVariableComparerByDataLocation : IComparer<EventsRoutingVariable>
    {
        public int Compare(EventsRoutingVariable x, EventsRoutingVariable y)
        {
            var xDataLocation = x?.DataLocation;
            var yDataLocation = y?.DataLocation;
            return comparer.Compare(xDataLocation, yDataLocation);
        }

        private readonly DataLocationComparer comparer = new DataLocationComparer();
    }
}
