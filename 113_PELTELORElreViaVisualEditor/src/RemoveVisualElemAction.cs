/*
 * Undoable removal of one element that also removes and restores the hotkeys bound to it. Redo
 * fetches the element by numeric id, removes it from the list, then clones and deletes every
 * configured hotkey whose ElementId matches the element's IVisualElem6 Id. Undo adds those clones
 * back under the element's current Id, reattaches the element to the editor and inserts it at its
 * recorded position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor {
  internal class RemoveVisualElemAction : AbstractVisuAction {
    private IVisualElem _visualElem;
    /// <summary>
    /// List index at which Undo inserts the element again.
    /// </summary>
    private int _nPos;
    private int _nId;
    /// <summary>
    /// Null until a Redo actually removes a hotkey. A later Redo that finds none keeps the earlier
    /// clones.
    /// </summary>
    private ICollection<IHotkeyInput> _deletedHotkeys;

    public RemoveVisualElemAction(VisualEditor editor, IVisualElem visualElem, int nPos, int nId) : base(editor) {
      if (visualElem == null) {
        throw new ArgumentNullException("visualElem");
      }
      this._visualElem = visualElem;
      this._nPos = nPos;
      this._nId = nId;
    }

    public override object Undo() {
      IVisualElemList visualElemList = GetModifiableVisualElemList();   // trigger change flag

      IVisualElem6 visualElem6 = this._visualElem as IVisualElem6;
      IVisualObject3 visualObject3 = Editor.CurrentVisualObject as IVisualObject3;
      // Hotkeys come back only if the element is an IVisualElem6, the current visual object is an
      // IVisualObject3, and clones were saved.
      if (visualElem6 != null && visualObject3 != null && _deletedHotkeys != null) {
        InsertHotkeys(visualElem6.Id);
      }

      Editor.AttachToElement(this._visualElem);
      visualElemList.Insert(this._nPos, this._visualElem);

      return this._visualElem;
    }

    public override object Redo() {
      IVisualElemList visualElemList = GetModifiableVisualElemList();
      // Fetched again by id, so Redo removes the instance currently in the editor rather than the
      // one passed to the constructor.
      _visualElem = _editor.FindElementById(_nId);
      Editor.SetUseNonCompactElementId();
      visualElemList.Remove(this._visualElem);

      // The search uses _visualElem's Id rather than the list, so removing the element first does
      // not affect it.
      ICollection<long> hotkeyIds = GetAccordingHotkeyIds();
      if (hotkeyIds.Count > 0) {
        RemoveHotkeys(hotkeyIds);
      }

      return this._visualElem;
    }

    public override string Description {
      get {
        return String.Empty;
      }
    }

    #region Removal and re-insertion of hotkeys
    private void InsertHotkeys(int iElementId) {
      Debug.Assert(_deletedHotkeys != null);

      foreach (IHotkeyInput hotkeyInput in _deletedHotkeys) {
        // Each clone is re-bound to the id passed in before it is added back.
        hotkeyInput.ElementId = iElementId;
        Editor.CurrentHotkeysConfiguration.AddHotkeyInput(hotkeyInput);
      }
      Editor.RaiseHotkeysReload();
    }

    private void RemoveHotkeys(ICollection<long> ids) {
      Debug.Assert(ids != null);
      List<IHotkeyInput> list = new List<IHotkeyInput>();
      foreach (long id in ids) {
        IHotkeyInput input = Editor.CurrentHotkeysConfiguration.GetHotkey(id);
        if (input != null) {
          // A clone is kept before deletion so Undo can add an independent copy; ids that
          // GetHotkey no longer finds are skipped.
          list.Add((IHotkeyInput)((System.ICloneable)input).Clone());
          Editor.CurrentHotkeysConfiguration.RemoveHotkeyInput(id);
        }
      }
      // The reload is raised once, and the clones are stored, only if at least one hotkey was
      // removed.
      if (list.Count > 0) {
        Editor.RaiseHotkeysReload();
        _deletedHotkeys = list;
      }
    }
    #endregion

    /// <summary>
    /// Returns an empty collection when the element is not an IVisualElem6 or no hotkey
    /// configuration exists.
    /// </summary>
    private ICollection<long> GetAccordingHotkeyIds() {
      List<long> ids = new List<long>();
      IVisualElem6 visualElem6 = this._visualElem as IVisualElem6;
      if (visualElem6 != null && Editor.CurrentHotkeysConfiguration != null) {
        foreach (IHotkeyInput hotkeyInput in Editor.CurrentHotkeysConfiguration.ConfiguredHotkeys) {
          if (hotkeyInput.ElementId == visualElem6.Id) {
            ids.Add(hotkeyInput.Id);
          }
        }
      }
      return ids;
    }
  }
}
