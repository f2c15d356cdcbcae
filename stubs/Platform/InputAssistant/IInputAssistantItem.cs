// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantItem : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory
    {
        string Name { get; }

        System.Drawing.Icon Icon { get; }

        string QualifiedName { get; }

        bool Selectable { get; }

        string HtmlDocumentation { get; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems();
    }
}
