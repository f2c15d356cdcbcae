// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodesPastingEventArgs : EventArgs
    {
        public static bool CanHandlePasteEvent(SVNodesPastingEventArgs pastingEvent)
        {
            throw new NotImplementedException();
        }

        public SVNodesPastingEventArgs(object nodes)
        {
        }
        public IList<IPastedObject2> ObjectsToPaste { get; set; }

        public Guid SelectedNodeGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object GetPasteAdjustment(object nodeToPaste)
        {
            throw new NotImplementedException();
        }
    }
}
