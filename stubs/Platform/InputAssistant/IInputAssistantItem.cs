// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem
    {
        string Name { get; }

        Icon Icon { get; }

        string QualifiedName { get; }

        bool Selectable { get; }

        string HtmlDocumentation { get; }

        IInputAssistantItem[] GetItems();
    }
}
