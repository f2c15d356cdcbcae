// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisu_EditboxInput
    {
        void ResetInput(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        short WriteInputString(object arg0, object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);
    }
}
