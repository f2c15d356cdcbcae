/*
 * Collects stateless helpers for the trace configuration. It maps trigger-edge, line-type and
 * point-type enums to localized names and icon resource names through lookup tables the static
 * constructor fills. It splits an integer graph type into a line type and a point type, and
 * creates a single-line IEC editor docked in a panel. It also works out time resolution and time
 * axis range on trace records, gathers task wrappers for an application and finds them by name,
 * and builds default appearance, diagram and axis settings. The tables are the only state, and
 * nothing changes them after the static constructor.
 */
namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using InputAssistant = PELTELOR.ElreVia.InputAssistant;
    using System.Windows.Forms;
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor;
    using Online = PELTELOR.ElreVia.Core.Online;
    using Objects = PELTELOR.ElreVia.Trace.Configuration.Objects;
    using TargetSettings = PELTELOR.ElreVia.Core.TargetSettings;
    using DeviceObject = PELTELOR.ElreVia.DeviceObject;
    using TraceObject = PELTELOR.ElreVia.TraceObject;
    using Core = PELTELOR.ElreVia.Core;

    #region utilities (helpers)

    /// <summary>
    /// Provides helper methods.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Each enum has two parallel tables, one for display text and one for the resource name of
        /// its icon; a value missing from a table yields null from the matching getter.
        /// </summary>
        static Dictionary<Online.TriggerEdge, string> s_htTriggerEdgeNames;
        static Dictionary<Online.TriggerEdge, string> s_htTriggerEdgeIconNames;
        static Dictionary<Variable.ELineType, string> s_htLineTypeNames;
        static Dictionary<Variable.ELineType, string> s_htLineTypeIconNames;
        static Dictionary<Variable.EPointType, string> s_htPointTypeNames;
        static Dictionary<Variable.EPointType, string> s_htPointTypeIconNames;

        /// <summary>
        /// Runs once before any member of Utils is used, so the tables are complete before the
        /// first lookup; Add throws on a duplicate key, so each enum value appears at most once per
        /// table.
        /// </summary>
        static Utils()
        {
            s_htTriggerEdgeNames = new Dictionary<Online.TriggerEdge, string>();
            s_htTriggerEdgeIconNames = new Dictionary<Online.TriggerEdge, string>();

            s_htTriggerEdgeNames.Add(Online.TriggerEdge.Rising, Strings.TriggerEdgePositive);
            s_htTriggerEdgeNames.Add(Online.TriggerEdge.Falling, Strings.TriggerEdgeNegative);
            s_htTriggerEdgeNames.Add(Online.TriggerEdge.Both, Strings.TriggerEdgeBoth);

            s_htTriggerEdgeIconNames.Add(Online.TriggerEdge.Rising, "PELTELOR.ElreVia.Trace.Resources.EdgeRaising.ico");
            s_htTriggerEdgeIconNames.Add(Online.TriggerEdge.Falling, "PELTELOR.ElreVia.Trace.Resources.EdgeFalling.ico");
            s_htTriggerEdgeIconNames.Add(Online.TriggerEdge.Both, "PELTELOR.ElreVia.Trace.Resources.EdgeBoth.ico");

            s_htLineTypeNames = new Dictionary<Variable.ELineType, string>();
            s_htLineTypeIconNames = new Dictionary<Variable.ELineType, string>();

            s_htLineTypeNames.Add(Variable.ELineType.Line, Strings.LineTypeLine);
            s_htLineTypeNames.Add(Variable.ELineType.Step, Strings.LineTypeStep);
            s_htLineTypeNames.Add(Variable.ELineType.None, Strings.LineTypeNone);

            s_htLineTypeIconNames.Add(Variable.ELineType.Line, "PELTELOR.ElreVia.Trace.Resources.LineLine.ico");
            s_htLineTypeIconNames.Add(Variable.ELineType.Step, "PELTELOR.ElreVia.Trace.Resources.LineStep.ico");
            s_htLineTypeIconNames.Add(Variable.ELineType.None, "PELTELOR.ElreVia.Trace.Resources.None.ico");

            s_htPointTypeNames = new Dictionary<Variable.EPointType, string>();
            s_htPointTypeIconNames = new Dictionary<Variable.EPointType, string>();

            s_htPointTypeNames.Add(Variable.EPointType.Dot, Strings.PointTypeDot);
            s_htPointTypeNames.Add(Variable.EPointType.Cross, Strings.PointTypeCross);
            s_htPointTypeNames.Add(Variable.EPointType.None, Strings.PointTypeNone);

            s_htPointTypeIconNames.Add(Variable.EPointType.Dot, "PELTELOR.ElreVia.Trace.Resources.PointDot.ico");
            s_htPointTypeIconNames.Add(Variable.EPointType.Cross, "PELTELOR.ElreVia.Trace.Resources.PointCross.ico");
            s_htPointTypeIconNames.Add(Variable.EPointType.None, "PELTELOR.ElreVia.Trace.Resources.None.ico");
        }

        #region GetLocalizedName

        /// <summary>
        /// TryGetValue leaves sName null when the value has no entry, so an unmapped enum value
        /// gives null rather than an exception.
        /// </summary>
        internal static string GetLocalizedName(Online.TriggerEdge eTriggerEdge)
        {
            string sName = null;
            s_htTriggerEdgeNames.TryGetValue(eTriggerEdge, out sName);
            return sName;
        }

        internal static string GetLocalizedName(Variable.EPointType ePointType)
        {
            string sName = null;
            s_htPointTypeNames.TryGetValue(ePointType, out sName);
            return sName;
        }

        internal static string GetLocalizedName(Variable.ELineType eLineType)
        {
            string sName = null;
            s_htLineTypeNames.TryGetValue(eLineType, out sName);
            return sName;
        }
        #endregion

        #region GetIcon
        /// <summary>
        /// An unmapped value, or a null or empty resource name, returns null without calling the
        /// resource manager; otherwise the icon is requested with typeof(Utils) and the resource
        /// name.
        /// </summary>
        internal static Icon GetIcon(Online.TriggerEdge eTriggerEdge)
        {
            Icon ico = null;
            string sIconName = null;
            s_htTriggerEdgeIconNames.TryGetValue(eTriggerEdge, out sIconName);
            if (!string.IsNullOrEmpty(sIconName))
            {
                ico = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), sIconName);
            }
            return ico;
        }

        internal static Icon GetIcon(Variable.ELineType eLineType)
        {
            Icon ico = null;
            string sIconName = null;
            s_htLineTypeIconNames.TryGetValue(eLineType, out sIconName);
            if (!string.IsNullOrEmpty(sIconName))
            {
                ico = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), sIconName);
            }
            return ico;
        }

        internal static Icon GetIcon(Variable.EPointType ePointType)
        {
            Icon ico = null;
            string sIconName = null;
            s_htPointTypeIconNames.TryGetValue(ePointType, out sIconName);
            if (!string.IsNullOrEmpty(sIconName))
            {
                ico = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), sIconName);
            }
            return ico;
        }
        #endregion

        #region conversion: iGraphType (legacy) to Modern parts
        /// <summary>
        /// Maps the line part of an integer graph type, while ConvertToPointType maps the point
        /// part of the same number. Traced through both: 4 gives Step here and Dot there; 2 gives
        /// None here and Cross there; an unlisted value such as 3 gives Line here and None there.
        /// </summary>
        internal static Variable.ELineType ConvertToLineType(int iGraphType)
        {
            Variable.ELineType eLineType = Variable.ELineType.None;
            switch (iGraphType)
            {
                case 1:
                case 8:
                case 10:
                    {
                        eLineType = Variable.ELineType.Line;
                        break;
                    }
                case 4:
                case 9:
                case 11:
                    {
                        eLineType = Variable.ELineType.Step;
                        break;
                    }
                case 2:
                case 5:
                    {
                        eLineType = Variable.ELineType.None;
                        break;
                    }
                // Any number not listed above, negative ones included, falls back to Line.
                default:
                    eLineType = Variable.ELineType.Line;
                    break;
            }
            return eLineType;
        }

	    /// <summary>
	    /// Only 1, 2, 4, 5, 10 and 11 produce a marker; every other number, 8 and 9 included, gives
	    /// None.
	    /// </summary>
	    internal static Variable.EPointType ConvertToPointType(int iGraphType)
        {
            Variable.EPointType ePointType = Variable.EPointType.None;
            switch (iGraphType)
            {
                case 1:
                case 4:
                case 5:
                    {
                        ePointType = Variable.EPointType.Dot;
                        break;
                    }
                case 2:
                case 10:
                case 11:
                    {
                        ePointType = Variable.EPointType.Cross;
                        break;
                    }
                default:
                    ePointType = Variable.EPointType.None;
                    break;
            }
            return ePointType; 
        }
        #endregion

        #region textbox extension
        /// <summary>
        /// Create a new Instance of our IECTextEditor and return the Interface.
        /// </summary>
        /// <param name="panel">
        /// Provides on parent contaiiner for our textBox. 
        /// The panelsettings could be changed.</param>
        /// <param name="textChanged"></param>
        /// <param name="bEnableIntelliSense"></param>
        /// <param name="inputAssistantCategories"></param>
        /// <param name="callback"></param>
        /// <returns>
        /// An object of the IECTextEditor to handle with.</returns>
        internal static IECTextEditor.ISingleLineIECTextEditor6 CreateIECEditor(Panel panel, System.EventHandler textChanged, bool bEnableIntelliSense, InputAssistant.IInputAssistantCategory[] inputAssistantCategories, IECTextEditor.IntelliSenseItemsCallback callback)
        {
            IECTextEditor.ISingleLineIECTextEditor6 edt = APEnvironment.CreateSingleLineIECTextEditor();
            edt.AcceptsEnter = false;
            edt.AcceptsTab = false;
            edt.AcceptsEscape = false;

            edt.InputAssistantCategories = inputAssistantCategories;
            // The editor copies the panel's font and colors before the panel's back color is
            // changed to white below, so it keeps the panel's original background.
            edt.Font = panel.Font;
            edt.BackColor = panel.BackColor;
            edt.ForeColor = panel.ForeColor;
            // The text is cleared before textChanged is attached, so this initial assignment does
            // not reach the caller's handler.
            edt.Text = string.Empty;

            // The callback argument is used only when bEnableIntelliSense is true.
            if (bEnableIntelliSense)
            {
                edt.SetIntelliSenseItemsCallback(callback);
            }

            edt.Control.Dock = DockStyle.Fill;
            edt.TextChanged += textChanged;

            // With one pixel of top padding and the editor docked to fill, a white strip of the
            // panel stays visible above the editor.
            panel.BackColor = Color.White;
            panel.DockPadding.Top = 1;
            panel.Controls.Add(edt.Control);
            // The panel now holds the editor control; the returned interface is the caller's
            // handle to it.
            return edt;
        }
        #endregion

        internal static bool ParseUInt(string stValue, out uint ui)
        {
            // NumberStyles.None with invariant culture accepts digits only: "42" parses, while "
            // 42", "+42", "-1", "1,000" and anything above 4294967295 fail; on failure ui is 0.
            return uint.TryParse(stValue, System.Globalization.NumberStyles.None,
                System.Globalization.NumberFormatInfo.InvariantInfo,
                out ui);
        }

        #region time axis stuff - resolution
        internal static bool IsResolutionMicroseconds(TraceObject.ITraceRecord6 traceRecord)
        {
            // True exactly when GetResolution reports microseconds.
            return (Resolution.MicroSeconds == GetResolution(traceRecord));
        }

        /// <summary>
        /// Milliseconds is the default; bMicroSeconds alone, or the Timestamp_US packet flag alone,
        /// is enough to switch to microseconds. A record with bMicroSeconds false but Timestamp_US
        /// set still counts as microseconds.
        /// </summary>
        internal static Resolution GetResolution(TraceObject.ITraceRecord6 traceRecord)
        {
            Resolution resolution = Resolution.MilliSeconds;
            if (traceRecord.bMicroSeconds)
            {
                resolution = Resolution.MicroSeconds;
            }
            else
            {
                Core.Online.PacketFlags packetflags = traceRecord.pfPacketFlags;
                if ((packetflags & Core.Online.PacketFlags.Timestamp_US) != 0)
                {
                    resolution = Resolution.MicroSeconds;
                }
            }

            return resolution;
        }

        /// <summary>
        /// Keeps the two forms of the resolution in step: the packet flags end up with exactly the
        /// given timestamp flag and all other flags unchanged, and bMicroSeconds matches it.
        /// Example: flags holding both Timestamp_MS and Timestamp_US, given Timestamp_US, end with
        /// only Timestamp_US and bMicroSeconds true.
        /// </summary>
        internal static void SetResolution(TraceObject.ITraceRecord6 traceRecord, Online.PacketFlags ePacketFlagToSet)
        {
            // This check runs only in debug builds; otherwise any flag value is ORed in, and
            // bMicroSeconds becomes false for anything but Timestamp_US.
            Debug.Assert((Online.PacketFlags.Timestamp_MS == ePacketFlagToSet
                || Online.PacketFlags.Timestamp_US == ePacketFlagToSet),
                "ePacketFlagToSet must be either Timestamp_MS or Timestamp_US");                
                        
            Online.PacketFlags pkFlags = traceRecord.pfPacketFlags;
            // Both timestamp bits are cleared first, so switching from one resolution to the other
            // never leaves both set.
            pkFlags &= ~Online.PacketFlags.Timestamp_MS; // remove it
            pkFlags &= ~Online.PacketFlags.Timestamp_US; // remove it

            pkFlags |= ePacketFlagToSet; // add new one

            traceRecord.pfPacketFlags = pkFlags;

            // update traceRecord.bMicroSeconds as well
            traceRecord.bMicroSeconds = (Online.PacketFlags.Timestamp_US == ePacketFlagToSet);
        }

        /// <summary>
        /// Fix and MoveLeft use MaxVal minus MinVal, Range uses the Range property, and any other
        /// mode gives 0. Without microsecond resolution the width is multiplied by 1000. Example:
        /// Fix from 0 to 10000 gives 10000000 when bMicroseconds is false and 10000 when it is
        /// true.
        /// </summary>
        internal static ulong GetTimeAxisRange(TraceObject.IAxisSettings axisSettingsX, bool bMicroseconds)
        {
            double timeaxisRange = 0.0;

            switch (axisSettingsX.Mode)
            {
                case TraceObject.EAxisScaleMode.Fix:
                    timeaxisRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;
                case TraceObject.EAxisScaleMode.MoveLeft:
                    timeaxisRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;
                case TraceObject.EAxisScaleMode.Range:
                    timeaxisRange = axisSettingsX.Range;
                    break;
            }

            if (!bMicroseconds)
            {
                timeaxisRange = 1000 * timeaxisRange; // different resolution                        
            }

            // The cast drops the fractional part, so a range of 2.7 becomes 2.
            return (ulong)timeaxisRange;
        }
        #endregion

        #region task stuff
        /// <summary>
        /// Determine tasks of given application, including the system tasks that are 
        /// configured in the trace manager (in case of device trace).
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <param name="gdApplication">the application</param>
        /// <param name="stConfiguredTaskInCaseOfDeviceTrace">
        /// In case of a device trace, the name of the task that is configured in the trace config dlg; 
        /// or null in case of an application trace.
        /// </param>
        /// <returns></returns>
        internal static Task.ITaskWrapper[] DetermineAllTasksOfApplication(int iProjectHandle, System.Guid gdApplication, 
            Core.Objects.IMetaObject moTrace, string stConfiguredTaskInCaseOfDeviceTrace)
        {
            Task.ITaskWrapper[] taskWrappers = null;
            IEnumerable<TaskConfig.ITaskObject> taskObjects = null;
            // With an empty application Guid no task objects are queried, and the result holds
            // only task names.
            if (System.Guid.Empty != gdApplication)
            {
                taskObjects = ConfH.ApplicationTasks(iProjectHandle, gdApplication);
            }

            List<string> sysTaskNameList = new List<string>();

            // System task names come from the target settings of the trace's device, and only when
            // its Tracemanager setting is true.
            DeviceObject.IDeviceObject devObj = ConfH.GetDeviceObject(moTrace);
            if (null != devObj)
            {
                TargetSettings.ITargetSettings targetSettings = 
                    APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
                if (LocalTargetSettings.Tracemanager.GetBoolValue(targetSettings))
                {                    
                    string stSystemTask = LocalTargetSettings.SystemTasks.GetStringValue(targetSettings);
                    // An empty setting adds nothing; otherwise each comma-separated entry is
                    // trimmed, so "PLC_PRG, PLC_WORK" yields two names.
                    if (stSystemTask != string.Empty)
                    {
                        string[] system_Tasks = stSystemTask.Split(new char[] { ',' });
                        foreach (string system_Task in system_Tasks)
                        {
                            sysTaskNameList.Add(system_Task.Trim());
                        }
                    }
                }
            }

            // The configured task is appended even if the target settings already list it, so the
            // same name can appear twice.
            if (null != stConfiguredTaskInCaseOfDeviceTrace)
            {                
                sysTaskNameList.Add(stConfiguredTaskInCaseOfDeviceTrace);
            }

            List<Task.ITaskWrapper> taskWrapperList = new List<Task.ITaskWrapper>();

            // first add all the "task objects" to the list
            if (null != taskObjects)
            {
                foreach (TaskConfig.ITaskObject obj in taskObjects)
                {
                    // Task objects go first, so FindTaskByName, which stops at the first match,
                    // returns a task object over a system task of the same name.
                    taskWrapperList.Add(Task.TaskWrapperFactory.Instance.CreateInstance(obj)); // here, we use a TaskObjectWrapper
                }
            }

            // then all the named tasks in the list
            foreach (string sysTaskName in sysTaskNameList)
            {
                taskWrapperList.Add(Task.TaskWrapperFactory.Instance.CreateInstance(sysTaskName)); // here, we use a SystemTaskWrapper
            }


            taskWrappers = taskWrapperList.ToArray();

            if (null == taskWrappers)
            {
                taskWrappers = new Task.ITaskWrapper[0];
            }

            return taskWrappers;
        }        

        /// <summary>
        /// Scans from index 0 with an ordinal, case-sensitive comparison and returns the first
        /// match; the result is null when allTasks is null or empty, or has no task of that name.
        /// </summary>
        internal static Task.ITaskWrapper FindTaskByName(string stTaskName, Task.ITaskWrapper[] allTasks)
        {
            Task.ITaskWrapper foundTask = null;
            if (null != allTasks)
            {
                bool bFound = false;
                int iIndex = 0;
                while (!bFound && (iIndex < allTasks.Length))
                {
                    if (allTasks[iIndex].Name.Equals(stTaskName))
                    {
                        bFound = true;
                        foundTask = allTasks[iIndex];
                    }
                    else
                    {
                        ++iIndex;
                    }
                }
            }
            return foundTask;
        }

        /// <summary>
        /// Null means either that no task has that name or that the task reports no cycle time, as
        /// SystemTasktWrapper always does.
        /// </summary>
        internal static ulong? GetTaskCycleTimeMicros(string stTaskName, Task.ITaskWrapper[] allTasks,
            int iProjectHandle, System.Guid gdApplication)
        {
            Task.ITaskWrapper foundTask = FindTaskByName(stTaskName, allTasks);
            if (null == foundTask)
            {
                return null;
            }
            return foundTask.GetTaskCycleTimeMicros(iProjectHandle, gdApplication);
        }
        #endregion

        internal static string MillisToStr(double dTMillis)
        {
            // The value is multiplied by 1000 before it reaches CnfH.TimeToStr, so 2.5 is passed
            // as 2500, with 1.0 as the second argument.
            return Configuration.Appearance.CnfH.TimeToStr(1000 * dTMillis, 1.0);
        }
        
        #region TraceDefault stuff
        /// <summary>
        /// Combines CreateDefaultAxisSettings for the time axis and the common Y axis with
        /// CreateDefaultDiagramSettings into one settings object.
        /// </summary>
        internal static TraceObject.IAppearanceSettings CreateDefaultAppearanceSettings()
        {
            TraceObject.IAppearanceSettings appearanceSetting = APEnvironment.CreateAppearanceSettings();
            appearanceSetting.TimeAxis = CreateDefaultAxisSettings(Objects.EAxis.TimeAxis); // time axis (X axis)
            appearanceSetting.YAxisCommon = CreateDefaultAxisSettings(Objects.EAxis.YCommon); // y axis 
            appearanceSetting.Diagram = Utils.CreateDefaultDiagramSettings();
            return appearanceSetting;
        }

        internal static TraceObject.IDiagramSettings CreateDefaultDiagramSettings()
        {
            TraceObject.IDiagramSettings diagramSettings = APEnvironment.CreateDiagramSettings();
            // White background normally and beige when selected.
            diagramSettings.BgColor = Color.White;
            diagramSettings.BgColorSel = Color.Beige;
            return diagramSettings;
        }

        // The settings for the axes. This is used both in the Trace configuration dialog
        // (as the default values of the TraceRecord) and in the initialization of the
        // Trace OVC control
        internal static TraceObject.IAxisSettings CreateDefaultAxisSettings(Objects.EAxis eForWhichAxis)
        {
            // Every axis starts in Fix mode with a grid, 12-point Arial, a black axis, a gray
            // grid, no description and no fixed tick spacing. The time axis spans 0 to 10000 with
            // tick distance 1000; any other axis spans -12 to 12 with tick distance 1.0.
            TraceObject.IAxisSettings2 axis = APEnvironment.CreateAxisSettings();
            axis.Mode = TraceObject.EAxisScaleMode.Fix;

            if (Objects.EAxis.TimeAxis == eForWhichAxis)
            {
                axis.MinVal = 0.0;
                axis.MaxVal = 10000.0;
            }
            else
            {
                axis.MinVal = -12.0;
                axis.MaxVal = 12.0;
            }
            // Derived from the bounds just set: 10000 for the time axis and 24 for any other axis.
            axis.Range = axis.MaxVal - axis.MinVal; // obsolete - but Plot sets the min/max range, so let's be consistent

            axis.DrawGrid = true;
            TraceObject.IFontDesc2 fontdesc = APEnvironment.CreateFontDesc();
            fontdesc.Name = "Arial";
            fontdesc.Size = 12f;
            axis.Font = fontdesc;
            axis.Color = Color.Black;
            axis.GridColor = Color.Gray;

            axis.DrawDescription = false;
            axis.Description = string.Empty; // initialized lateron

            axis.TickMarkFixedSpacing = false;
            // This distance holds for non-time axes; the time axis overwrites it just below.
            axis.TickMarkFixedDistance = 1.0;
            if (Objects.EAxis.TimeAxis == eForWhichAxis)
            {
                axis.TickMarkFixedDistance = 1000; // i.e. 1 second
            }

            axis.TickMarkFixedSubdivisions = 1;

            return axis;
        }

        internal static bool IsASCII(string st)
        {
            // A character at or above 128 takes at least two UTF-8 bytes, so the byte count equals
            // Length only when all characters are below 128. For example, "abc" gives true, "é"
            // gives 2 bytes against length 1 and thus false, and an empty string gives true; a
            // null string throws.
            return st.Length == System.Text.Encoding.UTF8.GetByteCount(st);
        }

        internal static TraceObject.IAppearanceSettings GetDefaultAppearanceSettings()
        {
            // Unlike CreateDefaultAppearanceSettings, which builds fixed values here, this asks
            // the trace default configuration for its default appearance.
            return APEnvironment.CreateTraceDefaultConfiguration().GetDefaultAppearance();
        }
        #endregion

        /// <summary>
        /// A variable that does not implement ITraceVariable4 has no Enabled property and counts as
        /// enabled; a null variable also gives true, since the as-cast yields null.
        /// </summary>
        internal static bool IsEnabled(TraceObject.ITraceVariable variable)
        {
            bool bEnabled = true;

            TraceObject.ITraceVariable4 variable4 = variable as TraceObject.ITraceVariable4;
            if (null != variable4)
            {
                bEnabled = variable4.Enabled;
            }

            return bEnabled;
        }
    }
    #endregion
}
