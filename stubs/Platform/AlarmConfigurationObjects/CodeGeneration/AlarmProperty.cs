// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public enum AlarmProperty
    {
        Expression,
        LatchVar1,
        LatchVar2,
        LatchVar3,
        ID,
        AlarmID,
        Details,
        AlarmClass,
        Identifier,
        MinPendingTime
    }
}
