// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualisationDialogIEC
    {
        void SetDialogInterface(PELTELOR.ElreVia.VisuGenerated.IDialogInterface di, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        void SetResult(short iDialogResult, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
