/*
 * Wraps an array of hotkey inputs so a generic object framework can duplicate and serialize it.
 * The private HotkeysToStore property exposes the array as object[] under the "Hotkeys" keyword
 * and rebuilds the typed array when it is read back. The parameterless constructor leaves the
 * array null until that setter runs.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {

[StorageVersion("3.3.1.0")]
[TypeGuid("{1691AF7C-9A4C-4c39-A685-0AFD45C0CA75}")]
public class ClipboardData : GenericObject2{

    public const string Keyword = "Hotkeys";

    private IHotkeyInput[] _hotkeys;


    [DefaultDuplication(DuplicationMethod.Deep)]
    [DefaultSerialization(ClipboardData.Keyword)]
    [StorageVersion("3.3.1.0")]
    private Object[] HotkeysToStore{
        get{
            Object[] aRet = new Object[_hotkeys.Length];
            Array.Copy(_hotkeys, aRet, _hotkeys.Length);
            return aRet;
        }
        set{
            // Array.Copy casts each element into IHotkeyInput; an element of another type makes
            // the copy throw.
            _hotkeys = new IHotkeyInput[value.Length];
            Array.Copy(value, _hotkeys, value.Length);
        }
    }

    public ClipboardData(){
    }

    public ClipboardData(IHotkeyInput[] hotkeys){
        if(hotkeys == null){
            throw new ArgumentNullException("hotkeys");
        }
        // Keeps the caller's array itself, so later changes to it show through Hotkeys.
        _hotkeys = hotkeys;
    }

    public IHotkeyInput[] Hotkeys{
        get{
            return _hotkeys;
        }
    }
}
}
