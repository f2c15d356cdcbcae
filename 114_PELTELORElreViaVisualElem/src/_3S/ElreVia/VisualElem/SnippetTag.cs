namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The tags of the code snippets of an ST snippet input action (its only snippet is the ST code).
    /// </summary>
    internal enum SnippetTag : byte
    {
        STSnippet = 1
    }
}
