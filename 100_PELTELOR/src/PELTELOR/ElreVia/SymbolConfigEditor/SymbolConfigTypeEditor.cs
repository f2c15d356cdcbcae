/*
 * Shows one variable's type in a nested editor inside an OK/Cancel dialog and copies the edited
 * member accesses back into the type tree model. The constructor builds the nested editor on a
 * type editor model over that type tree model and loads it; the caller then calls
 * SaveResultToTypeTreeModel after OK. Saving matches members by name and records each differing
 * access in a single operation, so one undo step reverts them all.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The dialog that configures the members of a variable's type: a nested editor on the type
	/// editor model. On OK, SaveResultToTypeTreeModel takes the members' accesses into the type
	/// tree model as one undoable step and stores the configuration.
	/// </summary>
	internal class SymbolConfigTypeEditor : Form
	{
		private readonly SymbolConfigEditor _parentEditor;
		private readonly SymbolConfigTypeTreeModel _typeModel;
		private readonly SymbolConfigEditor _nestedEditor;
		private readonly SymbolConfigTypeEditorModel _model;
		private readonly SymbolConfigVariableTreeTableNode _node;

		internal SymbolConfigTypeEditor(SymbolConfigVariableTreeTableNode node, SymbolConfigTypeTreeModel typeModel, SymbolConfigEditor parentEditor)
		{
			_parentEditor = parentEditor;
			_node = node;
			_typeModel = typeModel;
			Text = string.Format(Strings.TypeEditorCaptionX0, node.TypeId);
			StartPosition = FormStartPosition.CenterParent;
			Width = 700;
			Height = 500;

			_nestedEditor = new SymbolConfigEditor { Dock = DockStyle.Fill, ParentVariableNode = node };
			_model = new SymbolConfigTypeEditorModel(_nestedEditor, _nestedEditor.TreeTableView, node, typeModel);
			_nestedEditor.Initialize(_model, typeModel, parentEditor);
			_model.Reload();

			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			AcceptButton = okButton;
			CancelButton = cancelButton;
			// Docked controls are laid out from the last added, so the buttons take the bottom
			// first and the editor fills the space that remains.
			Controls.Add(_nestedEditor);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
		}

		/// <summary>The nested editor's model (the type and its members).</summary>
		internal SymbolConfigTypeEditorModel Model
		{
			get { return _model; }
		}

		internal void SaveResultToTypeTreeModel()
		{
			var source = _model.TypeNode;
			var target = _typeModel.GetPouNode(_node.TypeId, _node.FullQualifiedBaseType);
			// Nothing is written when either type row is missing or the parent editor has no
			// object to modify.
			if (source == null || target == null || _parentEditor.GetObjectToModify() == null)
				return;
			var operation = new PerformSetAccessStateOperation(_parentEditor);
			foreach (var member in source.Variables)
			{
				var targetMember = target.GetVariable(member.Name);
				// Members missing from the target, or with an equal access, are skipped.
				if (targetMember != null && targetMember.CurrentAccessValue != member.CurrentAccessValue)
					operation.PerformAndRecord(targetMember, member.CurrentAccessValue);
			}
			// Without a change, no undo step is added and nothing is stored.
			if (!operation.WasEffective)
				return;
			_typeModel.UndoManager.AddAction(operation);
			_parentEditor.Save(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_model.Dispose();
			base.Dispose(disposing);
		}
	}
}
