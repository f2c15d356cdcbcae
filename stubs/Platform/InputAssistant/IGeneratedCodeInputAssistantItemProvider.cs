// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IGeneratedCodeInputAssistantItemProvider
    {
        string Provider { get; }

        System.Drawing.Icon SmallIcon { get; }

        string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem);

        System.Drawing.Icon GetEmbeddedItemIcon(string stItem, string stParentItem);

        string GetHtmlDocumentation(string stItem);
    }
}
