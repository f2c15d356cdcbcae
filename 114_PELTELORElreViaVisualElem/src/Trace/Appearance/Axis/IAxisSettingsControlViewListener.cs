/*
 * Declares how the axis settings view reports user edits back. Initialize binds the axis settings,
 * the EAxis being edited and a trace manager working copy. Each *Changed call forwards one field,
 * with numeric fields passed as raw text. HasValidConfiguration returns its verdict and a reason
 * through the out string, and ConfigChanged lets subscribers react to edits.
 */
using PELTELOR.ElreVia.TraceObject;
namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    using PELTELOR.ElreVia.VisualElem.Trace.Objects;
    using System;

    /// <summary>
    /// Schnittstelle des ViewListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControl"/>.
    /// </summary>
    internal interface IAxisSettingsControlViewListener
    {
        bool HasValidConfiguration(out string stErrorReason);

        void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy);

        event EventHandler ConfigChanged;

        void DisplayModeChanged(EAxisScaleMode eAxisScaleMode);

        /// <summary>
        /// Both the minimum and maximum text arrive on each bound edit (as in MaximumValueChanged),
        /// so the pair can be checked together.
        /// </summary>
        void MinimumValueChanged(string stMinimumValue, string stMaximumValue);

        void MaximumValueChanged(string stMinimumValue, string stMaximumValue);

        void LengthChanged(string stLength);

        void GridChanged(bool bGrid);

        void GridColorChanged(INamedStyleColor color);

        /// <summary>
        /// The bool overload toggles whether a description exists, while the string overload below
        /// carries its text; the call resolves by argument type.
        /// </summary>
        void DescriptionChanged(bool bDescriptionAvailable);

        void DescriptionChanged(string stDescriptionText);

        void FontChanged(INamedFontDescription font);

        void FixedSpacingChanged(bool bFixedSpacing);

        void TickMarkDistanceChanged(string stDistance);

        void TickMarkSubdivisionsChanged(string stCountSubdivisions);
    }
}
