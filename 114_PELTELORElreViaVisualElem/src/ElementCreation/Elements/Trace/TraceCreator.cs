/*
 * Creates a trace element of type VisuFbElemTrace. Each property setter keeps the value for its
 * getter and also forwards it to SetMember under the same name, so the getter reports what was
 * last sent.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trace
{
    /// <summary>
    /// Creates the trace element that shows a trace object of the project.
    /// </summary>
    internal class TraceCreator : ElementCreator, ITraceCreator
    {
        internal const string TYPE_NAME = "VisuFbElemTrace";

        private INameGuidObject _trace;
        private bool _bShowCursor;

        internal TraceCreator() : base(TYPE_NAME)
        {
        }

        public INameGuidObject Trace
        {
            get { return _trace; }
            set { _trace = value; SetMember("Trace", value); }
        }

        public bool ShowCursor
        {
            get { return _bShowCursor; }
            set { _bShowCursor = value; SetMember("ShowCursor", value); }
        }
    }
}
