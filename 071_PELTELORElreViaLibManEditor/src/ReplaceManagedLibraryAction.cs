/*
 * Replaces a managed library with another library name as one undoable step. Redo reads the old
 * item's name, namespace, attributes and parameter values, deletes that item and adds the new
 * library with those settings; Undo deletes the new item and adds the old library back.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class ReplaceManagedLibraryAction : AbstractLibManAction
    {
        private long _nOldItemId = -1;
        private long _nNewItemId = -1;
        private string _stOldName;
        private string _stNewName;
        private string _stNamespace;
        private ExtendedLibManItemAttributes _attributes;
        private Dictionary<string, IExpression> _parameterValues;

        public ReplaceManagedLibraryAction(LibManControl control, long nItemId, string stNewName)
            : base(control)
        {
            _nOldItemId = nItemId;
            _stNewName = stNewName;
        }

        public override object Undo()
        {
            Control.DoDelete(_nNewItemId);
            _nOldItemId = Control.DoAddManagedLibrary(_nOldItemId, _stOldName, _stNamespace, _attributes, _parameterValues, false);
            return new long[] { _nOldItemId };
        }

        public override object Redo()
        {
            ILibManObject libManObject = Control.GetLibManObject(false);
            System.Diagnostics.Debug.Assert(libManObject != null);
            ILibManItem libManItem = libManObject.Find(_nOldItemId);
            System.Diagnostics.Debug.Assert(libManItem != null);
            _stOldName = libManItem.Name;
            _stNamespace = libManItem.Namespace;
            _attributes = ExtendedLibManItemAttributes.CreateFromItem(libManItem);
            // Parameter values are read only while _parameterValues is null, so after the first
            // Redo the stored values are kept for later passes.
            if (libManItem is ILibManItem3 && _parameterValues == null) {
                _parameterValues = ((ILibManItem3)libManItem).GetParameterValues();
            }

            Control.DoDelete(_nOldItemId);
            // _nNewItemId starts at -1, and later passes hand back the id returned last time;
            // _nOldItemId is handled the same way in Undo.
            _nNewItemId = Control.DoAddManagedLibrary(_nNewItemId, _stNewName, _stNamespace, _attributes, _parameterValues, false);
            return new long[] { _nNewItemId };
        }
    }
}
