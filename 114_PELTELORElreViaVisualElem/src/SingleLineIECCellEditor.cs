/*
 * Edits one cell of the parameter table as a single-line IEC expression with input assistance.
 * BeginEdit builds a panel that holds a text editor from APEnvironment and a "..." button that
 * opens the input assistant. Both use the calling-object guid and project handle set by
 * Initialize. AcceptEdit reads the text back from the editor created by the most recent BeginEdit,
 * so BeginEdit must run first and each instance tracks one edit at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	///  Simple editor for single-line expressions with access to inpu assistant.
	/// </summary>
	internal sealed class SingleLineIECCellEditor : ITreeTableViewEditor
	{
		// defines, mit welchem Maß die Button-Breite von der Cell-Breite abgezogen wird, 
		// um ein optisches Padding der Cell-Breite zu erreichen
		private const int BUTTON_WITH = 24;
		
		/// <summary>
		/// Creates new <c>SingleLineIECCellEditor</c>.
		/// </summary>
		/// <param name="gdCallingObject"><c>Guid</c> of calling object.</param>
		/// <param name="nProjectHandle">Project to use.</param>
		internal SingleLineIECCellEditor(Guid gdCallingObject, int nProjectHandle)
		{
			Initialize(gdCallingObject, nProjectHandle);
		}


		/// <summary>
		/// Re-initializes the context.
		/// </summary>
		/// <param name="gdCallingObject"><c>Guid</c> of calling object.</param>
		/// <param name="nProjectHandle">Project to use.</param>
		internal void Initialize(Guid gdCallingObject, int nProjectHandle)
		{
			// BeginEdit and the intellisense callback read these values, so calling Initialize
			// between edits switches the context for the next edit.
			_gdCallingObject = gdCallingObject;
			_nProjectHandle = nProjectHandle;
		}



		/// <summary>
		/// Enriches the intellisense items with the <c>ObjectCommands</c>-Category.
		/// </summary>
		/// <param name="stAccessPath">Access path, or <c>null</c> or <c>string.Empty</c>.</param>
		/// <param name="icons">Items for icons.</param>
		/// <param name="texts">Items for texts.</param>
		/// <param name="descriptions">Items for descriptions.</param>
		/// <param name="bIncludeKeywordsIfAppropriate">Whether keywords should be included or not (currently: not, because empty access path always equals to variable + project-variables + device channels...</param>
		private void EditorIntellisenseCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			// Delegates to the shared helper with this editor's project handle and calling object,
			// passing false and null for the remaining options.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdCallingObject, false, null);
		}


		#region ITreeTableViewEditor-Implementierung

		/// <summary>
		/// Performs the logic to accept the edit.
		/// </summary>
		/// <param name="node">Currently edited node.</param>
		/// <param name="control"><c>Control</c> with edited data.</param>
		/// <returns>Updated text.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Ignores both arguments and reads the editor built in BeginEdit; before any BeginEdit
			// the field is still null.
			return _iecTextEditor.Text;
		}


		/// <summary>
		/// Begins editing, constructs custom control.
		/// </summary>
		/// <param name="node">Node which should be editable.</param>
		/// <param name="nColumnIndex">Column index.</param>
		/// <param name="cImmediate">Immediate edit char, or '\0'.</param>
		/// <param name="bEditComplete">Whether control is not needed after edit is finished, but directly closed.</param>
		/// <returns>Control, or <c>null</c>.</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Panel panelResult = new Panel();
			// The panel covers the cell without its button area.
			panelResult.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellWithoutButton);
			// Index 2 is the value column of the parameter table; a null cell starts as an empty
			// string.
			object value = node.CellValues[2];
			if (value == null) {
				value = string.Empty;
			}

			_btnToAttachInputAssistant = new Button();
			_btnToAttachInputAssistant.FlatStyle = FlatStyle.Standard;
			_btnToAttachInputAssistant.Text = "...";
			// The shared click handler finds the editor and its context through the button's Tag,
			// which is set below.
			_btnToAttachInputAssistant.Click += new EventHandler(InputAssistantUtilities.OnButtonClick);
			_iecTextEditor = APEnvironment.CreateSingleLineIECTextEditor();
			_iecTextEditor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdCallingObject);
			_iecTextEditor.SetIntelliSenseItemsCallback(EditorIntellisenseCallback);
			_iecTextEditor.Text = value.ToString();
			// The whole existing text is selected so that typing replaces it.
			_iecTextEditor.SelectAll();
			UserControl iecEditor = (UserControl)_iecTextEditor;
			panelResult.Controls.Add(iecEditor);
			// The editor takes the panel width minus 24 and the button fills the last 24 pixels; a
			// 200-pixel cell gives a 176-pixel editor and a button at x = 176.
			iecEditor.Size = new Size(panelResult.Bounds.Width-BUTTON_WITH,panelResult.Bounds.Height);
			_btnToAttachInputAssistant.Size = new Size(BUTTON_WITH,panelResult.Bounds.Height);
			_btnToAttachInputAssistant.Location = new Point(panelResult.Bounds.Width - BUTTON_WITH,0);
			_btnToAttachInputAssistant.Tag = new InputAssistantButtonInfo(_iecTextEditor, _nProjectHandle, _gdCallingObject);
			panelResult.Controls.Add(_btnToAttachInputAssistant);

			return panelResult;
		}


		/// <summary>
		/// Returns whether the indicated node can be edited with one click.
		/// </summary>
		/// <param name="node">Node to use.</param>
		/// <param name="nColumnIndex">Column index.</param>
		/// <returns>Whether the indicated node can be edited with one click.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false; // single clicked unused
		}

		#endregion


		private Guid _gdCallingObject;
		private int _nProjectHandle;
		/// <summary>
		/// Replaced on every BeginEdit, so only the latest edit is read by AcceptEdit.
		/// </summary>
		private ISingleLineIECTextEditor _iecTextEditor = null;
		private Button _btnToAttachInputAssistant = null;
	}
}
