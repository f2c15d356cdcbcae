using System.Collections.Generic;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
	/// <summary>
	/// The axis control's editor positions. The values follow declaration order from 0.
	/// </summary>
	public enum EditorPosition: int
	{
		Undefined = 0,
		DisplayMode,
		FixedLength,
		Minimum,
		Maximum,
		Length,
		GridColor,
		DescriptionAvailable,
		DescriptionText,
		TickMarks,
		FixedSpacing,
		TickMarkDistance,
		TickMarkSubdivisions
	}
    /// <summary>
    /// The callbacks from the axis settings model to its control.
    /// </summary>
    interface IAxisSettingsControlModelListener
    {
		/// <summary>
		/// Hides or shows an editor, unlike SetEnabled, which only greys it out.
		/// </summary>
		void SetVisible(EditorPosition editorPosition, bool bVisible);
		/// <summary>
		/// Sets the specified editor position to the enabled/disabled state
		/// </summary>
		/// <param name="editorPosition">Specified editor position</param>
		/// <param name="bEnable">Set to true to enable, false for disable</param>
		void SetEnabled(EditorPosition editorPosition, bool bEnable);

		void ShowError(EditorPosition editorPosition, string stErrorMsg);

		void ShowDisplayMode(EAxisScaleMode eAxisScaleMode);

		/// <summary>
		/// Shows the minimum value in the UI.
		/// </summary>
		/// <param name="stValue">Minimum value as double converted to string</param>
		void ShowMinimumValue(string stValue);

		/// <summary>
		/// Shows the maximum value in the UI.
		/// </summary>
		/// <param name="stValue">Maximum value as double converted to string</param>
		void ShowMaximumValue(string stValue);

		/// <summary>
		/// Shows the range, i.e. length expressed in time unit. The unit of the input value is decided by the Axis settings control view model.
		/// </summary>
		/// <param name="stRange">time length after Axis settings control view model did any necessary conversion</param>
		void ShowRange(string stRange);

		void ShowGrid(bool bGrid);

		/// <summary>
		/// Shows the grid color in the UI.
		/// </summary>
		/// <param name="styleColor">Named color</param>
		/// <param name="iColor">Integer representation of color; if named color is to be shown this must be -1</param>
		void ShowGridColor(INamedStyleColor styleColor, int iColor);

		/// <summary>
		/// One overload sets whether a description is present, the other sets its text.
		/// </summary>
		void ShowDescription(bool bDescriptionAvailable);
		void ShowDescription(string stDescriptionText);

		void ShowFixedSpacing(bool bFixedSpacing);

		/// <summary>
		/// Shows the tick mark distance in the UI
		/// </summary>
		/// <param name="stDistance">Title case the grid distance of the x axis is to a range of time, the y axis' string contains a double</param>
		void ShowTickMarkDistance(string stDistance);

		/// <summary>
		/// Shows the tick mark subdivisions in the UI
		/// </summary>
		/// <param name="iCountSubdivisions">Count integer values subdivisions of the tick mark gap</param>
		void ShowTickMarkSubdivisions(int iCountSubdivisions);

		void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);

		void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts);

		void ShowFont(INamedFontDescription font);

		void ShowAxisDescriptionHint(string stHint);
	}
}
