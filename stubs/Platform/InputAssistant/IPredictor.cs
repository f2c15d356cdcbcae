// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IPredictor
    {
        System.Collections.Generic.IEnumerable<IInputAssistantItemProvider> GetExpectedItemProviders(string text, out bool procedural);
    }
}
