// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleTaskRefCustom : PELTELOR.ElreVia.Utilities.IModuleTaskRef
    {
        string TaskName { get; }
    }
}
