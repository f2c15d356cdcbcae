// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel.TypeNodes
{
    public interface IAlarmConfigInfo
    {
        int CountLatchVariables { get; }

        int CountMessages { get; }
    }
}
