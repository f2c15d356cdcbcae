/*
 * Describes a connection diagram item. It holds source and sink Guids of the same type as
 * IDiagramItem.Guid, connector names and arrow symbols, the path as both a string and a WPF
 * PathGeometry, and an anchor position and angle at each end.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IConnectionDiagramItem : INotifyPropertyChanged, IDiagramItem, IHasMacroId
	{
		Guid SourceGuid { get; set; }
		Guid SinkGuid { get; set; }
		string SourceConnectorName { get; set; }
		string SinkConnectorName { get; set; }
		string SourceArrowSymbol { get; set; }
		string SinkArrowSymbol { get; set; }
		string PathGeometryString { get; set; }
		System.Windows.Media.PathGeometry PathGeometry { get; set; }
        double AnchorPositionSinkX { get; set; }
        double AnchorPositionSinkY { get; set; }
        double AnchorPositionSourceX { get; set; }
        double AnchorPositionSourceY { get; set; }
        double AnchorAngleSink { get; set; }
        double AnchorAngleSource { get; set; }
	}
}
