/*
 * Groups the record-wide look of a trace: one time axis, one Y axis shared by all variables, and
 * the diagram colors. TraceRecord.ResetDiagramBasedAppearance builds it with the three-argument
 * constructor.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The look of a trace record: its time axis, the common Y axis and the diagram.
    /// </summary>
    [TypeGuid("{99DFF181-10AD-4b60-AF8A-66AB1D5EEBE9}")]
    [StorageVersion("3.3.0.0")]
    public class AppearanceSettings : GenericObject2, IAppearanceSettings
    {
        [DefaultSerialization("TimeAxis")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAxisSettings _timeAxis;
        [DefaultSerialization("YAxisCommon")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAxisSettings _yAxisCommon;
        [DefaultSerialization("Diagram")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IDiagramSettings _diagram;

        /// <summary>
        /// Leaves all three parts null until they are assigned.
        /// </summary>
        public AppearanceSettings()
        {
        }

        /// <summary>
        /// Keeps the given objects themselves. The caller in TraceRecord passes the first diagram's
        /// DiagramSettings, so both refer to the same instance.
        /// </summary>
        public AppearanceSettings(IAxisSettings timeAxis, IAxisSettings yAxisCommon, IDiagramSettings diagram)
        {
            _timeAxis = timeAxis;
            _yAxisCommon = yAxisCommon;
            _diagram = diagram;
        }

        public IAxisSettings TimeAxis { get { return _timeAxis; } set { _timeAxis = value; } }
        public IAxisSettings YAxisCommon { get { return _yAxisCommon; } set { _yAxisCommon = value; } }
        public IDiagramSettings Diagram { get { return _diagram; } set { _diagram = value; } }
    }
}
