// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    // Flags: 082 sets the states of a scenario one by one (|=); OK is none of them.
    [System.Flags]
    public enum OnlineX509CertStates
    {
        EnrollmentPending = 1,
        KeyCreationPending = 2,
        Enrollment = 4,
        OK = 0
    }
}
