// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class VisualElementRepositoryMessage
    {
        public VisualElementRepositoryMessage(string librariesNotCompatibleToProfile_Warning, object warning)
        {
        }

        public VisualElementRepositoryMessage(string strMessage)
        {
        }

        public VisualElementRepositoryMessage(string libraryTextIdsNotUpToDate, object warning, int nProjWithMissingTextIds, Guid empty)
        {
        }

        public VisualElementRepositoryMessage(string stMessage, object warning, int projectHandle, Guid objectGuid, object position)
        {
        }

        public VisualElementRepositoryMessage(string msgText, object information, object projectHandle, object objectGuid, object position, int arg5, int arg6)
        {
        }
    }
}
