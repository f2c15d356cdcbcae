// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IAvailableHotkeysProvider
    {
        PELTELOR.ElreVia.VisualObject.HotkeyModifiers AvailableModifiers { get; }

        System.Collections.Generic.IEnumerable<string> AvailableKeys { get; }

        string GetLocalizedKeyName(string stCanonicalKey);
    }
}
