namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The hook the trace object class creates once; its callers use no more than its creation.
    /// </summary>
    public class TraceObjectEventWatcher
    {
        public TraceObjectEventWatcher()
        {
        }
    }
}
