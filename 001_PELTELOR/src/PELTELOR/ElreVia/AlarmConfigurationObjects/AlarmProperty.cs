/*
 * Names the fields of an alarm; the code uses them to find a column of the alarm table and to
 * place error positions at a field.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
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
