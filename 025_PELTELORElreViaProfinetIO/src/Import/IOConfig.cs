// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config
{
    public interface IOConfig
    {
    }
}
