/*
 * Declares what the record settings model pushes to its view. SetEnabled, SetVisible and ShowError
 * target controls per EditorPosition. Trigger variable and record condition fields receive
 * input-assistant categories plus an IntelliSense callback. Current values cover task, trigger,
 * edge, resolution, post-trigger count, buffer duration, autostart and comment.
 */
using PELTELOR.ElreVia.Core.Online;
namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
    using System.Collections.Generic;

    /// <summary>
    /// Schnittstelle des ModelListener von <see cref="PELTELOR.ElreVia.VisualElem.Trace.Record.RecordSettingsControl"/>.
    /// </summary>
    internal interface IRecordSettingsControlModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);

        void SetVisible(EditorPosition editorPosition, bool bVisible);

        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        void InitializeTriggerVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);


        void InitializeRecordConditionSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);


        void ShowTriggerSignal(ESignal eSignal);

        void ShowTriggerEnabled(bool bEnabled);

        void ShowTriggerVariable(string stVariable);

        void ShowTriggerLevel(string stValue);

        void ShowRecordCondition(string stVariable);

        void ShowSignal(ESignal eSignal);

        void ShowAutostartOption(bool bAutostart);

        void ShowComment(string stComment);

        /// <summary>
        /// Plural Show methods supply a selectable list and the singular one a single value;
        /// ShowTasks and ShowTask follow the same pairing.
        /// </summary>
        void ShowTriggerEdges(ICollection<TriggerEdge> triggerEdges);

        void ShowTriggerEdge(TriggerEdge eTriggerEdge);

        void ShowResolution(Resolution eResolution);

        void ShowTasks(ICollection<ITaskWrapper> allTasks);

        void ShowTask(ITaskWrapper task);

        /// <summary>
        /// The post-trigger count arrives here as uint, while the view returns it as text via
        /// PostTriggerChanged.
        /// </summary>
        void ShowPostTrigger(uint uiValue);

        void ShowBufferDuration(string stDuration);
    }
}
