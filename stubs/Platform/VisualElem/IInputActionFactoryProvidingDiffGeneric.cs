// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionFactoryProvidingDiffGeneric
    {
        Icon SmallIcon { get; }

        string Name { get; }

        IInputAction CreateInputAction();

        IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action);
    }
}
