// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData3 : PELTELOR.ElreVia.Core.Objects.IInputCodeGenerationData2
    {
        bool GenerateSingletonCode { get; }
    }
}
