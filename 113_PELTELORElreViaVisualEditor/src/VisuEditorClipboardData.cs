/*
 * Holds a visual element and its optional hotkey inputs as a storable object for the editor's
 * clipboard. Both are stored under the names "Elem" and "Hotkeys" with deep duplication. The
 * hotkeys reach storage as an object array through HotkeysToStore, which copies between that array
 * and the typed array. The parameterless constructor leaves both fields null.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    [StorageVersion("3.3.1.0")]
    [TypeGuid("{11E21B55-AD96-4a26-93EE-D77F4590FF42}")]
    public class VisuEditorClipboardData : GenericObject2
    {
        public const string Keyword = "VisuEditorClipboard";

        IHotkeyInput[] _hotkeys;

        [DefaultSerialization("Elem")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        IVisualElem _elem;

        [DefaultSerialization("Hotkeys")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.3.1.0")]
        object[] HotkeysToStore
        {
            get
            {
                // A null hotkey array stays null; otherwise a new object array holding the same
                // references is returned. Two hotkeys, for example, give an object[2].
                if (_hotkeys == null)
                {
                    return null;
                }

                object[] arrRetVal = new object[_hotkeys.Length];
                Array.Copy(_hotkeys, arrRetVal, _hotkeys.Length);
                return arrRetVal;
            }
            set
            {
                if (value == null)
                {
                    _hotkeys = null;
                    return;
                }

                _hotkeys = new IHotkeyInput[value.Length];
                // Copying into the typed array casts each element, so a stored entry that is not
                // an IHotkeyInput makes Array.Copy throw.
                Array.Copy(value, _hotkeys, value.Length);
            }
        }

        public VisuEditorClipboardData()
        {
        }

        /// <summary>
        /// The element is required, while the hotkey array may be null. The array is kept as
        /// passed, not copied.
        /// </summary>
        public VisuEditorClipboardData(IVisualElem elem, IHotkeyInput[] optionalHotkeys)
        {
            if (elem == null)
            {
                throw new ArgumentNullException("elem");
            }

            _elem = elem;
             _hotkeys = optionalHotkeys;
        }

        public IHotkeyInput[] Hotkeys
        {
            get
            {
                return _hotkeys;
            }
        }

        public IVisualElem VisualElement
        {
            get
            {
                return _elem;
            }
        }
    }
}
