// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>What of a difference the user accepted (flags of a compared project object) or the state of an accepted row (undecided is not accepted).</summary>
    [Flags]
    public enum AcceptState
    {
        NotAccepted = 0,
        AcceptedContent = 0x1,
        AcceptedAccessRights = 0x2,
        AcceptedProperties = 0x4,
        AcceptedInAnyProperty = AcceptedAccessRights | AcceptedProperties,
        AcceptedInSomeState = AcceptedContent | AcceptedInAnyProperty,
        SetAccept = 0x10,
        Accepted = 0x20,
        Undecided = NotAccepted,
        Unaccepted = 0x80
    }
}
