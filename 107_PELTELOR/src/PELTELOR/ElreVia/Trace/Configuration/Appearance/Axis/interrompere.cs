/*
 * Two interfaces and a position enum link an axis settings editor to the code behind it. The model
 * listener pushes values, errors and enabled or visible states to the editor. The view listener
 * receives each edit, with numbers, ranges and distances passed as raw text. Initialize gives the
 * view listener the axis settings, the axis and a trace record working copy. HasValidConfiguration
 * and the PreviewRequired event let a host check the result and react to changes.
 */
using System;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Objects;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance.Axis
{
	#region Enums

	/// <summary>
	/// Values run from Undefined = 0 to TickMarkSubdivisions = 12. The record and variable editors
	/// declare enums with the same name but different members, so values must not cross between
	/// them.
	/// </summary>
	public enum EditorPosition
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

	#endregion

	#region IAxisSettingsControlModelListener  Member

	internal interface IAxisSettingsControlModelListener
	{
		void SetVisible(EditorPosition editorPosition, bool bVisible);
		void SetEnabled(EditorPosition editorPosition, bool bEnable);
		/// <summary>
		/// One call reports an error for one field, named by its position.
		/// </summary>
		void ShowError(EditorPosition editorPosition, string stErrorMsg);

		void ShowDisplayMode(EAxisScaleMode eAxisScaleMode);
		void ShowMinimumValue(string stValue);
		void ShowMaximumValue(string stValue);
		void ShowRange(string stRange);
		void ShowGrid(bool bGrid);
		void ShowGridColor(System.Drawing.Color color);
		void ShowDescription(bool bDescriptionAvailable);
		/// <summary>
		/// This overload sets the description text; the bool overload above only shows whether a
		/// description exists.
		/// </summary>
		void ShowDescription(string stDescriptionText);
		void ShowFixedSpacing(bool bFixedSpacing);
		void ShowTickMarkDistance(string stDistance);
		void ShowTickMarkSubdivisions(int iCountSubdivisions);
		void ShowFont(System.Drawing.Font font);
        void ShowAxisDescriptionHint(string stHint);
    }

	#endregion

	#region IAxisSettingsControlViewListener  Member

	internal interface IAxisSettingsControlViewListener
	{
		bool HasValidConfiguration { get; }
		void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceRecord6 traceRecordWorkingCopy);
		event EventHandler PreviewRequired;

		void DisplayModeChanged(EAxisScaleMode eAxisScaleMode);
		/// <summary>
		/// Both current texts arrive, not only the edited one, so the bounds can be judged as a
		/// pair.
		/// </summary>
		void MinimumValueChanged(string stMinimumValue, string stMaximumValue);
		void MaximumValueChanged(string stMinimumValue, string stMaximumValue);
		void LengthChanged(string stLength);
		void GridChanged(bool bGrid);
		void GridColorChanged(System.Drawing.Color color);
		void DescriptionChanged(bool bDescriptionAvailable);
		void DescriptionChanged(string stDescriptionText);
		void FontChanged(System.Drawing.Font font);
		void FixedSpacingChanged(bool bFixedSpacing);
		void TickMarkDistanceChanged(string stDistance);
		/// <summary>
		/// The count arrives as text, while ShowTickMarkSubdivisions sends it back as an int, so
		/// the receiver must convert it.
		/// </summary>
		void TickMarkSubdivisionsChanged(string stCountSubdivisions);

		void Reset();
		void UseAsDefault();
		void Preview();
	}

	#endregion
}
