// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IPlugInInformation
    {
        PELTELOR.ElreVia.Core.Components.PlugInName Name { get; }

        string CalculateChecksum(PELTELOR.ElreVia.Core.Components.CalculateChecksumFlags cALCULATE_CHECKSUM_FLAGS);
    }
}
