// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem2 : IInputAssistantItem
    {

        string Comment { get; }

        void AddIntelliSenseItems(string stInnerPath, Dictionary<string, IInputAssistantItem> items);

        new bool Selectable { set; }
    }
}
