// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataLocationInformation3 : PELTELOR.ElreVia.Core.IDataLocationInformation2
    {
        System.Guid ApplicationGuid { get; }
    }
}
