// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface ISourcePos
    {
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        short Length { get; }

        short Offset { get; }

        long PositionId { get; }
    }
}
