// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NVLObject
{
    public interface INVLObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        System.Guid SenderGVLGuid { get; set; }

        string TaskName { get; set; }
    }
}
