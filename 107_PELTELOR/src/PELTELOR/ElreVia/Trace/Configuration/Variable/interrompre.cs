/*
 * Two interfaces connect a variable settings editor with its model: the variable name, the signal
 * kind, the graph color, line and point styles, and the lower and upper warning limits with their
 * colors. The model listener fills the editor and can enable, hide, focus or mark in error any
 * editor position. The view listener receives each change, with limits passed as text, and opens
 * input assistance for the field named by an editor position. ConfigChanged, raised through
 * VariableChangedEventHandler, announces changes to subscribers.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.Variable
{
	#region Enums

	/// <summary>
	/// Line is 0, so it is the default; None is 2.
	/// </summary>
	public enum ELineType : byte
	{
		Line = 0,
		Step,
		None,
	}

	/// <summary>
	/// Dot is 0 and the default; None is 2.
	/// </summary>
	public enum EPointType : byte
	{
		Dot = 0,
		Cross,
		None,
	}

	public enum EditorPosition
	{
		Undefined = 0,
		ParameterSelection,
		Variable,
		MinWarningArea,
		MinColor,
		MaxWarningArea,
		MaxColor,
		LauchInputAssistantVariable
	}

	#endregion

	#region IVariableSettingsControlModelListener  Member

	internal interface IVariableSettingsControlModelListener
	{
		void SetEnabled(EditorPosition editorPosition, bool bEnable);
		void SetVisible(EditorPosition editorPosition, bool bVisible);
		void SetFocus(EditorPosition editorPosition);
		void ShowError(EditorPosition editorPosition, string stErrorMsg);
		void Select(PELTELOR.ElreVia.TraceObject.InputPosition inputPosition, short sOffset, int nLength);
		/// <summary>
		/// Categories and a callback that set up input assistance for the variable field.
		/// </summary>
		void InitializeVariableSelection(InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
							IECTextEditor.IntelliSenseItemsCallback callback);
		void ShowVariable(string stVariable);
		void ShowSignal(ESignal eSignal);
		void ShowGraphColor(Color color);
		/// <summary>
		/// The list of offered styles comes first; ShowLineType then selects one.
		/// </summary>
		void ShowLineTypes(ICollection<ELineType> lineTypes);
		void ShowLineType(ELineType eLineType);
		void ShowPointTypes(ICollection<EPointType> pointTypes);
		void ShowPointType(EPointType ePointType);
		void ShowActivateMinWarningOption(bool bActiveWarning);
		void ShowLowerLimit(string stLimit);
		void ShowMinWarningColor(Color color);
		void ShowActivateMaxWarningOption(bool bActiveWarning);
		void ShowUpperLimit(string stLimit);
		void ShowMaxWarningColor(Color color);
	}

	#endregion

	#region IVariableSettingsControlViewListener  Member

	public delegate void VariableChangedEventHandler(object sender, VariableChangedEventArgs e);

	internal interface IVariableSettingsControlViewListener
	{
		void SignalChanged(ESignal eSignal);
		void VariableChanged(string stVariable);

		/// <summary>
		/// The editor position says which variable field the assistant is opened for.
		/// </summary>
		void LauchInputAssistant(IWin32Window owner, EditorPosition eForWhichVariable);

		void GraphColorChanged(Color color);
		void LineTypeChanged(ELineType eLineType);
		void PointTypeChanged(EPointType ePointType);
		void ActivateMinWarningOptionChanged(bool bActiveWarning);
		/// <summary>
		/// Limit text is passed as entered, so the receiver must parse and check it.
		/// </summary>
		void LowerLimitChanged(string stValue);
		void MinWarningColorChanged(Color color);
		void ActivateMaxWarningOptionChanged(bool bActiveWarning);
		void UpperLimitChanged(string stValue);
		void MaxWarningColorChanged(Color color);

		event VariableChangedEventHandler ConfigChanged;
	}

	#endregion
}
