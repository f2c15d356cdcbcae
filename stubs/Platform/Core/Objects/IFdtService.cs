// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFdtService
    {
        object FieldbusService { get; set; }

        PELTELOR.ElreVia.Core.FdtServiceResults ServiceResult { get; }

        System.Guid ReferenceNumber { get; }
    }
}
