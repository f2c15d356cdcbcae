// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualisationDialogIEC
    {
        void SetDialogInterface(IDialogInterface di, IGlobalContext context);

        void SetResult(short iDialogResult, IGlobalContext context);
    }
}
