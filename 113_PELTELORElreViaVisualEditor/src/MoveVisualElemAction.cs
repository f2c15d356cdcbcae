/*
 * Undoable move of one element, looked up by numeric id. Only the difference between the two
 * points matters: with before (3,3) and after (8,1), Redo offsets by (5,-2) and Undo by (-5,2).
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor {
  internal class MoveVisualElemAction : AbstractVisuAction {
    private int _nId;
    private Point _pBeforMove;
    private Point _pAfterMove;

    public MoveVisualElemAction(VisualEditor editor, int nId, Point pBeforMove, Point pAfterMove) : base(editor) {
      this._nId = nId;
      this._pBeforMove = pBeforMove;
      this._pAfterMove = pAfterMove;
    }

    public override object Undo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      visualElem.Offset(_pBeforMove.X - _pAfterMove.X, _pBeforMove.Y - _pAfterMove.Y);
      // Drops the editor's cached paint commands for the moved element once its position has
      // changed.
      _editor.InvalidateCachedPaintCommands(visualElem);
      return visualElem;
    }

    public override object Redo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      visualElem.Offset(_pAfterMove.X - _pBeforMove.X, _pAfterMove.Y - _pBeforMove.Y);
      _editor.InvalidateCachedPaintCommands(visualElem);
      return visualElem;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }
  }
}
