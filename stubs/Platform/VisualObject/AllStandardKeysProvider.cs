// Stand-in for the platform's visual manager provider of all standard hotkeys (113's editor takes it
// where no visualization manager restricts the keys): every key of the hotkey key codes, each named
// by its code (HEK_A ... HEK_Z, HEK_0 ... HEK_9, HEK_F1 ... HEK_F24, the named keys), with all modifiers.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}")]
    public class AllStandardKeysProvider : IAvailableTargetProvider, IAvailableHotkeysProvider
    {
        public HotkeyModifiers AvailableModifiers
        {
            get { return HotkeyModifiers.Alt | HotkeyModifiers.Control | HotkeyModifiers.Shift; }
        }

        public IEnumerable<string> AvailableKeys
        {
            get
            {
                IEnumerable<string> named = System.Enum.GetNames(typeof(HotkeysKeyCode)).Where(n => n != "HEK_A" && n != "HEK_0" && n != "HEK_F1" && n != "HEK_NUMPAD0");
                return Enumerable.Range(0, 26).Select(i => "HEK_" + (char)('A' + i)).Concat(Enumerable.Range(0, 10).Select(i => "HEK_" + i))
                    .Concat(Enumerable.Range(0, 10).Select(i => "HEK_NUMPAD" + i)).Concat(Enumerable.Range(1, 24).Select(i => "HEK_F" + i)).Concat(named);
            }
        }

        /// <summary>The key's name without its prefix.</summary>
        public string GetLocalizedKeyName(string stCanonicalKey)
        {
            return stCanonicalKey != null && stCanonicalKey.StartsWith("HEK_") ? stCanonicalKey.Substring(4) : stCanonicalKey;
        }
    }
}
