/*
 * Provides disposable scopes around an undo manager's compound action. CompoundUndoAction begins
 * one on construction and ends it on Dispose, grouping the actions added in between.
 * UndoTransaction does the same, but on Dispose it undoes the compound action it just ended unless
 * Commit was called, so leaving its using block by exception or early exit rolls the changes back.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    class CompoundUndoAction : IDisposable
    {
        private IUndoManager m_um;

        public CompoundUndoAction (IUndoManager um)
        {
            if (um == null)
                throw new ArgumentNullException("CompoundUndoAction");
            um.BeginCompoundAction("");
            m_um = um;
        }

        #region IDisposable Members

        public void Dispose ()
        {
            m_um.EndCompoundAction();
        }
        #endregion
    }

    class UndoTransaction : IDisposable
    {
        private IUndoManager m_um;
        private bool m_bCommitted;

        /// <summary>
        /// Disallows this class to be nested.
        /// </summary>
        public UndoTransaction (IUndoManager um)
        {
            if (um == null)
                throw new ArgumentNullException("CompoundUndoAction");
            if (um.InCompoundAction)
                throw new InvalidOperationException(
                    "UndoTransaction inside a compound action is not supported");
            um.BeginCompoundAction("");
            m_um = um;
            m_bCommitted = false;
        }

        public void Commit ()
        {
            m_bCommitted = true;
        }

        #region IDisposable Members

        public void Dispose ()
        {
            // The compound action is ended before Undo so that the rollback applies to the whole
            // group.
            m_um.EndCompoundAction();
            if (!m_bCommitted)
                m_um.Undo();
        }
        #endregion
    }
}
