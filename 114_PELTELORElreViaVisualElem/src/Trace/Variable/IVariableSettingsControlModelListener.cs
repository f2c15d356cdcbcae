/*
 * Declares what the variable settings model pushes to its view. It covers enabled, visible and
 * error state per EditorPosition and input-assistant setup for the variable field. It also carries
 * graph color, line type, width and style, point type, min and max warning options, limits and
 * colors, description and the attached y-axis.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualStyles;
    using System.Collections.Generic;

    /// <summary>
    /// Schnittstelle des ModelListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Variable.VariableSettingsControl"/>.
    /// </summary>
    internal interface IVariableSettingsControlModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);

        void SetVisible(EditorPosition editorPosition, bool bVisible);

        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        void InitializeVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);

        void ShowVariable(string stVariable);

        void ShowVisibilityVariable(string stVariable);

        void ShowSignal(ESignal eSignal);

        /// <summary>
        /// Colors come as a named style color plus an int, the same pair ShowMinWarningColor and
        /// ShowMaxWarningColor use.
        /// </summary>
        void ShowGraphColor(INamedStyleColor styleColor, int iColor);

        /// <summary>
        /// Choice lists (line types, widths, styles, point types, style colors, y-axis
        /// descriptions) come through plural methods, the current value through the singular one.
        /// </summary>
        void ShowLineTypes(ICollection<ELineType> lineTypes);

        void ShowLineType(ELineType eLineType);

        void ShowLineWidths(ICollection<byte> lineWidths);

        void ShowLineWidth(byte byLineWidth);

        void ShowLineStyles(ICollection<EPenStyle> lineStyles);

        void ShowLineStyle(EPenStyle ePenStyle);

        void ShowPointTypes(ICollection<EPointType> pointTypes);

        void ShowPointType(EPointType ePointType);

        void ShowActivateMinWarningOption(bool bActiveWarning);

        /// <summary>
        /// Limits arrive as display text, not numbers, and return as text via LowerLimitChanged and
        /// UpperLimitChanged.
        /// </summary>
        void ShowLowerLimit(string stLimit);

        void ShowMinWarningColor(INamedStyleColor styleColor, int iColor);

        void ShowActivateMaxWarningOption(bool bActiveWarning);

        void ShowUpperLimit(string stLimit);

        void ShowMaxWarningColor(INamedStyleColor styleColor, int iColor);

        void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);

        void ShowDisplayVariableName(bool bDisplayVariableName);

        void ShowDescription(string stDescription);

        /// <summary>
        /// A y-axis is identified only by its description string, which ShowAttacedYAxis and
        /// AttacedYAxisChanged also use.
        /// </summary>
        void ShowYAxesDescriptions(ICollection<string> descriptions);

        /// <summary>
        /// <see cref="IVariableSettingsControlViewListener.AttacedYAxisChanged"/> 
        /// </summary>
        /// <param name="stYAxisDescription">Beschreibung der y-Achse</param>
        void ShowAttacedYAxis(string stYAxisDescription);
    }
}
