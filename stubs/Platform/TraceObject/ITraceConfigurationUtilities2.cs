// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceConfigurationUtilities2 : ITraceConfigurationUtilities
    {
        double BufferDurationMicros(uint uiSamples, uint uiEveryNth, ulong ulTaskCycleTimeMicros);

        string LTimeToStr(double dT, double dTickDist);

        string TimeToStr(double dT, double dTickDist);

        bool ParseDuration(string stDuration, bool bMicroSeconds, out double d);

        bool ParseIECToDouble(string stValue, out double d);

        ulong? TaskCycleTimeMicros2(int iProjectHandle, Guid gdApplication, string name, ITaskObject taskObject);

        string ConvertToIEC(object fMaxWarningArea, TypeClass lReal);

        float ConvertFromIEC(string stValue, out bool bError);

        string ValueToStr(double dT, double dTickDist);

        System.Drawing.Color ChangeLuminance(System.Drawing.Color col, double dFactor);
    }
}
