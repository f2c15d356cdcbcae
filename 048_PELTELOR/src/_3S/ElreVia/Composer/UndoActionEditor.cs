/*
 * Wraps a pair of delegates as a reversible undoable action with fixed forward and reverse
 * descriptions. Redo and Undo call only the stored delegates and always return null. The action
 * never merges with another one.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Parameterised implementation of reversable undoable action 
    /// for actions that happen already in the GUI part of "GenVisu".
    /// </summary>
    internal class UndoActionEditor : IReversableUndoableAction
    {
        private Proc0 m_redo;

        private Proc0 m_undo;

        private string m_stDescription;

        private string m_stReverseDescription;

        /// <summary>
        /// Redo and undo are called as given, so the caller must pass delegates that reverse each
        /// other's effect.
        /// </summary>
        public UndoActionEditor(Proc0 redo, Proc0 undo, string stDescription, string stReverseDescription)
        {
            m_redo = redo;
            m_undo = undo;
            m_stDescription = stDescription;
            m_stReverseDescription = stReverseDescription;
        }

        #region IReversableUndoableAction Members

        public string Description
        {
            get 
            { 
                return m_stDescription;
            }
        }

        public string ReverseDescription
        {
            get 
            {
                return m_stReverseDescription;
            }
        }

        #endregion

        #region IUndoableAction Members

        public object Undo()
        {
            m_undo();
            return null;
        }

        public object Redo()
        {
            m_redo();
            return null;
        }

        public bool Merge(IUndoableAction a)
        {
            // Returning false keeps every recorded action as a separate undo step.
            return false;
        }

        #endregion
    }
}
