/*
 * Supplies the data models behind a dialog that edits parameter values and result selections in
 * tree tables. DialogParameterTreeTableModel turns an array of interface variables into one row
 * per accepted parameter, with an IEC expression editor on the value column. It exposes the
 * entered values as a name-to-value Hashtable. ResultTreeTableModel turns a semicolon-separated
 * resource string into checkbox rows and exposes the ticked ones as a Hashtable keyed by row
 * index. DialogConfiguration only holds two such Hashtables. Each model keeps its root nodes in a
 * private list in insertion order, which fixes row indexes and the order its getters and setters
 * walk.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.ElementVisitors;
using PELTELOR.ElreVia.LanguageModelUtilities;
using Operator = PELTELOR.ElreVia.Core.LanguageModel.Operator;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Collections.Generic;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualElem
{
	#region DialogConfiguration

	/// <summary>
	/// Both properties start null; this class creates no tables itself and only passes the
	/// references through.
	/// </summary>
	internal sealed class DialogConfiguration
	{
		internal Hashtable Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}


		internal Hashtable ResultValues
		{
			get { return _resultValues; }
			set { _resultValues = value; }
		}


		private Hashtable _parameters = null;
		private Hashtable _resultValues = null;
	}

	#endregion


	#region ResultTreeTableNode

	/// <summary>
	/// One leaf row of the result table: column 0 holds the checkbox state and column 1 the result
	/// name, and the row never has children or a parent.
	/// </summary>
	internal sealed class ResultTreeTableNode : ITreeTableNode
	{
		private const int COLIDX_SELECTED = 0;
		private const int COLIDX_RESULT_NAME = 1;


		internal ResultTreeTableNode(string stResultName, ITreeTableModel owningModel)
		{
			_stResultName = stResultName;
			_owningModel = owningModel;
		}


		internal bool Selected
		{
			get { return _bSelected; }
			set { _bSelected = value; }
		}


		#region ITreeTableNode-Implementierung

		public bool HasChildren { get { return false; } }

		public int ChildCount { get { return 0; } }

		public ITreeTableNode GetChild(int nIndex) { return null; }

		public int GetIndex(ITreeTableNode node) { return -1; }

		public object GetValue(int nColumnIndex)
		{
			object value = null;

			switch (nColumnIndex) {
				case COLIDX_SELECTED:
					value = _bSelected;
					break;
				case COLIDX_RESULT_NAME:
					value = _stResultName;
					break;
				default:
					// Any column other than 0 or 1 reads as the literal "???" instead of throwing.
					value = "???";
					break;
			}

			return value;
		}

		/// <summary>
		/// Only the checkbox column accepts edits, so the name column stays read-only.
		/// </summary>
		public bool IsEditable(int nColumnIndex) { return nColumnIndex == COLIDX_SELECTED; }

		public ITreeTableNode Parent { get { return null; } }

		public void SetValue(int nColumnIndex, object value)
		{
			// Values that are not bool, and writes to any other column, are ignored and raise no
			// change event; an accepted value is reported through the owning model with this node
			// as the changed item.
			if ((nColumnIndex == COLIDX_SELECTED) && (value is bool)) {
				// OnSuccess-Column
				_bSelected = (bool)value;

				// Datenänderung mitteilen
				_owningModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2) { }

		#endregion


		private string _stResultName;
		private bool _bSelected = false;

		private ITreeTableModel _owningModel = null;
	}

	#endregion


	#region ResultTreeTableModel

	/// <summary>
	/// Builds one checkbox row per entry of the semicolon-separated resource string; for example
	/// "A;B;C" yields three rows with indexes 0, 1 and 2.
	/// </summary>
	internal sealed class ResultTreeTableModel : AbstractTreeTableModel
	{
		internal ResultTreeTableModel()
		{
			// Rechenergebnisse
			UnderlyingModel.AddColumn(Strings.ResultUse_Label,
				HorizontalAlignment.Center,
				CheckBoxTreeTableViewRenderer.CheckBox,
				CheckBoxTreeTableViewEditor.CheckBox
				, true);

			// Ergebniswert
			UnderlyingModel.AddColumn(Strings.ResultValue_Label,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			// alle Ergebnisse aufbereiten und als IResultProvider zwischenparken
			string stResults = Strings.InputDialog_Result;	// aus Resource holen
			// Split never returns null and always returns at least one element, so an empty
			// resource string still yields one row with an empty name.
			string[] arrResults = stResults.Split(new char[] { ';' });

			if (arrResults != null && arrResults.Length > 0) {
				// alle Ergebnisse distinkt anzeigen und als Ergebnis-Provider zwischenparken
				for (int i = 0; i < arrResults.Length; i++) {
					ResultTreeTableNode node = new ResultTreeTableNode(arrResults[i], this);
					UnderlyingModel.AddRootNode(node);
					// The private list mirrors the model's root nodes so that Selected can map
					// each row to its position.
					_rootNodes.Add(node);
				}
			}
		}


		/// <summary>
		/// Encodes the selection as a Hashtable whose keys are row indexes and whose values are
		/// null; with rows 0 and 2 ticked the getter returns the keys 0 and 2.
		/// </summary>
		internal Hashtable Selected
		{
			get {
				Hashtable selected = new Hashtable();

				int index = 0;
				foreach (ResultTreeTableNode node in _rootNodes) {
					if (node.Selected) {
						selected.Add(index, null);
					}
					index++;
				}

				return selected;
			}
			set {
				if (value != null) {
					Hashtable selected = (Hashtable)value;

					int index = 0;
					foreach (ResultTreeTableNode node in _rootNodes) {
						// Rows whose index is not a key are unticked, so the setter replaces the
						// whole selection; a null value leaves every row as it is.
						node.Selected = selected.ContainsKey(index);
						// Each row raises its own change event, whether or not its state actually
						// changed.
						RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
						index++;
					}
				}
			}
		}


		private List<ResultTreeTableNode> _rootNodes = new List<ResultTreeTableNode>();
	}

	#endregion


	#region DialogParameterTreeTableModel

	/// <summary>
	/// Lists the parameters of an interface as rows with name, type and an editable value column,
	/// and reports whether any output-side parameter exists or has a value.
	/// </summary>
	internal sealed class DialogParameterTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Compared against the integer of VariableType alongside the Operator values; it counts
		/// both as an accepted parameter kind and as an output-side kind.
		/// </summary>
		private const int VAR_INOUT_CONSTANT = 186;


		internal DialogParameterTreeTableModel(
			IVisualInterfaceVariable[] parameters,
			Guid gdCallingObject, int nProjectHandle)
		{
			// Parameter-Namen
			UnderlyingModel.AddColumn(Strings.DialogParameterName_Label,
				HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				IconTextBoxTreeTableViewEditor.TextBox,
				false);

			// Parametertyp
			UnderlyingModel.AddColumn(Strings.DialogParameterType_Label,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			// Parameterwert (Eingangs- oder Konstanten-Parameter)
			UnderlyingModel.AddColumn(Strings.DialogParameterValue_Label,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				new SingleLineIECCellEditor(gdCallingObject, nProjectHandle),
				true);

			// alle Parameter aufbereiten und als IParameterProvider zwischenparken
			if (parameters != null && parameters.Length > 0) {
				_iRowCount = 0;
				_bHasOutputParameters = false;
				// Variables of any other kind are skipped, so RowCount can be smaller than the
				// input array length.
				for (int item = 0; item < parameters.Length; item++) {
					// NUR PARAMETER (keine Rechenergiebnisse)
					if (parameters[item].VariableType == Operator.VarInput ||
						parameters[item].VariableType == Operator.VarOutput ||
						(int)parameters[item].VariableType == VAR_INOUT_CONSTANT ||
						parameters[item].VariableType == Operator.VarInOut ||
						parameters[item].VariableType == Operator.Var) { 
						// INPUT, INOUT, OUTPUT, CONSTANT and INTERNAL

						DialogParameterTreeTableNode node = new DialogParameterTreeTableNode(parameters[item], this);
						UnderlyingModel.AddRootNode(node);
						_rootNodes.Add(node);

						_iRowCount++;

						// Output, VAR_INOUT_CONSTANT and InOut parameters are the output-side
						// kinds; any one of them sets HasOutputParameters.
						if (parameters[item].VariableType == Operator.VarOutput ||
							(int)parameters[item].VariableType == VAR_INOUT_CONSTANT ||
							parameters[item].VariableType == Operator.VarInOut) {
							_bHasOutputParameters = true;
						}
					}
				}
			}
		}


		internal int RowCount { get { return _iRowCount; } }


		internal bool HasOutputParameters { get { return _bHasOutputParameters; } }


		internal bool OutputParametersConfigured
		{
			get {
				// True when at least one output-side row has a non-null, non-empty value; the loop
				// stops at the first such row, and without output-side parameters the result is
				// false without looping.
				bool bConfigured = false;

				if (HasOutputParameters) {
					// Ausgangsparameter UND INOUT, ggf. konfiguriert?
					foreach (DialogParameterTreeTableNode node in _rootNodes) {
						if ((node.ParameterType == Operator.VarOutput ||
							(int)node.ParameterType == VAR_INOUT_CONSTANT ||
							node.ParameterType == Operator.VarInOut)
							 && !string.IsNullOrEmpty(node.ParameterValue)) {
							bConfigured = true;
							break;
						}
					}
				}

				return bConfigured;
			}
		}


		// ggf. konfigurierte Parameter abrufen
		internal Hashtable Parameters
		{
			get {
				Hashtable hashParameters = new Hashtable();

				// konfiguriert Parameter und Werte holen
				foreach (DialogParameterTreeTableNode node in _rootNodes) {
					// Every row is included, even those with empty values; two rows with the same
					// ParameterName would make Hashtable.Add throw ArgumentException.
					hashParameters.Add(node.ParameterName, node.ParameterValue);
				}

				return hashParameters;
			}
			set {
				if (value != null) {
					Hashtable hashParameters = (Hashtable)value;
					foreach (DialogParameterTreeTableNode node in _rootNodes) {
						// A name missing from the table reads as null from the Hashtable indexer.
						object oValue = hashParameters[node.ParameterName];

						// Only string values are applied; missing or non-string entries keep the
						// row's current value, but every row still raises a change event.
						if ((oValue != null) && (oValue is string)) {
							node.ParameterValue = (string)oValue;
						}

						RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
					}
				}
			}
		}


		private int _iRowCount = 0;

		private bool _bHasOutputParameters = false;

		private List<DialogParameterTreeTableNode> _rootNodes = new List<DialogParameterTreeTableNode>();
	}
	#endregion
}
