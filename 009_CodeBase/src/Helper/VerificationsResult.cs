/*
 * Outcome codes of a value check; NoError is zero, the default.
 */
namespace CodeBase.Helper
{
    public enum VerificationsResult
    {
        NoError,
        InvalidValue,
        OutOfRange,
        LengthExceeded
    }
}
