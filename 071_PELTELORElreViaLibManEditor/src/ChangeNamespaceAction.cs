/*
 * Changes the namespace of one item. Redo keeps the namespace that DoChangeNamespace returns as
 * the previous one and Undo writes it back, while _stNewNamespace stays fixed, so a repeated Redo
 * reapplies the same value.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class ChangeNamespaceAction : AbstractLibManAction
    {
        private long _nItemId;
        private string _stOldNamespace;
        private string _stNewNamespace;

        public ChangeNamespaceAction(LibManControl control, long nItemId, string stNamespace)
            : base(control)
        {
            _nItemId = nItemId;
            _stNewNamespace = stNamespace;
        }

        public override object Undo()
        {
            // A null old namespace means Redo has not run yet, so there is nothing to restore.
            if (_stOldNamespace == null) {
                throw new InvalidOperationException("This action has never been redone.");
            }
            Control.DoChangeNamespace(_nItemId, _stOldNamespace);
            return new long[] { _nItemId };
        }

        public override object Redo()
        {
            _stOldNamespace = Control.DoChangeNamespace(_nItemId, _stNewNamespace);
            return new long[] { _nItemId };
        }
    }
}
