// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface IObjectInformation
    {
        System.Guid ObjectGuid { get; }
    }
}
