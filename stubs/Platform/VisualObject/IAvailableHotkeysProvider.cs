// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IAvailableHotkeysProvider
    {
        HotkeyModifiers AvailableModifiers { get; }

        IEnumerable<string> AvailableKeys { get; }

        string GetLocalizedKeyName(string stCanonicalKey);
    }
}
