// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDialogManagerBase
    {
        void RegisterDialog(PELTELOR.ElreVia.Core.IVisualisationDialogIEC vis2, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void OpenDialog2(PELTELOR.ElreVia.Core.IVisualisationDialogIEC vis, object clientData, bool bOpenModal, PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle rectangle, PELTELOR.ElreVia.Core.IVisuStructDialogOutputInfoList outputList, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.VisuGenerated.IDialogInterface GetClientInterface(PELTELOR.ElreVia.Core.IVisualisationDialogIEC vis, object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.Core.IVisualisationDialogIEC GetDialog(string stDialog, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        void CloseDialog(PELTELOR.ElreVia.Core.IVisualisationDialogIEC dialog, object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
