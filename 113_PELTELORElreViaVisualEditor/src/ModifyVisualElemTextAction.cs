/*
 * Undoable text change on one visual element, looked up by numeric id: Undo assigns the old text
 * and Redo the new one, and each then calls UpdateChanges.
 */
using System;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor {
  internal class ModifyVisualElemTextAction : AbstractVisuAction {
    private int _nId;
    private string _stOldText;
    private string _stNewText;

    public ModifyVisualElemTextAction(VisualEditor editor, int nId, String stOldText, String stNewText) : base(editor) {
      this._nId = nId;
      this._stOldText = stOldText;
      this._stNewText = stNewText;
    }

    public override object Undo() {
      // Called for its effect before the element is changed; the returned list is not used.
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      visualElem.Text = this._stOldText;
      visualElem.UpdateChanges();
      return visualElem;
    }

    public override object Redo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      visualElem.Text = this._stNewText;
      visualElem.UpdateChanges();
      return visualElem;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }
  }
}
