// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewInfo
    {
        System.Guid FactoryGuid { get; }

        object InstanceData { get; }
    }
}
