/*
 * Undoable editor actions that change either the current visual object's element list or its
 * hotkey configuration. Each action keeps the editor and the data it needs. Each Undo and Redo
 * calls GetObjectToModify on the editor before it reads the list or configuration again. The
 * element actions put one element in on redo and, on undo, remove whichever element sits at the
 * stored position. The hotkey action adds clones of its inputs bound to one element id on redo and
 * removes them by id on undo. No action merges with another, so each one is its own undo step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Base for the element and hotkey actions: holds the editor, which must not be null, and
    /// provides the element-list lookup the element actions share.
    /// </summary>
    internal abstract class AbstractVisuAction : IUndoableAction
    {
        protected VisualEditor _editor;

        public abstract string Description { get; }
        public abstract object Undo();
        public abstract object Redo();

        public AbstractVisuAction(VisualEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        public VisualEditor Editor
        {
            get
            {
                return _editor;
            }
        }
        /// <summary>
        /// Calls GetObjectToModify first and then reads the list from the editor's current visual
        /// object. It throws InvalidOperationException when that object has no element list, so
        /// callers never get null back.
        /// </summary>
        public IVisualElemList GetModifiableVisualElemList()
        {
            _editor.GetObjectToModify();
            IVisualElemList list = _editor.CurrentVisualObject.VisualElemList;
            if (list == null)
                throw new InvalidOperationException("Cannot modify this object.");
            return list;
        }

        /// <summary>
        /// Always returns false, so the undo stack never folds two of these actions together.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }

    internal class AddVisualElemAction : AbstractVisuAction
    {
        IVisualElem _visualElem;
        int _nPos;
        public AddVisualElemAction(VisualEditor editor, IVisualElem visualElem, int nPos)
            : base(editor)
        {
            if (visualElem == null)
                throw new ArgumentNullException("visualElem");
            _visualElem = visualElem;
            _nPos = nPos;
        }
        /// <summary>
        /// Removes the element found at _nPos, not the instance this action was built with. It
        /// stores that element in _visualElem, so a later Redo puts back exactly what was removed.
        /// </summary>
        public override object Undo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            _visualElem = list.GetVisualElem(_nPos);
            this.Editor.SetUseNonCompactElementId();
            list.Remove(_visualElem);
            return _visualElem;
        }
        /// <summary>
        /// Appends with Add. The stored position is not passed here and is read only by Undo.
        /// </summary>
        public override object Redo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            list.Add(_visualElem);
            return _visualElem;
        }
        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }
    }

    internal class InsertVisualElemAction : AbstractVisuAction
    {
        IVisualElem _visualElem;
        int _nPos;
        int _nId;
        public InsertVisualElemAction( VisualEditor editor, IVisualElem visualElem, int nPos, int nId )
            : base( editor )
	    { 
            if ( visualElem == null )
                throw new ArgumentNullException("visualElem");
            _visualElem = visualElem;
            _nPos = nPos;
            _nId = nId;
	    }
        /// <summary>
        /// Same removal as the add action: the element at _nPos is looked up, kept in _visualElem
        /// for Redo, and removed.
        /// </summary>
        public override object Undo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            _visualElem = list.GetVisualElem( _nPos );
            this.Editor.SetUseNonCompactElementId();
            list.Remove( _visualElem );
            return _visualElem;
        }
        /// <summary>
        /// Inserts at _nPos, the same index Undo looks up, so repeated undo and redo address one
        /// slot.
        /// </summary>
        public override object Redo()
        {
            IVisualElemList list = GetModifiableVisualElemList();
            list.Insert( _nPos, _visualElem );
            return _visualElem;
        }
        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Adds a set of hotkey inputs bound to one element id. _hotkeys starts as the caller's inputs
    /// and, after each Redo, holds the inputs the configuration returned.
    /// </summary>
    internal class AddHotkeysAction : AbstractVisuAction
    {
        IEnumerable<IHotkeyInput> _hotkeys;
        int _iElemId;

        public AddHotkeysAction(VisualEditor editor, IEnumerable<IHotkeyInput> hotkeys, int iElementId)
            : base(editor)
        {
            if (hotkeys == null)
                throw new ArgumentNullException("hotkeys");
            _hotkeys = hotkeys;
            _iElemId = iElementId;
        }

        #region IUndoableAction Members

        public override string Description
        {
            get
            {
                return "AddHotkeys";
            }
        }

        /// <summary>
        /// Removes every input in _hotkeys by its Id. After a Redo these are the inputs returned by
        /// AddHotkeyInput, so the ids the configuration handed out are the ones removed. With no
        /// configuration nothing is removed and no reload is raised.
        /// </summary>
        public override object Undo()
        {
            _editor.GetObjectToModify();
            IHotkeysConfiguration config = _editor.CurrentHotkeysConfiguration;
            if (config != null)
            {
                foreach (IHotkeyInput input in _hotkeys)
                {
                    config.RemoveHotkeyInput(input.Id);
                }
                _editor.RaiseHotkeysReload();
            }
            return null;
        }

        /// <summary>
        /// Each input is cast to ICloneable and cloned, so the inputs being iterated are never
        /// changed. The clone gets _iElemId and is added. Example: two inputs yield two clones, and
        /// the two values returned by AddHotkeyInput replace _hotkeys for the next Undo.
        /// </summary>
        public override object Redo()
        {
            _editor.GetObjectToModify();
            IHotkeysConfiguration config = _editor.CurrentHotkeysConfiguration;
            if (config != null)
            {
                List<IHotkeyInput> newIds = new List<IHotkeyInput>();
                foreach (IHotkeyInput input in _hotkeys)
                {
                    IHotkeyInput clone = (IHotkeyInput)((ICloneable)input).Clone();
                    clone.ElementId = _iElemId;
                    newIds.Add(config.AddHotkeyInput(clone));
                }
                // Replaced only when a configuration exists; otherwise _hotkeys keeps its previous
                // contents.
                _hotkeys = newIds;
                _editor.RaiseHotkeysReload();
            }
            return null;
        }

        #endregion
    }
}
