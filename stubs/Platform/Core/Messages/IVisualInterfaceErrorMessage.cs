// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IVisualInterfaceErrorMessage
    {
        long SourcePosition { get; }

        string Message { get; }
        PELTELOR.ElreVia.Core.Messages.Severity Severity { get; }
    }
}
