// Part 115's own class, missing from the first commit: does file system actions in order and,
// when a step fails, takes back those done so far (last first); Finish closes each action.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class UndoManager
    {
        readonly List<IUndoAction> _actions = new List<IUndoAction>();
        int _iSavePoint;

        /// <summary>Does the action and records it.</summary>
        public object DoAction(IUndoAction action)
        {
            object result = action.Redo();
            _actions.Add(action);
            return result;
        }

        /// <summary>RestoreState takes back only the actions done after this point.</summary>
        public void CreateSavePoint()
        {
            _iSavePoint = _actions.Count;
        }

        /// <summary>Takes back the actions done since the save point, last first.</summary>
        public void RestoreState()
        {
            for (int i = _actions.Count - 1; i >= _iSavePoint; i--)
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
            _iSavePoint = 0;
        }
    }
}
