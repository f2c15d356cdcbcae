// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class SecureOnlineModeHelper
    {
        public SecureOnlineModeHelper(int nProjectHandle, System.Guid gdApplication)
        {
        }
        public bool PromptWriteRecipeIfNecessary(object name)
        {
            throw new System.NotImplementedException();
        }
    }
}
