/*
 * Declares how the variable settings view reports edits back. Initialize hands over the appearance
 * settings. Each *Changed call then forwards one field: variable names and limits as strings,
 * choices as enum, byte or color values. LauchInputAssistant opens the assistant for the field
 * named by its EditorPosition.
 */
using PELTELOR.ElreVia.TraceObject;
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using System.Windows.Forms;

    /// <summary>
    /// Schnittstelle des ViewListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Variable.VariableSettingsControl"/>.
    /// </summary>
    internal interface IVariableSettingsControlViewListener
    {
                void Initialize(IAppearanceSettings appearanceSettings);

        /// <summary>
        /// Abhörer für Signalumschaltung.
        /// </summary>
        void SignalChanged(ESignal eSignal);

        void VariableChanged(string stVariable);

        void VisibilityVariableChanged(string stVariable);

        void LauchInputAssistant(IWin32Window owner, EditorPosition eForWhichVariable);

        /// <summary>
        /// Color edits carry only the named style color, while the model's Show*Color calls also
        /// pass an int.
        /// </summary>
        void GraphColorChanged(INamedStyleColor color);

        void LineTypeChanged(ELineType eLineType);

        /// <summary>
        /// Width is a byte, matching the byte list offered through ShowLineWidths.
        /// </summary>
        void LineWidthChanged(byte byLineWidth);

        void LineStyleChanged(EPenStyle eLineStyle);

        void PointTypeChanged(EPointType ePointType);

        void ActivateMinWarningOptionChanged(bool bActiveWarning);

        void LowerLimitChanged(string stValue);

        void MinWarningColorChanged(INamedStyleColor color);

        void ActivateMaxWarningOptionChanged(bool bActiveWarning);

        void UpperLimitChanged(string stValue);

        void MaxWarningColorChanged(INamedStyleColor color);

        void DisplayVariableNameChanged(bool bDisplayVariableName);

        /// <summary>
        /// Besides the text, a flag is passed that the caller sets per call.
        /// </summary>
        void DescriptionChanged(string stDescription, bool bApplyChanges);


        /// <summary>
        /// Zustaendigkeitszuweisung der graphischen Darstellung eines Trace an eine bestimmte y-Achse.
        /// </summary>
        /// <param name="stYAxisDescription">Beschreibung der y-Achse</param>
        void AttacedYAxisChanged(string stYAxisDescription);
    }
}
