// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IAutoNameService
    {
        string GetNameProposal(int projectHandle, Guid objectGuid, string stBoxType);
    }
}
