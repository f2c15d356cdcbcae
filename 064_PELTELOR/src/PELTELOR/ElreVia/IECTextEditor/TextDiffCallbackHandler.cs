/*
 * Declares a callback that gives one virtual line's diff and accept states through out parameters.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    using PELTELOR.ElreVia.ProjectCompare;

    internal delegate void TextDiffCallbackHandler(int nVirtualLine, out DiffState diffState, out AcceptState acceptState);
}
