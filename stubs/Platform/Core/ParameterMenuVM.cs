// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ParameterMenuVM
    {
        public ParameterMenuVM(object wizardManager, object languageModelMgr, bool arg2)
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
