// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IGeneratedCodeInputAssistantItemProvider
    {
        string Provider { get; }

        Icon SmallIcon { get; }

        string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem);

        Icon GetEmbeddedItemIcon(string stItem, string stParentItem);

        string GetHtmlDocumentation(string stItem);
    }
}
