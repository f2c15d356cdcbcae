// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum EStandardTask
    {
        Cycle,
        Encoder,
        Field,
        HighPriority,
        MediumPriority,
        LowPriority,
        High,
        Medium,
        Low,
        INIT,
        CYCLIC,
        EXIT,
        HIGH,
        MEDIUM,
        LOW,
        HighestPriority,
        MidPriority
    }
}
