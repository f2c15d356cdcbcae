// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDialogManagerSupportsCallingElement
    {
        void OpenDialog4(PELTELOR.ElreVia.Core.IVisualisationDialogIEC vis, object clientData, bool bOpenModal, PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle rectangle, PELTELOR.ElreVia.Core.IVisuStructDialogOutputInfoList outputList, long lNoneValue, object visualElementIEC, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
