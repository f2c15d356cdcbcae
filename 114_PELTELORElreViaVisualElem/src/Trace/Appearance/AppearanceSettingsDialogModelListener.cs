using System.Collections.Generic;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.LanguageModel.TypeNodes;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// The appearance dialog's own editor positions, separate from the Trace and Axis enums of the
    /// same name.
    /// </summary>
    public enum EditorPosition : int
    {
        Undefined = 0,
        Ok,
        BackColor,
		AddYAxis,
		DeleteYAxis
    }
    /// <summary>
    /// The callbacks from the appearance model to its view.
    /// </summary>
    interface IAppearanceSettingsDialogModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);
		void ShowError(EditorPosition editorPosition, string stErrorMsg);
		
		/// <summary>
		///  Shows the diagram background to the user
		/// </summary>
		/// <param name="eDiagramBackground">Diagram background type</param>
		void ShowDiagramBackground(EDiagramBackground eDiagramBackground);

		/// <summary>
		/// Shows the back color to the user. Back color can be a named style color or in integer representation
		/// </summary>
		/// <param name="styleColor">style color with its name</param>
		/// <param name="iColor">integer representation of the color, or -1 if named style color is to be used</param>
		void ShowBackColor(INamedStyleColor styleColor, int iColor);

		void UpdatePreview(IAxisScaler scaler, PlotDiagramConfig diagramConfig, PlotAxisConfig xAxisConfig, PlotAxisConfig yAxisConfig);

		void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);

		/// <summary>
		/// Returns the listener of the new axis control so the model can drive it.
		/// </summary>
		IAxisSettingsControlViewListener AddAdditionalYAxis();

		/// <summary>
		/// The index counts additional y axes only, so the x axis is not included.
		/// </summary>
		void DeleteAdditionalYAxis(int iWhichAdditionalYAxis);

		/// <summary>
		/// The index is the y-axis number used by the model.
		/// </summary>
		void ShowYAxisDescription(int iWhichYAxis, string stDescription);
    }
}
