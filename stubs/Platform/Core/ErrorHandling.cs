// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum ErrorHandling
    {
        AddErrorMessage = 1,
        MessageBox = 2,
        Throw = 4,
        Log = 8,
        Continue = 16
    }
}
