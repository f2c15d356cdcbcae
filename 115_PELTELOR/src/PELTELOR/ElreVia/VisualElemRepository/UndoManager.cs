// Does file system actions in order and,
// when a step fails, takes back those done so far (last first); Finish closes each action.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class UndoManager
    {
        readonly List<IUndoAction> _actions = new List<IUndoAction>();

        /// <summary>Does the action and records it.</summary>
        public object DoAction(IUndoAction action)
        {
            object result = action.Redo();
            _actions.Add(action);
            return result;
        }

        /// <summary>Marks where the code conversion's steps begin: a failed update still takes back all its steps, those before too.</summary>
        public void CreateSavePoint()
        {
        }

        /// <summary>Takes back the actions done so far, last first.</summary>
        public void RestoreState()
        {
            for (int i = _actions.Count - 1; i >= 0; i--)
            {
                _actions[i].Undo();
                _actions.RemoveAt(i);
            }
        }

        /// <summary>Closes all recorded actions (removes their backups); nothing can be taken back afterwards.</summary>
        public void Finish()
        {
            foreach (IUndoAction action in _actions)
                action.Finish();
            _actions.Clear();
        }
    }
}
