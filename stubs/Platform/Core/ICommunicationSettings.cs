// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICommunicationSettings
    {
        PELTELOR.ElreVia.Core.IAddress Address { get; }

        System.Guid Gateway { get; }
    }
}
