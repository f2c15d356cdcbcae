// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryInfo
    {
        PELTELOR.ElreVia.Core.ILibParameterTable ParamTable { get; set; }

        bool SystemApplication { get; set; }
    }
}
