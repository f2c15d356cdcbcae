/*
 * Recording settings, such as task, trigger, record condition and buffer options, move between an
 * editor and its model through two interfaces. The model listener shows values, fills the task and
 * trigger edge choices, and sets enabled, visible and error states for each editor position. It
 * also prepares input assistance for three variable fields, using assistant categories and an
 * IntelliSense callback. The view listener reports each edit back. EKindOfVariable tells
 * BeforeVariableSelection and LauchInputAssistant which of the three fields is meant.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.Common.Task;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Trace.Configuration.Record
{
	#region Enums

	/// <summary>
	/// Values run from Undefined = 0 to GenerateVisuCode = 13.
	/// </summary>
	public enum EditorPosition
	{
		Undefined = 0,
		Task,
		Trigger,
		ParameterSelection,
		TriggerVariable,
		TriggerEdge,
		PostTrigger,
		TriggerLevel,
		TriggerLevelVariable,
		Comment,
		RecordCondition,
		PersistentRecord,
		Resolution,
		GenerateVisuCode
	}

	/// <summary>
	/// Undefined is 0, so a default value names no variable field.
	/// </summary>
	public enum EKindOfVariable : byte
	{
		Undefined = 0,
		TriggerVariable,
		TriggerLevelVariable,
		RecordCondition
	}

	#endregion

	#region IRecordSettingsControlModelListener  Member

	internal interface IRecordSettingsControlModelListener
	{
		void SetEnabled(EditorPosition editorPosition, bool bEnable);
		void SetVisible(EditorPosition editorPosition, bool bVisible);
		void ShowError(EditorPosition editorPosition, string stErrorMsg);
		/// <summary>
		/// The range to highlight is given by its input position, an offset and a length.
		/// </summary>
		void Select(InputPosition inputPosition, short sOffset, int nLength);

		void InitializeTriggerVariableSelection(InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
							IECTextEditor.IntelliSenseItemsCallback callback);
		void InitializeTriggerLevelVariableSelection(InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
							IECTextEditor.IntelliSenseItemsCallback callback);
		void InitializeRecordConditionSelection(InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
							IECTextEditor.IntelliSenseItemsCallback callback);

		void ShowTriggerSignal(ESignal eSignal);
		void ShowTriggerEnabled(bool bEnabled);
		void ShowTriggerVariable(string stVariable);
		void ShowTriggerLevel(string stValue);
		void ShowRecordCondition(string stVariable);
		void ShowSignal(ESignal eSignal);
		void ShowAutostartOption(bool bAutostart); 
		void ShowGenerateVisuCode(bool bGenerateVisuCode);
		void ShowComment(string stComment);
        /// <summary>
        /// The full set of choices is passed first; ShowTriggerEdge then picks one.
        /// </summary>
        void ShowTriggerEdges(ICollection<TriggerEdge> triggerEdges);
        void ShowTriggerEdge(TriggerEdge eTriggerEdge);
        void ShowResolution(Resolution eResolution);
		void ShowTasks(ICollection<ITaskWrapper> allTasks);
		void ShowTask(ITaskWrapper task);
		/// <summary>
		/// The post-trigger value is shown as a uint but comes back as text in PostTriggerChanged.
		/// </summary>
		void ShowPostTrigger(uint uiValue);
		void ShowBufferDuration(string stDuration);
	}

	#endregion

	#region IRecordSettingsControlViewListener  Member

	internal interface IRecordSettingsControlViewListener
	{
		void TriggerEnabledChanged(bool bEnabled);
		void TriggerSignalChanged(ESignal eTriggerSignal);
		void TriggerVariableChanged(string stVariable);
		void TriggerLevelChanged(string stVariable);
		void RecordConditionChanged(string stVariable);
		/// <summary>
		/// This runs before a variable is chosen for the field named by the kind.
		/// </summary>
		void BeforeVariableSelection(EKindOfVariable eKindOfVariable);
		void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable);
		void OpenAdvancedSettingsDialog(IWin32Window owner);
		void AutostartOptionChanged(bool bAutostart);
		void GenerateVisuCodeChanged(bool bGenerateVisuCode);
		void CommentChanged(string stComment);
		void TriggerEdgeChanged(TriggerEdge eTriggerEdge);
		void ResolutionChanged(Resolution eResolution);
		void TaskChanged(ITaskWrapper task);
		void PostTriggerChanged(string stValue);
	}

	#endregion
}
