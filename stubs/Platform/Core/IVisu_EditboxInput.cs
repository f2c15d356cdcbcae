// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisu_EditboxInput
    {
        void ResetInput(IGlobalContext context);

        short WriteInputString(object arg0, object clientData, IGlobalContext context);
    }
}
