/*
 * Undoable change of several properties of one visual element. Undo hands the property nodes to
 * PropertiesChanged with the old values and Redo with the new ones, and UpdateChanges follows only
 * when requested at construction.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor {
  internal class PropertiesChangedVisualElemAction : AbstractVisuAction {
    private int _nId;
    private IPropertyViewNode[] _propertyNodes;
    /// <summary>
    /// Both lists are passed whole with _propertyNodes; matching values to nodes is left to
    /// PropertiesChanged. The constructor checks only for null, not for matching lengths.
    /// </summary>
    private ArrayList _oldValues;
    private ArrayList _newValues;
    /// <summary>
    /// When false, Undo and Redo set the properties without calling UpdateChanges.
    /// </summary>
    private bool _bUpdate;

    public PropertiesChangedVisualElemAction(VisualEditor editor, int nId, IPropertyViewNode[] propertyNodes, ArrayList oldValues, ArrayList newValues, bool bUpdate)
      : base(editor) {
      if (propertyNodes == null) {
        throw new ArgumentNullException("propertyNodes");
      }
      if (oldValues == null) {
        throw new ArgumentNullException("oldValues");
      }
      if (newValues == null) {
        throw new ArgumentNullException("newValues");
      }
      this._nId = nId;
      this._propertyNodes = propertyNodes;
      this._oldValues = oldValues;
      this._newValues = newValues;
      this._bUpdate = bUpdate;
    }

    public override object Undo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = _editor.FindElementById(this._nId);
      visualElem.PropertiesChanged(this._propertyNodes, this._oldValues);
      if (_bUpdate)
        visualElem.UpdateChanges();
      return visualElem;
    }

    public override object Redo() {
      GetModifiableVisualElemList();
      IVisualElem visualElem = _editor.FindElementById(this._nId);
      visualElem.PropertiesChanged(this._propertyNodes, this._newValues);
      if (_bUpdate)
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
