using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The trace's place below an application: TraceObject.AcceptsParentObject asks it beside
    /// DeviceTraceObjectFactory.
    /// </summary>
    public static class TraceObjectFactory
    {
        /// <summary>
        /// Accepts an application object as the parent of a trace.
        /// </summary>
        public static bool AcceptsParent(IObject objPar)
        {
            return objPar is IApplicationObject;
        }
    }
}
