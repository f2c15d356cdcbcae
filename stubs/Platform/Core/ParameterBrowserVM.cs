// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ParameterBrowserVM
    {
        public ParameterBrowserVM(object wizardManager)
        {
        }
        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public void Initialise()
        {
            throw new System.NotImplementedException();
        }
    }
}
