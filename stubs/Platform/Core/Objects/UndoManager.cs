// Stand-in for the platform's undo manager of an editor (the object manager keeps its own per
// project): actions done by their callers are recorded; actions recorded between
// BeginCompoundAction and EndCompoundAction are undone and redone as one. Where the platform's
// other members are not needed they are declared from what their callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    [TypeGuid("{80b00ace-b8b1-454a-83f8-f96f29308ec6}")]
    public class UndoManager : IUndoManager4
    {
        readonly Stack<List<IUndoableAction>> _undoStack = new Stack<List<IUndoableAction>>();
        readonly Stack<List<IUndoableAction>> _redoStack = new Stack<List<IUndoableAction>>();
        List<IUndoableAction> _compound;
        int _nCompoundDepth;

        public UndoManager()
        {
        }

        public UndoManager(object owner)
        {
        }

        public bool Dirty { get; set; }

        public bool InRedo { get; set; }

        public bool InUndo { get; set; }

        public bool InCompoundAction
        {
            get { return _nCompoundDepth > 0; }
            set { }
        }

        public bool CanUndo
        {
            get { return _undoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redoStack.Count > 0; }
        }

        public event UndoEventHandler ActionUndone;

        public event UndoEventHandler ActionRedone;

        public event EventHandler BeforeBeginCompoundAction;

        public event EventHandler AfterEndCompoundAction;

        public event EventHandler<UndoEventArgs> ActionPerformed;

        public string NextUndoAction
        {
            get { return _undoStack.Count > 0 ? _undoStack.Peek().Last().Description : null; }
        }

        /// <summary>The actions that can be undone, the next one first.</summary>
        public IUndoableAction[] UndoActions
        {
            get { return _undoStack.SelectMany(actions => Enumerable.Reverse(actions)).ToArray(); }
        }

        /// <summary>Drops the last recorded action (a compound one as a whole) without undoing it.</summary>
        public void RemoveLastAction()
        {
            if (_undoStack.Count > 0)
                _undoStack.Pop();
        }

        /// <summary>Records an action its caller has done.</summary>
        public void AddAction(IUndoableAction action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _redoStack.Clear();
            if (_compound != null)
                _compound.Add(action);
            else
                _undoStack.Push(new List<IUndoableAction> { action });
            Dirty = true;
            if (ActionPerformed != null)
                ActionPerformed(this, new UndoEventArgs(action));
        }

        public void BeginCompoundAction(string stDescription)
        {
            if (_nCompoundDepth == 0 && BeforeBeginCompoundAction != null)
                BeforeBeginCompoundAction(this, EventArgs.Empty);
            if (_nCompoundDepth++ == 0)
                _compound = new List<IUndoableAction>();
        }

        public void EndCompoundAction()
        {
            if (_nCompoundDepth == 0 || --_nCompoundDepth > 0)
                return;
            if (_compound.Count > 0)
                _undoStack.Push(_compound);
            _compound = null;
            if (AfterEndCompoundAction != null)
                AfterEndCompoundAction(this, EventArgs.Empty);
        }

        /// <summary>Undoes the last action (a compound one as a whole, last part first); the result of its last undo.</summary>
        public object Undo()
        {
            List<IUndoableAction> actions = _undoStack.Pop();
            object result = null;
            InUndo = true;
            try
            {
                for (int i = actions.Count - 1; i >= 0; i--)
                {
                    result = actions[i].Undo();
                    if (ActionUndone != null)
                        ActionUndone(this, new UndoEventArgs(actions[i]));
                }
            }
            finally
            {
                InUndo = false;
            }
            _redoStack.Push(actions);
            return result;
        }

        public object Redo()
        {
            List<IUndoableAction> actions = _redoStack.Pop();
            object result = null;
            InRedo = true;
            try
            {
                foreach (IUndoableAction action in actions)
                {
                    result = action.Redo();
                    if (ActionRedone != null)
                        ActionRedone(this, new UndoEventArgs(action));
                }
            }
            finally
            {
                InRedo = false;
            }
            _undoStack.Push(actions);
            return result;
        }

        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }

        public void Finish()
        {
            throw new NotImplementedException();
        }

        public void RestoreState()
        {
            throw new NotImplementedException();
        }

        public void DoAction(object copyAct)
        {
            throw new NotImplementedException();
        }

        public void CreateSavePoint()
        {
            throw new NotImplementedException();
        }

        public void OptimizeMemoryOneStep()
        {
            throw new NotImplementedException();
        }
    }
}
