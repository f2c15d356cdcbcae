// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    public enum TriggerEdge
    {
        None,
        Positive,
        Rising,
        Falling,
        Changing,
        Raising,
        Both,
        Rise,
        Fall,
        Level,
        Negative,
        UsePositiveEdge
    }
}
