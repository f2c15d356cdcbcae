// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IIOConfigData
    {
        object MaxOutputLength { get; }

        object MaxInputLength { get; }

        int MaxDataLength { get; }

        bool MaxDataLengthSpecified { get; }
    }
}
