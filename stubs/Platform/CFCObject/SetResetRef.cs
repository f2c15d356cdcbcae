// Stand-in for the platform's CFC object (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>How an output pin assigns: plainly, set, reset, or as a reference.</summary>
    public enum SetResetRef
    {
        None,
        Set,
        Reset,
        SetReset
    }
}
