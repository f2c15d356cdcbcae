// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IPlugInInformation
    {
        PlugInName Name { get; }

        string CalculateChecksum(CalculateChecksumFlags flags);
    }
}
