/*
 * Keeps two stacks of recorded actions. AddAction pushes onto the undo stack and clears the redo
 * stack, while Undo and Redo run the top entry and then move it to the other stack.
 * BeginCompoundAction and EndCompoundAction gather actions into one CompoundAction, which is
 * pushed at the outermost end. Every pushed entry gets a fresh state id, and Dirty compares the id
 * of the top undo entry with the one stored by CreateSavePoint. Each step is reported first to the
 * project's handler and then to the public event.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The undo stack of a project. Actions are done by their callers and then recorded here;
	/// actions recorded between BeginCompoundAction and EndCompoundAction are undone and redone as
	/// one. The project hears of every step, so that it can save what the step changed.
	/// </summary>
	class UndoManager : IUndoManager6
	{
		/// <summary>How many of the latest actions keep their object copies in memory.</summary>
		private const int ACTIONS_KEPT_IN_MEMORY = 10;

		private readonly Project _project;
		private readonly LList<Entry> _undoStack = new LList<Entry>();
		private readonly LList<Entry> _redoStack = new LList<Entry>();
		/// <summary>
		/// Non-null only between the outermost BeginCompoundAction and its EndCompoundAction;
		/// _nCompoundDepth counts the nesting.
		/// </summary>
		private CompoundAction _compoundAction;
		private int _nCompoundDepth;
		/// <summary>
		/// Ids start at 1 because 0 stands for an empty undo stack. They are never reused, so a new
		/// action recorded after an undo never matches an older saved state.
		/// </summary>
		private int _nNextStateId = 1;
		private int _nSavePoint;
		/// <summary>
		/// How many of the oldest undo entries OptimizeMemoryOneStep has already passed over.
		/// </summary>
		private int _nOptimizedCount;

		/// <summary>An action with the id of the state it leads to.</summary>
		private class Entry
		{
			public Entry(IUndoableAction action, int nStateId)
			{
				Action = action;
				StateId = nStateId;
			}

			public IUndoableAction Action { get; private set; }

			public int StateId { get; private set; }
		}

		/// <summary>The actions of one compound action.</summary>
		private class CompoundAction : IUndoableAction, IDisposable
		{
			private readonly string _stDescription;

			public CompoundAction(string stDescription)
			{
				_stDescription = stDescription;
				Actions = new LList<IUndoableAction>();
			}

			public LList<IUndoableAction> Actions { get; private set; }

			public string Description
			{
				// A null description falls back to the first recorded action's description, or to
				// an empty string when there are no actions.
				get { return _stDescription ?? (Actions.Count > 0 ? Actions[0].Description : string.Empty); }
			}

			public object Undo()
			{
				object result = null;
				// Actions are undone newest first and redone in recorded order; the result
				// returned is that of the last action run.
				for (int i = Actions.Count - 1; i >= 0; i--)
					result = Actions[i].Undo();
				return result;
			}

			public object Redo()
			{
				object result = null;
				foreach (IUndoableAction action in Actions)
					result = action.Redo();
				return result;
			}

			public bool Merge(IUndoableAction action)
			{
				return false;
			}

			public void Dispose()
			{
				foreach (IDisposable action in Actions.OfType<IDisposable>())
					action.Dispose();
				Actions.Clear();
			}
		}

		public UndoManager(Project project)
		{
			if (null == project)
				throw new ArgumentNullException("project");
			_project = project;
		}

		#region State

		public bool CanUndo
		{
			get { return _undoStack.Count > 0 && !InCompoundAction; }
		}

		public bool CanRedo
		{
			get { return _redoStack.Count > 0 && !InCompoundAction; }
		}

		public bool InCompoundAction
		{
			get { return _nCompoundDepth > 0; }
		}

		public bool InUndo { get; private set; }

		public bool InRedo { get; private set; }

		private int CurrentState
		{
			// An empty stack gives state 0. With A (id 1) and B (id 2) recorded and a save point
			// at 2, undoing B gives state 1, so Dirty is true; redoing B gives 2 again.
			get { return _undoStack.Count > 0 ? _undoStack[_undoStack.Count - 1].StateId : 0; }
		}

		/// <summary>Whether the project changed since the last save point.</summary>
		public bool Dirty
		{
			get { return CurrentState != _nSavePoint; }
		}

		public void CreateSavePoint()
		{
			_nSavePoint = CurrentState;
		}

		public string NextUndoAction
		{
			get { return _undoStack.Count > 0 ? _undoStack[_undoStack.Count - 1].Action.Description : null; }
		}

		public IUndoableAction[] UndoActions
		{
			// Newest first.
			get { return _undoStack.Select(e => e.Action).Reverse().ToArray(); }
		}

		#endregion

		#region Events

		public event EventHandler<UndoEventArgs> ActionPerformed;

		public event UndoEventHandler ActionUndone;

		public event UndoEventHandler ActionRedone;

		public event EventHandler<UndoEventArgs> BeforeActionUndo;

		public event EventHandler<UndoEventArgs> BeforeActionRedo;

		public event EventHandler<UndoEventArgs2> ActionUndoFailed;

		public event EventHandler<UndoEventArgs2> ActionRedoFailed;

		public event EventHandler BeforeBeginCompoundAction;

		public event EventHandler AfterEndCompoundAction;

		#endregion

		#region Recording

		/// <summary>Records an action that the caller has done.</summary>
		public void AddAction(IUndoableAction action)
		{
			if (null == action)
				throw new ArgumentNullException("action");
			if (InUndo || InRedo)
				throw new InvalidOperationException("No action can be recorded while an action is undone or redone.");

			// Inside a compound action the action is only collected, and the redo stack stays
			// until EndCompoundAction pushes a non-empty compound. The performed events below
			// still fire for each collected action.
			if (null != _compoundAction)
			{
				_compoundAction.Actions.Add(action);
			}
			else
			{
				DisposeAll(_redoStack);
				Entry top = _undoStack.Count > 0 ? _undoStack[_undoStack.Count - 1] : null;
				// The top action decides whether it absorbs the new one. A compound never does, so
				// the first action after a compound always gets its own entry.
				if (null == top || !top.Action.Merge(action))
					_undoStack.Add(new Entry(action, _nNextStateId++));
				else
				{
					// the merged action leads to a new state as well
					_undoStack[_undoStack.Count - 1] = new Entry(top.Action, _nNextStateId++);
					DisposeAction(action);
				}
			}
			UndoEventArgs e = new UndoEventArgs(action);
			_project.HandleUndoMgrActionPerformed(e);
			if (null != ActionPerformed)
				ActionPerformed(this, e);
		}

		public void BeginCompoundAction(string stDescription)
		{
			if (InUndo || InRedo)
				throw new InvalidOperationException("No compound action can begin while an action is undone or redone.");
			// Only the outermost begin notifies and creates the compound. Nested begins just raise
			// the depth, and their descriptions are not used.
			if (0 == _nCompoundDepth)
			{
				_project.HandleUndoMgrBeforeBeginCompoundAction(EventArgs.Empty);
				if (null != BeforeBeginCompoundAction)
					BeforeBeginCompoundAction(this, EventArgs.Empty);
				_compoundAction = new CompoundAction(stDescription);
			}
			_nCompoundDepth++;
		}

		public void EndCompoundAction()
		{
			if (0 == _nCompoundDepth)
				throw new InvalidOperationException("No compound action has begun.");
			_nCompoundDepth--;
			if (_nCompoundDepth > 0)
				return;

			CompoundAction compoundAction = _compoundAction;
			_compoundAction = null;
			// A compound with no actions is dropped and leaves both stacks as they were, though
			// the end notifications still run.
			if (compoundAction.Actions.Count > 0)
			{
				DisposeAll(_redoStack);
				_undoStack.Add(new Entry(compoundAction, _nNextStateId++));
			}
			_project.HandleUndoMgrAfterEndCompoundAction(EventArgs.Empty);
			if (null != AfterEndCompoundAction)
				AfterEndCompoundAction(this, EventArgs.Empty);
			_project.HandleUndoMgrAfterEndCompoundAction2(EventArgs.Empty);
		}

		#endregion

		#region Undo, Redo

		/// <summary>Undoes the last action; null when there is none or the action refuses.</summary>
		public object Undo()
		{
			if (!CanUndo)
				return null;
			Entry entry = _undoStack[_undoStack.Count - 1];
			IUndoableAction2 action2 = entry.Action as IUndoableAction2;
			// An IUndoableAction2 may veto the undo; the entry then stays on the undo stack.
			if (null != action2 && !action2.CheckUndo())
				return null;

			UndoEventArgs e = new UndoEventArgs(entry.Action);
			_project.HandleUndoMgrBeforeActionUndo(e);
			if (null != BeforeActionUndo)
				BeforeActionUndo(this, e);
			object result;
			// While this is set, AddAction and BeginCompoundAction throw, so the undone action
			// cannot record new actions.
			InUndo = true;
			try
			{
				result = entry.Action.Undo();
			}
			catch (Exception ex)
			{
				// On failure the entry stays on the undo stack, the failure is reported, and the
				// exception is rethrown.
				InUndo = false;
				UndoEventArgs2 e2 = new UndoEventArgs2(entry.Action, ex);
				_project.HandleUndoMgrActionUndoFailed(e2);
				if (null != ActionUndoFailed)
					ActionUndoFailed(this, e2);
				throw;
			}
			InUndo = false;
			_undoStack.RemoveAt(_undoStack.Count - 1);
			_redoStack.Add(entry);
			_project.HandleUndoMgrActionUndone(e);
			if (null != ActionUndone)
				ActionUndone(this, e);
			return result;
		}

		/// <summary>Redoes the last undone action; null when there is none or the action refuses.</summary>
		public object Redo()
		{
			if (!CanRedo)
				return null;
			Entry entry = _redoStack[_redoStack.Count - 1];
			IUndoableAction2 action2 = entry.Action as IUndoableAction2;
			// Mirrors Undo, using the redo stack and CheckRedo.
			if (null != action2 && !action2.CheckRedo())
				return null;

			UndoEventArgs e = new UndoEventArgs(entry.Action);
			_project.HandleUndoMgrBeforeActionRedo(e);
			if (null != BeforeActionRedo)
				BeforeActionRedo(this, e);
			object result;
			InRedo = true;
			try
			{
				result = entry.Action.Redo();
			}
			catch (Exception ex)
			{
				InRedo = false;
				UndoEventArgs2 e2 = new UndoEventArgs2(entry.Action, ex);
				_project.HandleUndoMgrActionRedoFailed(e2);
				if (null != ActionRedoFailed)
					ActionRedoFailed(this, e2);
				throw;
			}
			InRedo = false;
			_redoStack.RemoveAt(_redoStack.Count - 1);
			_undoStack.Add(entry);
			_project.HandleUndoMgrActionRedone(e);
			if (null != ActionRedone)
				ActionRedone(this, e);
			return result;
		}

		#endregion

		#region Housekeeping

		/// <summary>Drops the last action without undoing it.</summary>
		public void RemoveLastAction()
		{
			// Neither the redo stack nor _nOptimizedCount is touched.
			if (_undoStack.Count == 0)
				return;
			DisposeAction(_undoStack[_undoStack.Count - 1].Action);
			_undoStack.RemoveAt(_undoStack.Count - 1);
		}

		/// <summary>Drops every action; a project that was changed stays changed.</summary>
		public void Clear()
		{
			// Dirty is read before the stacks are emptied, because CurrentState is 0 afterwards. A
			// save point of -1 matches no state, so a dirty project stays dirty until the next
			// CreateSavePoint.
			bool bDirty = Dirty;
			DisposeAll(_undoStack);
			DisposeAll(_redoStack);
			_nOptimizedCount = 0;
			_nSavePoint = bDirty ? -1 : 0;
		}

		/// <summary>Swaps out the object copies of the oldest action that is not swapped out yet, once enough newer ones follow.</summary>
		public void OptimizeMemoryOneStep()
		{
			// Keeps the newest ten entries in memory. With 13 entries, successive calls optimize
			// entries 0, 1 and 2, one per call; then 3 >= 13 - 10 and the method returns. Entries
			// that are not memory-optimizable still advance the count.
			if (_nOptimizedCount >= _undoStack.Count - ACTIONS_KEPT_IN_MEMORY)
				return;
			AbstractMemoryOptimizableUndoableAction action = _undoStack[_nOptimizedCount].Action as AbstractMemoryOptimizableUndoableAction;
			if (null != action)
				action.OptimizeMemory();
			_nOptimizedCount++;
		}

		private void DisposeAll(LList<Entry> stack)
		{
			foreach (Entry entry in stack)
				DisposeAction(entry.Action);
			stack.Clear();
			// Clearing the undo stack resets the count to 0; clearing the redo stack leaves it as
			// it is unless it exceeds the undo stack's size.
			_nOptimizedCount = Math.Min(_nOptimizedCount, _undoStack.Count);
		}

		private static void DisposeAction(IUndoableAction action)
		{
			IDisposable disposable = action as IDisposable;
			if (null != disposable)
				disposable.Dispose();
		}

		#endregion
	}
}
