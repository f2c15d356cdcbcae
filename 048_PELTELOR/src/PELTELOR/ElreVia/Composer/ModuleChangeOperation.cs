using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Execute an action on an object, saving and restoring a state.
    /// </summary>
    [DebuggerDisplay("{Description}")]
    class GenericStateObjAction<T, S> : IUndoableAction
        where T : IObject
    {
        #region fields

        /// <summary>
        /// The project handle and GUID are stored instead of an object reference, so the object is
        /// resolved anew on every undo and redo.
        /// </summary>
        int m_nProj;
        Guid m_gdObj;

        Fun1<T, S> m_redo;
        Proc2<T, S> m_undo;
        S m_state;
        string m_stDescription;

        #endregion

        #region construction

        public GenericStateObjAction(int nProj, Guid gdObj,
            Fun1<T, S> redo, Proc2<T, S> undo, string stDescription)
        {
            m_nProj = nProj;
            m_gdObj = gdObj;

            m_redo = redo;
            m_undo = undo;
            // No state exists before the first Redo. An Undo before any Redo passes default(S) to
            // the undo delegate.
            m_state = default(S);

            m_stDescription = stDescription;
        }

        #endregion

        #region IUndoableAction Members

        /// <summary>
        /// Describes the action (for undo description).
        /// </summary>
        public string Description
        {
            get
            {
                return m_stDescription;
            }
        }

        /// <summary>
        /// Perform undo; restores the state saved by the last redo.
        /// </summary>
        /// <returns>always null</returns>
        public object Undo()
        {
            T objResolved = GetObjToModify();
            // The wrapper is disposed after the undo delegate returns, and also when the delegate
            // throws.
            using (new CommitWrapper(objResolved))
            {
                m_undo(objResolved, m_state);
            }
            return null;
        }

        /// <summary>
        /// Perform redo; saves the resulting state for undo.
        /// </summary>
        /// <returns>always null</returns>
        public object Redo()
        {
            T objResolved = GetObjToModify();
            using (new CommitWrapper(objResolved))
            {
                // The state returned by redo replaces any earlier one, so Undo restores what the
                // latest Redo saved.
                m_state = m_redo(objResolved);
            }
            return null;
        }

        T GetObjToModify()
        {
            return OH.ResolveW<T>(m_nProj, m_gdObj);
        }

        /// <summary>
        /// Merges the specified action into this one.
        /// </summary>
        /// <param name="action">The action to merge into this one.</param>
        /// <returns>
        /// True, if the action has been merged. In that case <paramref name="action"/>
        /// must no longer be referenced by the client.
        /// False, if the action can't be merged.
        /// </returns>
        public bool Merge(IUndoableAction action)
        {
            // This action never merges, so each one stays a separate undo step.
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Wrap an action to achieve reverse behavior (undo and redo reversed).
    /// </summary>
    [DebuggerDisplay("{Description}")]
    class ReverseAction : IReversableUndoableAction
    {
        IReversableUndoableAction m_a;

        /// <summary>
        /// The wrapped action does all the work. Only the direction and the descriptions are
        /// swapped.
        /// </summary>
        public ReverseAction(IReversableUndoableAction a)
        {
            m_a = a;
        }

        #region IUndoableAction Members

        public string Description
        {
            get
            {
                return m_a.ReverseDescription;
            }
        }

        public string ReverseDescription
        {
            get
            {
                return m_a.Description;
            }
        }

        public object Undo()
        {
            // Undoing the reverse action performs the wrapped action's redo, and redoing it
            // performs the wrapped undo.
            return m_a.Redo();
        }

        public object Redo()
        {
            return m_a.Undo();
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
} // namespace PELTELOR.ElreVia.Composer
