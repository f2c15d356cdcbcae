// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compression
{
    public interface IInputCodeGenerationData7 : PELTELOR.ElreVia.Core.IInputCodeGenerationData6
    {
        System.Version VisuElemsVersion { get; }
    }
}
