// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm of an alarm group.</summary>
    public interface IAlarm
    {
        string ID { get; }

        IObservationType ObservationType { get; }

        string LatchVariable1 { get; }

        string LatchVariable2 { get; }

        string MinPendingTime { get; }

        uint InternalID { get; }

        string HigherPrioAlarm { get; }

        string Deactivation { get; }

        /// <summary>The alarm class the alarm refers to; throws AlarmClassNotFoundException when it names one that is gone.</summary>
        IAlarmClassObject GetAlarmClass(int nProjectHandle);

        void SetAlarmClass(IAlarmClassObject alarmClass);
    }
}
