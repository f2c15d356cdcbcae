namespace PELTELOR.ElreVia.TraceObject
{
    public class TraceObjectEventWatcher
    {
        public TraceObjectEventWatcher()
        {
        }
    }
}
