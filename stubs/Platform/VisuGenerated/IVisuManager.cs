// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuManager : PELTELOR.ElreVia.DeviceObject.IVisuManagerBase
    {
        PELTELOR.ElreVia.Core.IDialogManagerBase GetDialogManagerBase(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.Core.IFrameManagerBase GetFrameManagerBase(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.VisuGenerated.IInternCommandManagerBase GetInternCommandManagerBase(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void RegisterVisu(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC vis, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
