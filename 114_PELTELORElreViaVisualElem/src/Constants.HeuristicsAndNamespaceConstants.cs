/*
 * Shared constants: an average namespace-entry length heuristic and the "VisuElems." prefix.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    public static class Heuristics
    {
        public const int AvgNamespaceEntryLength = 15;
    }

    public static class NamespaceConstants
    {
        public const string VisuElemsPrefix = "VisuElems.";
    }
}
