/*
 * Each diagram appearance starts with its own DiagramSettings and its own Y axis from
 * AxisSettings.CreateDefault(false), scaled dynamically from -12 to 12. The fields are replaceable
 * through the setters.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The look of one diagram: its background colors and its default Y axis.
    /// </summary>
    [TypeGuid("{0EBF0881-00E4-43F4-9E5D-C297518B153E}")]
    [StorageVersion("3.3.0.0")]
    public class TraceDiagramAppearance : GenericObject2, ITraceDiagramAppearance
    {
        [DefaultSerialization("DiagramSettings")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IDiagramSettings _diagramSettings = new DiagramSettings();
        [DefaultSerialization("YAxisDefault")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByDeepCopy)]
        private IAxisSettings2 _yAxisDefault = AxisSettings.CreateDefault(false);

        public IDiagramSettings DiagramSettings { get { return _diagramSettings; } set { _diagramSettings = value; } }

        public IAxisSettings2 YAxisDefault { get { return _yAxisDefault; } set { _yAxisDefault = value; } }
    }
}
