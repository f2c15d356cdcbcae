// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IDialogManagerBase
    {
        void RegisterDialog(IVisualisationDialogIEC dialog, IGlobalContext globalContext);

        void OpenDialog2(IVisualisationDialogIEC vis, object clientData, bool bOpenModal, IVisuStructSimpleRectangle rectangle, IVisuStructDialogOutputInfoList outputList, IGlobalContext context);

        IDialogInterface GetClientInterface(IVisualisationDialogIEC vis, object clientData, IGlobalContext context);

        IVisualisationDialogIEC GetDialog(string stDialog, IGlobalContext context);

        void CloseDialog(IVisualisationDialogIEC dialog, object clientData, IGlobalContext context);
    }
}
