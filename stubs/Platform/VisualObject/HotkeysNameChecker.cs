// Stand-in for the platform's check of the key name of a hotkey (113's hotkeys editor and 114's
// hotkey property editor call it on each key entered): a name is valid where it is one of the
// standard keys (AllStandardKeysProvider); an empty name (no key) where the caller allows it.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{74BA1014-AC96-4c3a-A2D6-96EE1B1B32CF}")]
    public class HotkeysNameChecker : IHotkeysNameChecker
    {
        /// <summary>Throws, with the message the user is shown, where the name is no key.</summary>
        public void Check(string text, bool bAllowEmpty)
        {
            if (string.IsNullOrEmpty(text) ? !bAllowEmpty : !new AllStandardKeysProvider().AvailableKeys.Contains(text))
                throw new ArgumentException("'" + text + "' is not a key.");
        }
    }
}
