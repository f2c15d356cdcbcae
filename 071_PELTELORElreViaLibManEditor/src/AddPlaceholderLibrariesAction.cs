using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class AddPlaceholderLibrariesAction : AbstractLibManAction
    {
        private string[] _placeholderNames;
        private string[] _defaultResolutions;
        private string[] _namespaces;
        private long[] _itemIds; // Store the ids of the items added by Add(), in order to remove them in Undo()

        public AddPlaceholderLibrariesAction(LibManControl control, string[] placeholderNames, string[] defaultResolutions, string[] namespaces)
            : base(control)
        {
            if (placeholderNames == null) {
                throw new ArgumentNullException("placeholderNames");
            }
            if (defaultResolutions == null) {
                throw new ArgumentNullException("defaultResolutions");
            }
            if (placeholderNames.Length != defaultResolutions.Length) {
                throw new ArgumentException("Both arrays 'placeholderNames' and 'defaultResolutions' must have the same length");
            }
            // Unlike the other arrays, namespaces is not checked for null here, so a null value
            // fails on reading its Length.
            if (placeholderNames.Length != namespaces.Length) {
                throw new ArgumentException("Both arrays 'placeholderNames' and 'namespaces' must have the same length");
            }
            _placeholderNames = placeholderNames;
            _defaultResolutions = defaultResolutions;
            _namespaces = namespaces;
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
            // to allow removing the added libraries in Undo(), we need to store the ids of the added items in an array
            if (_itemIds == null) {
                // the array will only be created the _first_ time Redo() is called
                _itemIds = new long[_placeholderNames.Length];
                for (int i = 0; i < _itemIds.Length; ++i) {
                    _itemIds[i] = -1;
                }
            }
            // perform the add and store the resulting id
            for (int i = 0; i < _placeholderNames.Length; ++i) {
                // Guid.Empty leaves the resolver unset for every placeholder except the one named
                // below.
                Guid resolver = Guid.Empty;
                // Sonderbehandlung für Lizenzbibliotheken: Setze den Auflöser der Platzhalterbibliothek auf die bereits vorhandenen Einst. auf der Geräteebene
                if (String.Equals(_placeholderNames[i], "3SLicense", StringComparison.OrdinalIgnoreCase)) {
                    resolver = GUID_LICENSELIBPLACEHOLDERRESOLUTION;
                }
                // Names, default resolutions and namespaces are read at the same index, so all
                // three arrays must stay parallel.
                _itemIds[i] = Control.DoAddPlaceholderLibrary(_itemIds[i], _placeholderNames[i], _defaultResolutions[i], resolver, _namespaces[i], new ExtendedLibManItemAttributes());
            }
            return _itemIds;
        }

        private static readonly Guid GUID_LICENSELIBPLACEHOLDERRESOLUTION = new Guid("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}");
    }
}
