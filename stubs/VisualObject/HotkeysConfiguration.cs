// Stand-in for the platform's visual object plug-in: the hotkey configuration of a visualization,
// stored with it. Its hotkey inputs in order, each a key (its canonical name, its modifiers, key
// down or up), an action and the id of the element it refers to (-1 for none) with that element's
// access rights, under an id handed out from a counter kept with the configuration. It is the
// factory of the actions too: a standard action holds its element input action, a mouse action
// holds nothing.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.ElementVisitors;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{726B2A08-0962-4CC9-A5F0-992C05FEC83B}")]
    [StorageVersion("3.3.0.0")]
    public class HotkeysConfiguration : GenericObject2, IHotkeysConfiguration, IHotkeyActionFactory
    {
        [DefaultSerialization("Hotkeys")]
        [StorageVersion("3.3.0.0")]
        private List<IHotkeyInput> _hotkeys = new List<IHotkeyInput>();

        [DefaultSerialization("NextId")]
        [StorageVersion("3.3.0.0")]
        private long _nNextId = 1;

        public IList<IHotkeyInput> ConfiguredHotkeys
        {
            get { return _hotkeys; }
        }

        public IHotkeyActionFactory ActionFactory
        {
            get { return this; }
        }

        /// <summary>The bits of a position that hold the id of a hotkey input.</summary>
        public long IdRangeMask
        {
            get { return 0xFFFFFFFFL; }
        }

        public void SetHotkeyInputId(IHotkeyInput newInput, long hotkeyInputId)
        {
            ((HotkeyInput)newInput).Id = hotkeyInputId;
        }

        public IHotkeyInput InsertHotkeyAt(int iInsertIndex, IHotkeyInput input)
        {
            _hotkeys.Insert(iInsertIndex, input);
            return input;
        }

        /// <summary>A new hotkey input under a new id, not yet in the configuration.</summary>
        public IHotkeyInput CreateHotkey(string newCanonicalKeyName, HotkeyModifiers newKewModifiers, bool newReactToKeyDown, IHotkeyAction newInputAction, int newVisualizationElementId)
        {
            return new HotkeyInput { Id = _nNextId++, CanonicalKeyName = newCanonicalKeyName, Modifiers = newKewModifiers, ReactToKeyDown = newReactToKeyDown, InputAction = newInputAction, ElementId = newVisualizationElementId };
        }

        public IHotkeyInput AddHotkeyInput(IHotkeyInput hotkey)
        {
            _hotkeys.Add(hotkey);
            return hotkey;
        }

        public void RemoveHotkeyInput(long hotkeyInputId)
        {
            _hotkeys.Remove(GetHotkey(hotkeyInputId));
        }

        /// <summary>The hotkey input of that id; null if there is none.</summary>
        public IHotkeyInput GetHotkey(long id)
        {
            return _hotkeys.Find(input => input.Id == id);
        }

        public IHotkeyInput RemoveHotkeyAt(int iOldIndex)
        {
            IHotkeyInput input = _hotkeys[iOldIndex];
            _hotkeys.RemoveAt(iOldIndex);
            return input;
        }

        public IExecuteStandardAction CreateStandardAction(IInputAction newInputAction)
        {
            return new ExecuteStandardAction { InputAction = newInputAction };
        }

        public IExecuteMouseAction CreateMouseAction()
        {
            return new ExecuteMouseAction();
        }
    }

    /// <summary>A hotkey input: its key, action, element and the element's access rights.</summary>
    [TypeGuid("{2BD62077-C516-4418-A5B7-F9D12FDF3A4A}")]
    [StorageVersion("3.3.0.0")]
    public class HotkeyInput : GenericObject2, IHotkeyInput2, IHotkey
    {
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        public long Id { get; set; }

        [DefaultSerialization("ElementId")]
        [StorageVersion("3.3.0.0")]
        public int ElementId { get; set; }

        [DefaultSerialization("InputAction")]
        [StorageVersion("3.3.0.0")]
        public IHotkeyAction InputAction { get; set; }

        [DefaultSerialization("Key")]
        [StorageVersion("3.3.0.0")]
        public string CanonicalKeyName { get; set; }

        [DefaultSerialization("Modifiers")]
        [StorageVersion("3.3.0.0")]
        public HotkeyModifiers Modifiers { get; set; }

        [DefaultSerialization("ReactToKeyDown")]
        [StorageVersion("3.3.0.0")]
        public bool ReactToKeyDown { get; set; }

        [DefaultSerialization("AccessRights")]
        [StorageVersion("3.3.0.0")]
        public List<IVisuAccessRightHotkeyInfo> AccessRights { get; set; } = new List<IVisuAccessRightHotkeyInfo>();

        public IHotkey Hotkey
        {
            get { return this; }
        }
    }

    /// <summary>The action of a hotkey that runs an element input action.</summary>
    [TypeGuid("{EE01D1E4-F875-4E93-9540-207209F54988}")]
    [StorageVersion("3.3.0.0")]
    public class ExecuteStandardAction : GenericObject2, IExecuteStandardAction
    {
        [DefaultSerialization("InputAction")]
        [StorageVersion("3.3.0.0")]
        public IInputAction InputAction { get; set; }
    }

    /// <summary>The action of a hotkey that acts as the mouse on its element.</summary>
    [TypeGuid("{6E1204F4-9CF2-4D04-BBBC-9D4E6FDAC249}")]
    [StorageVersion("3.3.0.0")]
    public class ExecuteMouseAction : GenericObject2, IExecuteMouseAction
    {
    }
}
