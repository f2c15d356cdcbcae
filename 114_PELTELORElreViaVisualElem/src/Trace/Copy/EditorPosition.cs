/*
 * Positions addressed by SetEnabled and ShowError; Undefined is default 0.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    public enum EditorPosition
    {
        Undefined,
        AvailableTrace,
        Ok
    }
}
