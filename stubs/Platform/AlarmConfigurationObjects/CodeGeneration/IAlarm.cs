// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public interface IAlarm
    {
        string ID { get; }

        IObservationType ObservationType { get; }

        string LatchVariable2 { get; }

        string LatchVariable1 { get; }

        string MinPendingTime { get; }

        object InternalID { get; }

        string HigherPrioAlarm { get; }

        string Deactivation { get; }

        object GetAlarmClass(object projectHandle);
    }
}
