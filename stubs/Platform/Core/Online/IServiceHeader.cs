// Stand-in for the platform's IServiceHeader interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceHeader
    {
        int Command { get; }

        int DeviceSessionId { get; }

        int Length { get; }

        int ContentLength { get; }

        long CommandGroup { get; }

        int HeaderTag { get; }
    }
}
