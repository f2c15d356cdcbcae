// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class TextListMessage
    {
        public TextListMessage(string exportFailedSameFile_Error, int nProjectHandle, Guid empty, long nPosition, object error)
        {
        }
    }
}
