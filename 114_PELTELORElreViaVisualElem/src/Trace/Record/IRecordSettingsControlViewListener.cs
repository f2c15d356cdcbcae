/*
 * Declares how the record settings view reports edits to trigger, condition, task, edge,
 * resolution, autostart and comment. It also carries requests to open the advanced, appearance,
 * trend storage and copy-from-trace dialogs, each given an IWin32Window owner. ConfigurationCopied
 * lets subscribers react to a copy.
 */
using PELTELOR.ElreVia.Core.Online;
namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Schnittstelle des ViewListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Record.RecordSettingsControl"/>.
    /// </summary>
    internal interface IRecordSettingsControlViewListener
    {
        void TriggerEnabledChanged(bool bEnabled);

        void TriggerSignalChanged(ESignal eTriggerSignal);

        void TriggerVariableChanged(string stVariable);

        void TriggerLevelChanged(string stVariable);

        void RecordConditionChanged(string stVariable);

        /// <summary>
        /// EKindOfVariable tells the trigger variable from the record condition here and in
        /// LauchInputAssistant.
        /// </summary>
        void BeforeVariableSelection(EKindOfVariable eKindOfVariable);

        void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable);

        void OpenAdvancedSettingsDialog(IWin32Window owner);

        void OpenAppearanceDialog(IWin32Window owner);

        void CopyFromTrace(IWin32Window owner);

        void OpenTrendStorageDialog(IWin32Window owner);

        event EventHandler ConfigurationCopied;

        void AutostartOptionChanged(bool bAutostart);

        void CommentChanged(string stComment);

        void TriggerEdgeChanged(TriggerEdge eTriggerEdge);

        void ResolutionChanged(Resolution eResolution);

        void TaskChanged(ITaskWrapper task);

        /// <summary>
        /// Arrives as text, unlike the uint in ShowPostTrigger, so parsing and range checks rest
        /// with the implementer.
        /// </summary>
        void PostTriggerChanged(string stValue);
    }
}
