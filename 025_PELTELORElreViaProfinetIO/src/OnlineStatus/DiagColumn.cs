/*
 * Column indices of the alarm table, matched by AlarmNode's value and tooltip switches.
 */
namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    class DiagColumn
    {
        internal const int AlarmSequence = 0;
        internal const int AlarmTime = 1;
        internal const int AlarmType = 2;
        internal const int Message = 3;
    }
}
