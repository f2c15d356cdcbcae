// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class SecureOnlineModeHelper
    {
        public SecureOnlineModeHelper(int nProjectHandle, Guid gdApplication)
        {
        }
        public bool PromptWriteRecipeIfNecessary(object name)
        {
            throw new NotImplementedException();
        }
    }
}
