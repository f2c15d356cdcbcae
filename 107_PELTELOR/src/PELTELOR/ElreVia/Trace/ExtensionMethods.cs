/*
 * Helpers for trace reading and XML output: one loads a packet's data into the variables of a
 * trace record, the other writes a sequence as separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    internal static class ExtensionMethods
    {
        public static async Task<bool> ReadPacketAsync(this IDeviceTraceManager6 traceMgr, ITraceRecord6 record, ulong ulPacketTimeStamp)
        {
            // Stays false unless at least one variable receives a buffer, so an empty record or
            // one with no data at that time stamp yields false.
            Boolean bContinue = false;
            UInt32 dwOffsetTime = 0;

            for (UInt32 i = 0; i < record.VariableCount; i++)
            {
                var variable = record.GetVariable((int)i);
                if (variable == null)
                {
                    continue;
                }

                // Reset to null on each pass so that a variable whose read gives no buffer is
                // skipped instead of taking the previous variable's data.
                Byte[] bufData = null;

                // Read in a separate task to prevent the UI from freezing
                await new TaskFactory().StartNew(() => traceMgr.ReadTrVariableByTimestamp(variable, ulPacketTimeStamp, out dwOffsetTime, out bufData), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current).ConfigureAwait(continueOnCapturedContext: false);

                // ConfigureAwait(false) means the rest of the loop, including these assignments,
                // need not run on the caller's context.
                if (bufData != null)
                {
                    bContinue = true;
                    ((ITraceVariable)variable).TraceBuffer = bufData;
                    ((ITrVarInternal)variable).DwOffsetTime = dwOffsetTime;
                }
            }

            return bContinue;
        }

        public static void WriteValues<T>(this System.Xml.XmlWriter w, IEnumerable<T> values, String seperator)
        {
            // For values 1, 2, 3 and separator ",", this writes "1,2,3". An empty sequence writes
            // nothing, and the sequence is enumerated up to three times.
            if (values.Any())
            {
                w.WriteString(values.First().ToString());

                foreach (var value in values.Skip(1))
                {
                    w.WriteString(seperator + value.ToString());
                }
            }
        }
    }
}
