// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Pdq
    {
        public static object CreateWizardUC(bool arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
