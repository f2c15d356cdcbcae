// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableTargetConstraintsProvider3 : PELTELOR.ElreVia.Core.IAvailableTargetConstraintsProvider2
    {
        string InverseAvailableTargetVisualElements { get; }
    }
}
