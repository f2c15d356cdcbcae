/*
 * Callbacks through which appearance settings logic pushes background colors and a plot preview,
 * with scaler, diagram and axis configurations, to its view.
 */
using System.Drawing;

using FPlotApi = PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
	internal interface IAppearanceSettingsControlModelListener
	{
		void ShowBackColor(Color color);

		void ShowBackColorOnSelection(Color color);

		void UpdatePreview(FPlotApi.IAxisScaler scaler, FPlotApi.PlotDiagramConfig diagramConfig, FPlotApi.PlotAxisConfig xAxisConfig, FPlotApi.PlotAxisConfig yAxisConfig);
	}
}
