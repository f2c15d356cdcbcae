// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    public interface IMessageConsumer
    {
        void ProcessMessage(string stMessage, Severity eSeverity);
    }
}
