/*
 * Defines three constant string values for visual element interface attributes so that callers
 * share them instead of repeating literals.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class ElementInterfaceAttributes
    {
        public const string EXPLICIT_SELECTION = "visualelementinterface_explicitely";
        public const string USE_EXPLICITELY = "visualelementinterface_use";
        public const string OMIT = "visualelementinterface_omit";
    }
}
