/*
 * Groups the appearance of a trace view into three settings objects: the time axis, the common Y
 * axis and the diagram. Each is held by reference behind a plain get/set property. The three
 * fields carry serialization keys and are marked for deep-copy duplication. CreateDefault fills
 * all three at once through the private constructor, while the public parameterless constructor
 * leaves them null until they are set.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    /// <summary>
    /// appearance settings
    /// </summary>
    [TypeGuid("{4A4BF179-E738-4478-991D-E96EED876CF5}")]
    [StorageVersion("3.5.1.0")]
    public class AppearanceSettings : GenericObject2, IAppearanceSettings
    {
        [DefaultSerialization("tAxis")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private IAxisSettings _tAxis;
        [DefaultSerialization("yAxisCommon")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private IAxisSettings _yAxisCommon;
        [DefaultSerialization("diagSettings")]
        [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        [StorageVersion("3.5.1.0")]
        private IDiagramSettings _diagSettings;


        public AppearanceSettings() : base() { }

        /// <summary>
        /// Stores the given objects as they are, with no copies or null checks; only CreateDefault
        /// in this class calls it.
        /// </summary>
        private AppearanceSettings(IAxisSettings tAxis,	
            IAxisSettings yAxisCommon, 
            IDiagramSettings diagSettings) : base()
        {
            _tAxis = tAxis;
            _yAxisCommon = yAxisCommon;
            _diagSettings = diagSettings;
        }


        #region Properties of interface IAppearanceSettings

        /// <summary>
        /// time axis
        /// </summary>
        public IAxisSettings TimeAxis
        {
            get { return _tAxis; }
            set { _tAxis = value; }
        }

        /// <summary>
        /// y axis common
        /// </summary>
        public IAxisSettings YAxisCommon
        {
            get { return _yAxisCommon; }
            set { _yAxisCommon = value; }
        }

        /// <summary>
        /// diagram
        /// </summary>
        public IDiagramSettings Diagram
        {
            get { return _diagSettings; }
            set { _diagSettings = value; }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Each call builds new objects: a time axis from 0 to 10000, a common Y axis from -12 to
        /// 12, and a diagram with a white style background, so callers may change the result
        /// freely.
        /// </summary>
        internal static IAppearanceSettings CreateDefault()
        {
            return new AppearanceSettings(
                AxisSettings.CreateDefault(EAxis.TimeAxis),
                AxisSettings.CreateDefault(EAxis.YCommon),
                DiagramSettings.CreateDefault()
                );
        }

        #endregion
    }		// class AppearanceSettings

}		// namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
