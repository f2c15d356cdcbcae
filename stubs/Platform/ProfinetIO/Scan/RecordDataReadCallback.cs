// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    public delegate void RecordDataReadCallback(object cmd);
}
