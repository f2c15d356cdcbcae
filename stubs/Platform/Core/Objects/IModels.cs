// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModels
    {
        PELTELOR.ElreVia.Core.Objects.IParameterMode ParameterMode { get; }
    }
}
