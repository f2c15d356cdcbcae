// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuManager : IVisuManagerBase
    {
        IDialogManagerBase GetDialogManagerBase(IGlobalContext context);

        IFrameManagerBase GetFrameManagerBase(IGlobalContext context);

        IInternCommandManagerBase GetInternCommandManagerBase(IGlobalContext globalContext);

        void RegisterVisu(IVisualisationIEC vis, IGlobalContext globalContext);
    }
}
