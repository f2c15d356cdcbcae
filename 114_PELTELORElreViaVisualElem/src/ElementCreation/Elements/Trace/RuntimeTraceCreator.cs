using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trace
{
    /// <summary>
    /// Creates the trace element that records its own packet at runtime. The application is
    /// given only when it is not the one that holds the visualization.
    /// </summary>
    internal class RuntimeTraceCreator : ElementCreator, IRuntimeTraceCreator
    {
        internal const string TYPE_NAME = "VisuFbElemRuntimeTrace";

        private ITraceMgrPacketContainer _packet;
        private INameGuidObject _application;
        private bool _bShowCursor;

        internal RuntimeTraceCreator() : base(TYPE_NAME)
        {
        }

        public ITraceMgrPacketContainer Packet
        {
            get { return _packet; }
            set { _packet = value; SetMember("Trace", value); }
        }

        public INameGuidObject Application
        {
            get { return _application; }
            set { _application = value; SetMember("m_sApplication", value); }
        }

        public bool ShowCursor
        {
            get { return _bShowCursor; }
            set { _bShowCursor = value; SetMember("ShowCursor", value); }
        }
    }
}
