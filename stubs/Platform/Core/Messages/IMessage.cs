// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage
    {
        string Text { get; }

        short Length { get; }

        short PositionOffset { get; }

        long Position { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        PELTELOR.ElreVia.Core.Messages.Severity Severity { get; }
    }
}
