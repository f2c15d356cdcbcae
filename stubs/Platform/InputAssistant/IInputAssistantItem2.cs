// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem2 : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem
    {
        bool Selectable { set; }

        string Comment { get; }

        string Name { get; }

        System.Drawing.Icon Icon { get; }

        void AddIntelliSenseItems(string stInnerPath, System.Collections.Generic.Dictionary<string, PELTELOR.ElreVia.InputAssistant.IInputAssistantItem> items);
    }
}
