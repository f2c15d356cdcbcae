using System.Drawing;

using FPlotApi = _3S.ElreVia.FPlot;

namespace _3S.ElreVia.Trace.Configuration.Appearance
{
	/// <summary>
	/// Implemented by the appearance settings view so the controller can push colors and a preview
	/// plot to it.
	/// </summary>
	internal interface IAppearanceSettingsControlModelListener
	{
		void ShowBackColor(Color color);

		void ShowBackColorOnSelection(Color color);

		void UpdatePreview(FPlotApi.IAxisScaler scaler, FPlotApi.PlotDiagramConfig diagramConfig, FPlotApi.PlotAxisConfig xAxisConfig, FPlotApi.PlotAxisConfig yAxisConfig);
	}
}
