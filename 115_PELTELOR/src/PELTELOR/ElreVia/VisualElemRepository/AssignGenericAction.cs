// Sets a value of a repository content
// through an assignment; Undo sets the value it had before.
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignGenericAction<T> : IUndoAction
    {
        private readonly RepositoryContent _content;
        private readonly T _oldValue;
        private readonly T _newValue;
        /// <summary>
        /// The setter that both Redo and Undo call; the action never reads the content itself, so
        /// the caller must take the old value before the change.
        /// </summary>
        private readonly Action<RepositoryContent, T> _assign;

        public AssignGenericAction(RepositoryContent content, T oldValue, T newValue, Action<RepositoryContent, T> assign)
        {
            _content = content;
            _oldValue = oldValue;
            _newValue = newValue;
            _assign = assign;
        }

        public object Redo()
        {
            _assign(_content, _newValue);
            // Both directions return the content object, not the value, so the caller gets the
            // target that was changed.
            return _content;
        }

        public object Undo()
        {
            _assign(_content, _oldValue);
            return _content;
        }

        public void Finish()
        {
        }
    }
}
