// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInputHelperAccessRightsDialog2 : IInputHelperAccessRightsDialog
    {
        bool UserMgmtExistsToUse(Guid gdObject);
    }
}
