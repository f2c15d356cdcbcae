// Stand-in for the platform's package interfaces: work an item leaves for the end of the
// installation, with the data it was queued with.
namespace PELTELOR.ElreVia.PackageManagement
{
    public delegate void FinalizationDelegate(object finalizationData, out bool bNeedRestart);
}
