/*
 * Undoable edit of a single point of one visual element, which is looked up again by numeric id on
 * every Undo and Redo. The stored ModifyPointAction names the original operation: Redo reapplies
 * it and Undo applies its inverse.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor {
  internal class ModifyPointVisualElemAction : AbstractVisuAction {
    private int _nId;
    private Point _pBeforMove;
    private Point _pAfterMove;
    private int _nModifyPoint;
    private Point _pElemPoint;
    /// <summary>
    /// Only FormerMovePoint, FormerAdd and FormerRemove are handled; any other value leaves the
    /// element unchanged and just returns it.
    /// </summary>
    private ModifyPointAction _modifyPointAction;

    public ModifyPointVisualElemAction(VisualEditor editor, int nId, Point pBeforMove, Point pAfterMove, int nModifyPoint, Point pElemPoint, ModifyPointAction modifyPointAction) : base(editor) {
      this._nId = nId;
      this._pBeforMove = pBeforMove;
      this._pAfterMove = pAfterMove;
      this._nModifyPoint = nModifyPoint;
      this._pElemPoint = pElemPoint;
      this._modifyPointAction = modifyPointAction;
    }

    public override object Undo() {
      // Called for its effect before the element changes; the list itself is not used.
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      switch (this._modifyPointAction) {
        case ModifyPointAction.FormerMovePoint:
          // A move is undone by the opposite delta. For example, before (10,5) and after (14,2)
          // give (-4,3), sent as MovePoint.
          visualElem.ModifyPoint(this._nModifyPoint, this._pBeforMove.X - this._pAfterMove.X, this._pBeforMove.Y - this._pAfterMove.Y, this._pElemPoint, ModifyPointAction.MovePoint);
          break;
        case ModifyPointAction.FormerAdd:
          // An added point is undone by removing it at the same index and point, and a removed one
          // by adding it back.
          visualElem.ModifyPoint(this._nModifyPoint, 0, 0, this._pElemPoint, ModifyPointAction.FormerRemove);
          break;
        case ModifyPointAction.FormerRemove:
          visualElem.ModifyPoint(this._nModifyPoint, 0, 0, this._pElemPoint, ModifyPointAction.FormerAdd);
          break;
      }
      return visualElem;
    }

    public override object Redo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = this._editor.FindElementById(this._nId);
      switch (this._modifyPointAction) {
        case ModifyPointAction.FormerMovePoint:
          // Redo applies after minus before; for the same example that is (4,-3).
          visualElem.ModifyPoint(this._nModifyPoint, this._pAfterMove.X - this._pBeforMove.X, this._pAfterMove.Y - this._pBeforMove.Y, this._pElemPoint, ModifyPointAction.MovePoint);
          break;
        case ModifyPointAction.FormerAdd:
          visualElem.ModifyPoint(this._nModifyPoint, 0, 0, this._pElemPoint, ModifyPointAction.FormerAdd);
          break;
        case ModifyPointAction.FormerRemove:
          visualElem.ModifyPoint(this._nModifyPoint, 0, 0, this._pElemPoint, ModifyPointAction.FormerRemove);
          break;
      }
      return visualElem;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }
  }
}
