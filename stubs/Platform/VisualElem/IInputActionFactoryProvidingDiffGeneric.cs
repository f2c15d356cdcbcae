// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactoryProvidingDiffGeneric
    {
        System.Drawing.Icon SmallIcon { get; }

        string Name { get; }

        PELTELOR.ElreVia.VisualElem.IInputAction CreateInputAction();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode> ProvideDiffNodes(PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase provider, PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetContext ctx, PELTELOR.ElreVia.VisualElem.IInputAction action);
    }
}
