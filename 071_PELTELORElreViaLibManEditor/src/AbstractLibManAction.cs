/*
 * Base for the editor's undoable library actions. It holds the LibManControl that subclasses call
 * in Undo and Redo, and by default gives an empty description and never merges with another
 * action.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal abstract class AbstractLibManAction : IUndoableAction
    {
      private LibManControl _control;

      public AbstractLibManAction(LibManControl control)
      {
        if (control == null) {
          throw new ArgumentNullException("control");
        }
        _control = control;
      }

      public LibManControl Control
      {
        get { return _control; }
      }

      public virtual string Description
      {
        get { return String.Empty; }
      }

      /// <summary>
      /// Returning false keeps each action as its own undo step.
      /// </summary>
      public virtual bool Merge(IUndoableAction action)
      {
        return false;
      }

      public abstract object Undo();

      public abstract object Redo();
    }
}
