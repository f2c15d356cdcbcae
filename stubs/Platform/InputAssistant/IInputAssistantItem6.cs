// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem6 : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem5
    {
        System.Drawing.Image Image { get; }

        string Origin { get; }

        string Name { get; }
    }
}
