// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarm3 : IAlarm2
    {
        int CountLatchVariables { get; }

        int CountMessages { get; }

        string GetLatchVariable(int iLatchVariable);

        string GetMessageID(int j);
    }
}
