/*
 * Checks whether the redundant memory configured for a project fits the secondary CPU and reports
 * the outcome as compilation messages. VerifyRedundantMemory adds up four byte counts: the
 * symbolic variable size, the %IB and %QB areas read back from the redundancy object, and the
 * events queue size taken from the primary CPU. It derives an overhead time from parameters of the
 * secondary CPU and compares it with the watchdog of the task named MainTask. It then compares the
 * total with the maximum redundant variable size. Device parameters that are missing fall back to
 * fixed defaults.
 */
namespace Hadron
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Redundancy;
    using PELTELOR.ElreVia.TaskConfig;
    using CodeBase.Extensions;
    using CodeBase.Helper;
    using CodeBase.Messages;

    /// <summary>
    /// Static class that implements utilities for variables redundant memory area management.
    /// </summary>
    public static partial class RedundantMemoryUtils
    {
        /// <summary>
        /// The IEC address input regular expression.
        /// </summary>
        private const string IecAdressInputRegex = "^%IB[0-9]+$";

        /// <summary>
        /// The IEC address output regular expression.
        /// </summary>
        private const string IecAdressOutputRegex = "^%QB[0-9]+$";

        /// <summary>
        /// The range input format.
        /// </summary>
        private const string RangeInputFormat = "%I: %IB{0}..%IB{1} - {2}";

        /// <summary>
        /// The range input zero format.
        /// </summary>
        private const string RangeInputZeroFormat = "%I: {0}";

        /// <summary>
        /// The range output format.
        /// </summary>
        private const string RangeOutputFormat = "%Q: %QB{0}..%QB{1} - {2}";

        /// <summary>
        /// The range output zero format.
        /// </summary>
        private const string RangeOutputZeroFormat = "%Q: {0}";

        /// <summary>
        /// Verifies redundant memory area.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void VerifyRedundantMemory(IProject project)
        {
            int projectHandle = project.Handle;
            // Both the redundancy object and the secondary CPU must exist; otherwise the method
            // returns without adding any message.
            var redundancyObject = ObjectMgrHelper.FindObject<IRedundancyObject>(projectHandle, red => red != null);
            var secondaryCpuDevice = RedundancyHelper.GetSecondaryCpuDeviceObject(projectHandle);
            if (redundancyObject != null && secondaryCpuDevice != null)
            {
                var symbolVarsSize = GetRedundantMemorySymbolVarsSize(project, redundancyObject);
                long inputAreaStart = 0;
                long inputAreaSize = 0;
                long outputAreaStart = 0;
                long outputAreaSize = 0;
                var inputAddress = new Regex(IecAdressInputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                var outputAddress = new Regex(IecAdressOutputRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                // Extracts the first run of digits, which for an address such as %IB12 is the
                // start byte 12.
                var onlyNumbers = new Regex("[0-9]+", RegexOptions.Compiled);
                foreach (var redundantArea in redundancyObject.RedundantAreas)
                {
                    // Get input redundant memory area.
                    if (inputAddress.IsMatch(redundantArea.Start))
                    {
                        inputAreaSize = redundantArea.Size;
                        inputAreaStart = long.Parse(onlyNumbers.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                    }

                    // Get output redundant memory area.
                    if (outputAddress.IsMatch(redundantArea.Start))
                    {
                        outputAreaSize = redundantArea.Size;
                        outputAreaStart = long.Parse(onlyNumbers.Match(redundantArea.Start).Value, CultureInfo.InvariantCulture);
                    }
                }

                var eventQueueSize = GetRedundantMemoryEventsQueueAreaSize(projectHandle);

                // Every term is a byte count, and this sum feeds both the overhead time and the
                // size-limit check.
                var memoryTotalUsed = symbolVarsSize + inputAreaSize + outputAreaSize + eventQueueSize;

                var overheadTime = GetRedundancyOverheadTime(secondaryCpuDevice, memoryTotalUsed);
                var infos = new List<string>();
                var errors = new List<string>();

                // GetWatchDog returns its value scaled by 1000, and dividing by 1000 undoes that
                // before the comparison. For example, a 100 ms watchdog gives 100000 / 1000 = 100,
                // which passes against an overhead of 20. The integer division truncates, so a
                // missing MainTask (0) or an unusable watchdog (-1) both give 0, which fails for
                // any overhead of 0 or more.
                if (GetWatchDog(projectHandle) / 1000 > overheadTime)
                {
                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverhead, overheadTime.ToString(CultureInfo.InvariantCulture)));
                }
                else
                {
                    // The error names MainTask, the only task whose watchdog GetWatchDog reads.
                    errors.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_MaximumOverheadError, "MainTask"));
                }

                // The limit is exclusive: a total equal to the maximum reports an error. In that
                // case none of the breakdown lines below are added, though the overhead message
                // above still is.
                if (memoryTotalUsed < GetRedundancyVariableMaximumSize(secondaryCpuDevice))
                {
                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_TotalUsed, memoryTotalUsed));
                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_SymbolicVariables, symbolVarsSize));

                    string input;
                    if (inputAreaSize > 0)
                    {
                        // The end address is inclusive, so a start of 0 and a size of 12 give "%I:
                        // %IB0..%IB11 - 12".
                        input = string.Format(CultureInfo.InvariantCulture, RangeInputFormat, inputAreaStart, inputAreaStart + inputAreaSize - 1, inputAreaSize);
                    }
                    else
                    {
                        // Without an input area, the line shows only the size, for example "%I:
                        // 0"; the output branch below formats the same way with %Q.
                        input = string.Format(CultureInfo.InvariantCulture, RangeInputZeroFormat, inputAreaSize);
                    }

                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, input));

                    string output;
                    if (outputAreaSize > 0)
                    {
                        output = string.Format(CultureInfo.InvariantCulture, RangeOutputFormat, outputAreaStart, outputAreaStart + outputAreaSize - 1, outputAreaSize);
                    }
                    else
                    {
                        output = string.Format(CultureInfo.InvariantCulture, RangeOutputZeroFormat, outputAreaSize);
                    }

                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_InputOutputVariables, output));
                    infos.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_EventsQueue, eventQueueSize));
                }
                else
                {
                    errors.Add(string.Format(CultureInfo.InvariantCulture, Strings.RedundantMemoryUtils_ExceededError, GetRedundancyVariableMaximumSize(secondaryCpuDevice)));
                }

                // All information messages are stored before any error, each with an empty object
                // GUID.
                foreach (var info in infos)
                {
                    CompilationMessageStore.AddMessage(new Message(projectHandle, Guid.Empty, info, Severity.Information, false));
                }

                foreach (var error in errors)
                {
                    CompilationMessageStore.AddMessage(new Message(projectHandle, Guid.Empty, error, Severity.Error, false));
                }
            }
        }

        /// <summary>
        /// Gets the redundant memory events queue area size.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The total size of queue.</returns>
        private static long GetRedundantMemoryEventsQueueAreaSize(int projectHandle)
        {
            // The queue size is read from the primary CPU, while the overhead and the size limit
            // come from the secondary CPU.
            var primaryCpuDevice = RedundancyHelper.GetPrimaryCpuDeviceObject(projectHandle);
            if (primaryCpuDevice != null)
            {
                var connector = primaryCpuDevice.Connectors.GetConnector("Pelrito.HX3040");
                var parameter = ParameterHelper.GetConnectorParameter(2147483675L, connector);
                if (parameter != null && parameter.HasSubElements)
                {
                    var dataElement = parameter as IDataElement;
                    // Both sub-elements must exist and both values must parse as integers; any
                    // missing or unparsable piece makes the queue contribute 0 bytes.
                    if (dataElement.SubElements.Contains("EventsQueueCount") && dataElement.SubElements.Contains("EventsQueueSize"))
                    {
                        int rqueueSizeValue = 0;
                        int queueCountValue = 0;
                        if (int.TryParse(dataElement.SubElements["EventsQueueSize"].Value, out rqueueSizeValue) && int.TryParse(dataElement.SubElements["EventsQueueCount"].Value, out queueCountValue))
                        {
                            // EventsQueueSize is multiplied by EventsQueueCount, so values of 64
                            // and 10 give 640 bytes.
                            return rqueueSizeValue * queueCountValue;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the redundancy overhead time.
        /// </summary>
        /// <param name="secondaryCpuDeviceObject">The secondary CPU device object.</param>
        /// <param name="totalRedundantMemoryAreaBytes">The total redundant memory area bytes.</param>
        /// <returns>The overhead time.</returns>
        private static decimal GetRedundancyOverheadTime(IDeviceObject secondaryCpuDeviceObject, long totalRedundantMemoryAreaBytes)
        {
            var offsetMaximumRedundancyOverhead = GetOffsetMaximumRedundancyOverhead(secondaryCpuDeviceObject);
            var timePerByteMaximumRedundancyOverhead = GetTimePerByteMaximumRedundancyOverhead(secondaryCpuDeviceObject);

            // decimal.Round with no mode rounds halves to even. With the fallback values, an
            // offset of 14 and 0.00006327 per byte, 100000 bytes give 14 + 6.327 = 20.327, which
            // rounds to 20.
            return decimal.Round(offsetMaximumRedundancyOverhead + (totalRedundantMemoryAreaBytes * timePerByteMaximumRedundancyOverhead));
        }

        /// <summary>
        /// Gets the offset maximum redundancy overhead.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>The result of the offset Maximum Redundancy overhead.</returns>
        private static int GetOffsetMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(14L, deviceObject, 49168);

            if (parameter != null)
            {
                // The parameter's default value is read here, not its current value, and it must
                // convert to an int.
                return Convert.ToInt32(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            return 14;
        }

        /// <summary>
        /// Gets the time per byte maximum redundancy overhead.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>The result of the time per byte maximum redundancy overhead.</returns>
        private static decimal GetTimePerByteMaximumRedundancyOverhead(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(15L, deviceObject, 49168);

            if (parameter != null)
            {
                // As with the offset, the default value rather than the current value is read; the
                // fallback below equals 0.00006327.
                return Convert.ToDecimal(parameter.DefaultValue, CultureInfo.InvariantCulture);
            }

            return 6327 * 0.00000001M;
        }

        /// <summary>
        /// Gets the redundancy variable maximum size.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>The result of redundancy maximum variable size.</returns>
        private static int GetRedundancyVariableMaximumSize(IDeviceObject deviceObject)
        {
            var parameter = ParameterHelper.GetParameter(16L, deviceObject, 49168);

            if (parameter != null)
            {
                // Unlike the two overhead parameters, this one reads the current value; the
                // fallback below is 768 * 1024 = 786432 bytes.
                return Convert.ToInt32(parameter.Value, CultureInfo.InvariantCulture);
            }

            return 768 * 1024;
        }

        /// <summary>
        /// Gets the watch dog.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The watch dog value.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static long GetWatchDog(int projectHandle)
        {
            var applicationIds = SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
            long watchDog = 0;
            // Every object is inspected with no early exit, so if several tasks are named MainTask
            // (ordinal, case-sensitive match), the last one found supplies the value; with none,
            // the result stays 0.
            foreach (var applicationId in applicationIds)
            {
                var taskObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, applicationId).Object as ITaskObject;
                if (taskObject != null && taskObject.Name.Equals("MainTask"))
                {
                    watchDog = GetWatchDog(taskObject);
                }
            }

            return watchDog;
        }

        /// <summary>
        /// Gets the watch dog.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>
        /// The watch dog value.
        /// </returns>
        private static long GetWatchDog(ITaskObject task)
        {
            // The watchdog expression is evaluated in the precompile context of the active
            // application of the task's project.
            var primaryApplication = SystemInstances.Engine.Projects.GetProjectByHandle(task.MetaObject.ProjectHandle).ActiveApplication;
            var expressionInfo = SystemInstances.LanguageModelMgr.GetPrecompileContext(primaryApplication).GetExpressionInfo(primaryApplication, task.Watchdog.Time);
            if (expressionInfo == null
                || !(expressionInfo.Expression is ILiteralExpression))
            {
                // -1 marks a watchdog that is not a literal; the caller's integer division turns
                // it into 0.
                return -1;
            }

            var typeClass = expressionInfo.Type.Class;
            // Accepts the eight signed and unsigned integer classes; together with TIME and LTIME,
            // these are the only types that yield a value instead of -1.
            var isSintUsintByteIntUintWordLintUlintDword = typeClass == TypeClass.LInt || typeClass == TypeClass.DInt || typeClass == TypeClass.Int || typeClass == TypeClass.SInt
                || typeClass == TypeClass.ULInt || typeClass == TypeClass.UDInt || typeClass == TypeClass.UInt || typeClass == TypeClass.USInt;
            var isTimeAndLTime = typeClass == TypeClass.LTime || typeClass == TypeClass.Time;
            if (!(expressionInfo.Expression is ILiteralExpression) || !(isSintUsintByteIntUintWordLintUlintDword || isTimeAndLTime))
            {
                return -1;
            }

            var longValue = ((ILiteralExpression)expressionInfo.Expression).LongValue;

            // TIME and LTIME literals are always scaled by 1000, and plain integers only when the
            // unit is exactly "ms" (case-sensitive). For example, 10 with unit ms becomes 10000,
            // while any other unit leaves the number unchanged.
            if (isTimeAndLTime || task.Watchdog.TimeUnit == "ms")
            {
                longValue = longValue * 1000;
            }

            return longValue;
        }
    }
}
