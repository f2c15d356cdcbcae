// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceConfigurationUtilities2 : PELTELOR.ElreVia.TraceObject.ITraceConfigurationUtilities
    {
        double BufferDurationMicros(uint uiSamples, uint uiEveryNth, ulong ulTaskCycleTimeMicros);

        string LTimeToStr(double dT, double dTickDist);

        bool ParseIECToDouble(string stValue, out double d);

        ulong? TaskCycleTimeMicros2(int iProjectHandle, System.Guid gdApplication, string name, PELTELOR.ElreVia.TaskConfig.ITaskObject taskObject);

        string ConvertToIEC(object fMaxWarningArea, PELTELOR.ElreVia.Core.LanguageModel.TypeClass lReal);
    }
}
