// Stand-in for the platform's CFC object (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The older set/reset mode of a pin, in the order of SetResetRef.</summary>
    public enum SetResetType
    {
        None,
        Set,
        Reset
    }
}
