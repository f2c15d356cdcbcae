// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RegisterManager
    {
        public RegisterManager(PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd backEnd)
        {
        }
    }
}
