// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData4 : IInputCodeGenerationData3
    {
        int MajorLanguageModelVersion { get; }
    }
}
