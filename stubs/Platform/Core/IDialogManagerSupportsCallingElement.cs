// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IDialogManagerSupportsCallingElement
    {
        void OpenDialog4(IVisualisationDialogIEC vis, object clientData, bool bOpenModal, IVisuStructSimpleRectangle rectangle, IVisuStructDialogOutputInfoList outputList, long lNoneValue, object visualElementIEC, IGlobalContext context);
    }
}
