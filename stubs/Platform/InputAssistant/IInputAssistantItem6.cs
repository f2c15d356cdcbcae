// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem6 : IInputAssistantItem5
    {
        Image Image { get; }
    }
}
