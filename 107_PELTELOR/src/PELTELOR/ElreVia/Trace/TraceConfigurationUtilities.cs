/*
 * Implements ITraceConfigurationUtilities2 without state of its own. Each method passes its
 * arguments to the static helpers ConfH, Configuration.Appearance.CnfH, PaH or ColH and returns
 * their result. Only ConvertFromIEC changes that result, narrowing it to float.
 * TaskCycleTimeMicros answers 0 for any task object without calling a helper.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    [TypeGuid("{0FAC7459-BBB2-4E42-9D8A-13D126A09D40}")]
    public class TraceConfigurationUtilities : ITraceConfigurationUtilities2
    {
        public double BufferDurationMicros(uint uiSamples, uint uiEveryNth, ulong ulTaskCycleTimeMicros)
        {
            return ConfH.BufferDurationMicros(uiSamples, uiEveryNth, ulTaskCycleTimeMicros);
        }

        public string ConvertToIEC(object o, TypeClass tc)
        {
            return ConfH.ConvertToIEC(o, tc);
        }

        public float ConvertFromIEC(string stValue, out bool bError)
        {
            // Narrowing to float can round the value, or turn magnitudes beyond float range into
            // infinity; bError is passed through unchanged.
            return (float)ConfH.ConvertFromIEC(stValue, out bError);
        }

        public uint RecRTSBufferSize(ulong ulTaskCycleTimeMicros, uint uiEveryNth, ulong ulRefreshDurationMicros, uint uiMaxVarSize, bool bTraceManager)
        {
            return ConfH.RecRTSBufferSize(ulTaskCycleTimeMicros,
                uiEveryNth, ulRefreshDurationMicros, uiMaxVarSize, bTraceManager);
        }

        public ulong TaskCycleTimeMicros(ITaskObject to)
        {
            return 0; //not longer supported - Dummy
        }

        public string LTimeToStr(double dT, double dTickDist)
        {
            return Configuration.Appearance.CnfH.LTimeToStr(dT, dTickDist);
        }        

        public string TimeToStr(double dT, double dTickDist)
        {
            return Configuration.Appearance.CnfH.TimeToStr(dT, dTickDist);
        }

        public string ValueToStr(double dT, double dTickDist)
        {
            return Configuration.Appearance.CnfH.ValueToStr(dT, dTickDist);
        }

        public bool ParseDuration(string st_, bool bMicroSeconds, out double d)
        {
            return PaH.ParseDuration(st_, bMicroSeconds, out d);
        }

        public bool ParseIECToDouble(string stValue, out double d)
        {
            return PaH.ParseIECToDouble(stValue, out d);
        }

        public System.Drawing.Color ChangeLuminance(System.Drawing.Color col, double dFactor)
        {
            return ColH.ChangeLuminance(col, dFactor);
        }

        public ulong? TaskCycleTimeMicros2(int nProj, Guid gdApp, string stTaskName, ITaskObject to)
        {
            // The interval is looked up from project index, application GUID and task name, and a
            // null result is returned as is.
            return ConfH.TaskIntervalMicros(nProj, gdApp, stTaskName, to);
        }

    }
}
