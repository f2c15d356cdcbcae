/*
 * Adds one managed library for each pair of library name and namespace as a single undoable step.
 * It keeps the item ids the control hands back so that Undo deletes exactly those items, which
 * means Redo must run before Undo.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class AddManagedLibrariesAction : AbstractLibManAction
    {
        private string[] _libraries;
        private string[] _namespaces;
        private long[] _itemIds; // Store the ids of the items added by Add(), in order to remove them in Undo()
        private bool _replaceByPlaceholdersIfPossible;

        public AddManagedLibrariesAction(LibManControl control, string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
            : base(control)
        {
            if (libraries == null) {
                throw new ArgumentNullException("libraries");
            }
            if (namespaces == null) {
                throw new ArgumentNullException("namespaces");
            }
            // The two arrays are paired by index, so library i gets namespace i.
            if (libraries.Length != namespaces.Length) {
                throw new ArgumentException("Both arrays 'libraries' and 'namespaces' must have the same length");
            }
            _libraries = libraries;
            _namespaces = namespaces;
            _replaceByPlaceholdersIfPossible = replaceByPlaceholdersIfPossible;
        }

        public override object Undo()
        {
            if (_itemIds == null) {
                throw new InvalidOperationException("This action has never been redone.");
            }
            foreach (long id in _itemIds) {
                Control.DoDelete(id);
            }
            return null;
        }

        public override object Redo()
        {
            if (_itemIds == null) {
                // Every slot is set to -1 only on the first Redo; on later Redo calls the id
                // stored last time is passed back to DoAddManagedLibrary instead.
                _itemIds = new long[_libraries.Length];
                for (int i = 0; i < _itemIds.Length; ++i) {
                    _itemIds[i] = -1;
                }
            }
            for (int i = 0; i < _libraries.Length; ++i) {
                // Fresh attributes and null parameter values are passed each time; the returned id
                // overwrites the slot, and the whole array goes back to the caller.
                _itemIds[i] = Control.DoAddManagedLibrary(_itemIds[i], _libraries[i], _namespaces[i], new ExtendedLibManItemAttributes(), null, _replaceByPlaceholdersIfPossible);
            }
            return _itemIds;
        }
    }
}
