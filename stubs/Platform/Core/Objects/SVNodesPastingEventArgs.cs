// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodesPastingEventArgs : System.EventArgs
    {
        public static bool CanHandlePasteEvent(PELTELOR.ElreVia.Core.Objects.SVNodesPastingEventArgs pastingEvent)
        {
            throw new System.NotImplementedException();
        }

        public SVNodesPastingEventArgs(object nodes)
        {
        }
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IPastedObject2> ObjectsToPaste { get; set; }

        public System.Guid SelectedNodeGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object GetPasteAdjustment(object nodeToPaste)
        {
            throw new System.NotImplementedException();
        }
    }
}
