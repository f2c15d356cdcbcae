/*
 * Adds one unmanaged library for each path as a single undoable step, all with the same project
 * converter factory guid, and keeps the returned item ids so Undo can delete those items again.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class AddUnmanagedLibrariesAction : AbstractLibManAction
    {
        private string[] _paths;
        private Guid _projectConverterFactoryGuid;
        private long[] _itemIds; // Store the ids of the items added by Add(), in order to remove them in Undo()

        public AddUnmanagedLibrariesAction(LibManControl control, string[] paths, Guid projectConverterFactoryGuid)
            : base(control)
        {
            // Only the array itself is checked; an empty array gives an action that adds and
            // deletes nothing.
            if (paths == null) {
                throw new ArgumentNullException("paths");
            }
            _paths = paths;
            _projectConverterFactoryGuid = projectConverterFactoryGuid;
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
                // As in the other add actions, -1 fills each slot on the first Redo only, and
                // later passes hand back the previous id.
                _itemIds = new long[_paths.Length];
                for (int i = 0; i < _itemIds.Length; ++i) {
                    _itemIds[i] = -1;
                }
            }
            for (int i = 0; i < _paths.Length; ++i) {
                // The namespace is passed as null, with fresh attributes.
                _itemIds[i] = Control.DoAddUnmanagedLibrary(_itemIds[i], _paths[i], _projectConverterFactoryGuid, null, new ExtendedLibManItemAttributes());
            }
            return _itemIds;
        }
    }
}
