// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    public interface IMessageConsumer
    {
        void ProcessMessage(string stMessage, PELTELOR.ElreVia.Core.Messages.Severity eSeverity);
    }
}
