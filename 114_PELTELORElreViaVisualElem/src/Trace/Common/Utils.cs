/*
 * Provides static helpers for the trace visual element. The static constructor fills lookup tables
 * that map trace enums to localized names and embedded icon resource names, and the getters read
 * those tables, returning null on a miss. Other helpers turn graph types into line and point
 * types, work out trace buffer sizes and time-axis ranges in microseconds, and find an
 * application's tasks either through the object manager or a remote data source. The rest maps
 * between font styles and font flags and resolves named style colors against a visualization
 * style.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using System.Drawing;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    internal static class Utils
    {
        static Utils()
        {
            // The tables are declared at the end of the class without initializers, so this
            // constructor is their only source; it runs before any static member is used, which
            // means every lookup below sees filled tables.
            s_htTriggerEdgeNames = new Dictionary<PELTELOR.ElreVia.Core.Online.TriggerEdge, string>();
            s_htTriggerEdgeIconNames = new Dictionary<PELTELOR.ElreVia.Core.Online.TriggerEdge, string>();

            s_htTriggerEdgeNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Raising, Strings.TriggerEdgePositive);
            s_htTriggerEdgeNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Falling, Strings.TriggerEdgeNegative);
            s_htTriggerEdgeNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Both, Strings.TriggerEdgeBoth);

            // These strings are embedded resource names that GetIcon resolves against the assembly
            // of Utils, so they must match the resource names exactly.
            s_htTriggerEdgeIconNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Raising, "PELTELOR.ElreVia.VisualElem.Resources.EdgeRaising.ico");
            s_htTriggerEdgeIconNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Falling, "PELTELOR.ElreVia.VisualElem.Resources.EdgeFalling.ico");
            s_htTriggerEdgeIconNames.Add(PELTELOR.ElreVia.Core.Online.TriggerEdge.Both, "PELTELOR.ElreVia.VisualElem.Resources.EdgeBoth.ico");

            s_htLineTypeNames = new Dictionary<ELineType, string>();
            s_htLineTypeIconNames = new Dictionary<ELineType, string>();

            s_htLineTypeNames.Add(ELineType.Line, Strings.LineTypeLine);
            s_htLineTypeNames.Add(ELineType.Step, Strings.LineTypeStep);
            s_htLineTypeNames.Add(ELineType.None, Strings.LineTypeNone);

            s_htLineTypeIconNames.Add(ELineType.Line, "PELTELOR.ElreVia.VisualElem.Resources.LineLine.ico");
            s_htLineTypeIconNames.Add(ELineType.Step, "PELTELOR.ElreVia.VisualElem.Resources.LineStep.ico");
            // The None entries for line type and point type share the same None.ico resource.
            s_htLineTypeIconNames.Add(ELineType.None, "PELTELOR.ElreVia.VisualElem.Resources.None.ico");

            s_htLineStyleNames = new Dictionary<EPenStyle, string>();
            s_htLineStyleIconNames = new Dictionary<EPenStyle, string>();

            s_htLineStyleNames.Add(EPenStyle.Solid, Strings.TracePenStyleSolid);
            s_htLineStyleNames.Add(EPenStyle.Dashed, Strings.TracePenStyleDashed);
            s_htLineStyleNames.Add(EPenStyle.Dotted, Strings.TracePenStyleDotted);
            s_htLineStyleNames.Add(EPenStyle.DashDot, Strings.TracePenStyleDashDotted);
            s_htLineStyleNames.Add(EPenStyle.DashDotDot, Strings.TracePenStyleDashDotDotted);

            s_htLineStyleIconNames.Add(EPenStyle.Solid, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleSolid.ico");
            s_htLineStyleIconNames.Add(EPenStyle.Dashed, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashed.ico");
            s_htLineStyleIconNames.Add(EPenStyle.Dotted, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDotted.ico");
            s_htLineStyleIconNames.Add(EPenStyle.DashDot, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashDotted.ico");
            s_htLineStyleIconNames.Add(EPenStyle.DashDotDot, "PELTELOR.ElreVia.VisualElem.Resources.PenStyleDashDotDotted.ico");

            s_htLineWidthIconNames = new Dictionary<byte, string>();
            // Adds widths 1 to 16 inclusive, e.g. 3 maps to "...LineWidth3.ico"; width 0 gets no
            // entry.
            for (byte i = 1; i <= 16; i++)
            {
                s_htLineWidthIconNames.Add(i, "PELTELOR.ElreVia.VisualElem.Resources.LineWidth" + i.ToString() + ".ico");
            }

            s_htPointTypeNames = new Dictionary<EPointType, string>();
            s_htPointTypeIconNames = new Dictionary<EPointType, string>();

            s_htPointTypeNames.Add(EPointType.Dot, Strings.PointTypeDot);
            s_htPointTypeNames.Add(EPointType.Cross, Strings.PointTypeCross);
            s_htPointTypeNames.Add(EPointType.None, Strings.PointTypeNone);

            s_htPointTypeIconNames.Add(EPointType.Dot, "PELTELOR.ElreVia.VisualElem.Resources.PointDot.ico");
            s_htPointTypeIconNames.Add(EPointType.Cross, "PELTELOR.ElreVia.VisualElem.Resources.PointCross.ico");
            s_htPointTypeIconNames.Add(EPointType.None, "PELTELOR.ElreVia.VisualElem.Resources.None.ico");

        }


        /// <summary>
        /// TryGetValue leaves the out value null when the key is missing, so any trigger edge
        /// without an entry yields null instead of throwing; the three overloads that follow work
        /// the same way.
        /// </summary>
        internal static string GetLocalizedName(PELTELOR.ElreVia.Core.Online.TriggerEdge eTriggerEdge)
        {
            string stLocalizedName = null;
            s_htTriggerEdgeNames.TryGetValue(eTriggerEdge, out stLocalizedName);
            return stLocalizedName;
        }

        internal static string GetLocalizedName(EPointType ePointType)
        {
            string stLocalizedName = null;
            s_htPointTypeNames.TryGetValue(ePointType, out stLocalizedName);
            return stLocalizedName;
        }

        internal static string GetLocalizedName(ELineType eLineType)
        {
            string stLocalizedName = null;
            s_htLineTypeNames.TryGetValue(eLineType, out stLocalizedName);
            return stLocalizedName;
        }

        internal static string GetLocalizedName(EPenStyle ePenStyle)
        {
            string stLocalizedName = null;
            s_htLineStyleNames.TryGetValue(ePenStyle, out stLocalizedName);
            return stLocalizedName;
        }

        internal static Icon GetIcon(PELTELOR.ElreVia.Core.Online.TriggerEdge eTriggerEdge)
        {
            Icon icon = null;
            string stIconName = null;
            s_htTriggerEdgeIconNames.TryGetValue(eTriggerEdge, out stIconName);
            // Without a mapped name the resource manager is never asked and null comes back; the
            // other GetIcon overloads use the same guard.
            if (!string.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        internal static Icon GetIcon(ELineType eLineType)
        {
            Icon icon = null;
            string stIconName = null;
            s_htLineTypeIconNames.TryGetValue(eLineType, out stIconName);
            if (!string.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        internal static Icon GetIcon( EPenStyle ePenStyle)
        {
            Icon icon = null;
            string stIconName = null;
            s_htLineStyleIconNames.TryGetValue(ePenStyle, out stIconName);
            if (!string.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        internal static Icon GetIcon(byte byLineWidth)
        {
            // Clamps so that wider lines reuse the widest icon, e.g. 40 becomes 16; width 0 is not
            // raised, finds no entry and returns null.
            byLineWidth = Math.Min(byLineWidth, (byte)16);
            Icon icon = null;
            string stIconName = null;
            s_htLineWidthIconNames.TryGetValue(byLineWidth, out stIconName);
            if (!string.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }

        internal static Icon GetIcon(EPointType ePointType)
        {
            Icon icon = null;
            string stIconName = null;
            s_htPointTypeIconNames.TryGetValue(ePointType, out stIconName);
            if (!string.IsNullOrEmpty(stIconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), stIconName);
            }
            return icon;
        }


        /// <summary>
        /// Line-drawing graphs map to Line and step-like graphs to Step, while Dots and Histogram
        /// draw no connecting line; any value not listed falls back to Line.
        /// </summary>
        internal static ELineType ConvertToLineType(EGraphType eGraphType)
        {
            ELineType eLineType = ELineType.None;
            switch (eGraphType)
            {
                case EGraphType.Lines:
                case EGraphType.Density:
                case EGraphType.BrushLines:
                    eLineType = ELineType.Line;
                    break;

                case EGraphType.Steps:
                case EGraphType.Rectangles:
                case EGraphType.BrushSteps:
                    eLineType = ELineType.Step;
                    break;

                case EGraphType.Dots:
                case EGraphType.Histogram:
                    eLineType = ELineType.None;
                    break;

                default:
                    eLineType = ELineType.Line;
                    break;
            }
            return eLineType;
        }

        /// <summary>
        /// Graph types not listed fall back to None here, unlike ConvertToLineType, whose fallback
        /// is Line.
        /// </summary>
        internal static EPointType ConvertToPointType(EGraphType eGraphType)
        {
            EPointType ePointType = EPointType.None;
            switch (eGraphType)
            {
                case EGraphType.Lines:
                case EGraphType.Steps:
                case EGraphType.Histogram:
                    ePointType = EPointType.Dot;
                    break;

                case EGraphType.Dots:
                case EGraphType.BrushLines:
                case EGraphType.BrushSteps:
                    ePointType = EPointType.Cross;
                    break;

                case EGraphType.Density:
                case EGraphType.Rectangles:
                default:
                    ePointType = EPointType.None;
                    break;
            }
            return ePointType;
        }

        /// <summary>
        /// Builds a single-line editor that fills the given panel and copies the panel's font and
        /// colours to it. The back colour is copied before the panel is turned white, so the editor
        /// keeps the panel's original background.
        /// </summary>
        internal static ISingleLineIECTextEditor6 CreateIECEditor(
            System.Windows.Forms.Panel panel,
            EventHandler textChanged,
            bool bEnableIntelliSense, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
        {
            ISingleLineIECTextEditor6 editor = APEnvironment.CreateSingleLineIECTextEditor();
            editor.AcceptsEnter = false;
            editor.AcceptsTab = false;
            editor.AcceptsEscape = false;
            editor.InputAssistantCategories = inputAssistantCategories;
            editor.Font = panel.Font;
            editor.BackColor = panel.BackColor;          
            editor.ForeColor = panel.ForeColor;
            editor.Text = string.Empty;
            if (bEnableIntelliSense)
            {
                // The IntelliSense callback is only registered when enabled; otherwise the
                // callback argument is ignored.
                editor.SetIntelliSenseItemsCallback(callback);
            }
            editor.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            editor.TextChanged += textChanged;

            panel.BackColor = Color.White;
            // The one-pixel top padding leaves a white strip above the docked editor.
            panel.DockPadding.Top = 1;
            panel.Controls.Add(editor.Control);

            return editor;
        }

        /// <summary>
        /// NumberStyles.None accepts digits only: "42" parses, while " 42", "+42", "1,000" and
        /// values above UInt32.MaxValue fail and return false.
        /// </summary>
        internal static bool ParseUInt(string stValue, out UInt32 ui)
        {
            return UInt32.TryParse(stValue, System.Globalization.NumberStyles.None,
                    System.Globalization.NumberFormatInfo.InvariantInfo, out ui);
        }

        /// <summary>
        /// The MSEC flag is tested first, so a packet with both flags counts as milliseconds; with
        /// neither flag the default is also milliseconds. The result is true only when USEC is set
        /// and MSEC is not.
        /// </summary>
        internal static bool IsResolutionMicroseconds(ITraceMgrPacket traceMgrPacket)
        {
            PacketFlags eFlags = traceMgrPacket.PacketFlags;
            Resolution eTimeStampResolution = Resolution.MilliSeconds;
            if ((eFlags & PacketFlags.MSEC) != 0)
            {
                eTimeStampResolution = Resolution.MilliSeconds;
            }
            else if ((eFlags & PacketFlags.USEC) != 0)
            {
                eTimeStampResolution = Resolution.MicroSeconds;
            }
            return (Resolution.MicroSeconds == eTimeStampResolution);
        }

        /// <summary>
        /// Works out how many samples fill the time axis and writes that count into both buffer
        /// fields of the working-copy packet. With a null cycle time the packet is left untouched
        /// and null is returned.
        /// </summary>
        internal static ulong? CalculateBufferSize(ulong ulTimeAxisDurationMicros,
            ulong? ulTaskCycleTimeMicros, ulong ulMeasureEveryNthCycle,
            ITraceMgrPacket traceMgrPacketWorkingCopy)
        {
            ulong? traceBufferSize = null;
            if (ulTaskCycleTimeMicros.HasValue)
            {
                double dMeasureEveryNthCycle = ulMeasureEveryNthCycle;
                double dTaskCycleTimeMicros = ulTaskCycleTimeMicros.Value;
                // Example: a 10,000,000 µs axis, 10,000 µs cycle and every 2nd cycle gives
                // 10,000,000 / 20,000 = 500, so the buffer size is 500 + 1 = 501.
                double dTraceBufferSize = Math.Ceiling(ulTimeAxisDurationMicros /
                    (dMeasureEveryNthCycle * dTaskCycleTimeMicros)) + 1;
                // The double is capped at ulong.MaxValue before it is narrowed to UInt32.
                if (dTraceBufferSize > ulong.MaxValue)
                {
                    dTraceBufferSize = ulong.MaxValue;
                }
                UInt32 bufferSize = (UInt32)dTraceBufferSize;
                traceMgrPacketWorkingCopy.BufferPerVariable = bufferSize;
                traceMgrPacketWorkingCopy.BufferEntries = bufferSize;
                traceBufferSize = bufferSize;
            }
            return traceBufferSize;
        }

        /// <summary>
        /// Returns the visible X-axis span in microseconds. FixScale and AutoScroll both use MaxVal
        /// minus MinVal, FixRange uses Range, and any other mode leaves the range at 0.
        /// </summary>
        internal static ulong GetTimeAxisRange(IAxisSettings axisSettingsX, bool bMicroseconds)
        {
            double dRange = 0;
            switch (axisSettingsX.Mode)
            {
                case EAxisScaleMode.FixScale:
                    dRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;

                case EAxisScaleMode.AutoScroll:
                    dRange = axisSettingsX.MaxVal - axisSettingsX.MinVal;
                    break;

                case EAxisScaleMode.FixRange:
                    dRange = axisSettingsX.Range;
                    break;
            }
            if (!bMicroseconds)
            {
                // Example: a 5 ms range becomes 5000; the cast below then drops any fraction, so
                // 2.7 µs becomes 2.
                dRange = dRange * 1000; // range is in milliseconds
            }
            ulong ulRange = (ulong)dRange;
            return ulRange;
        }

        /// <summary>
        /// Looks up the task configuration object under the application, and its GUID is used only
        /// when exactly one is found. Otherwise Guid.Empty becomes the parent for the task query.
        /// Every task object is wrapped as a TaskObjectWrapper.
        /// </summary>
        internal static ITaskWrapper[] DetermineAllTasksOfApplication(Int32 iProjectHandle, Guid gdApplication)
        {
            ITaskWrapper[] arTaskWrappers = null;
            List<IObject> lisTaskConfigObjects =
                APEnvironment.ObjectMgrUtilities.GetAllObjects(
                iProjectHandle, typeof(ITaskConfigObject),
                gdApplication);
            Guid gdTaskConfig = System.Guid.Empty;
            if (1 == lisTaskConfigObjects.Count)
            {
                gdTaskConfig = lisTaskConfigObjects[0].MetaObject.ObjectGuid;
            }
            List<IObject> lisTaskObjects =
                APEnvironment.ObjectMgrUtilities.GetAllObjects(
                iProjectHandle, typeof(ITaskObject),
                gdTaskConfig);
            // A null or empty result gives an empty array, so this method does not return null.
            if (null != lisTaskObjects && 0 < lisTaskObjects.Count)
            {
                arTaskWrappers = new ITaskWrapper[lisTaskObjects.Count];
                for (int iIndex = 0; iIndex < lisTaskObjects.Count; ++iIndex)
                {
                    // The cast expects every object returned for typeof(ITaskObject) to implement
                    // ITaskObject.
                    arTaskWrappers[iIndex] =
                        TaskWrapperFactory.Instance.CreateInstance(
                        (ITaskObject)lisTaskObjects[iIndex]);
                }
            }
            else
            {
                arTaskWrappers = new ITaskWrapper[0];
            }
            return arTaskWrappers;
        }

        /// <summary>
        /// Unlike DetermineAllTasksOfApplication, this returns null when the data source does not
        /// implement IDataSourceObject2 or exposes no task sequence, and an empty array only when
        /// the sequence is empty.
        /// </summary>
        internal static ITaskWrapper[] DetermineAllTasksOfRemoteApplication(IDataSourceObject datasource)
        {
            ITaskWrapper[] arTaskWrappers = null;

            IDataSourceObject2 extended = datasource as IDataSourceObject2;
            if (extended != null)
            {
                IEnumerable<PELTELOR.ElreVia.DataSourcesObject.Provider.ITaskDescription> taskDescriptions = extended.Tasks;
                if (taskDescriptions != null)
                {
                    List<ITaskWrapper> wrappers = new List<ITaskWrapper>();
                    foreach (PELTELOR.ElreVia.DataSourcesObject.Provider.ITaskDescription taskDescription in taskDescriptions)
                    {
                        wrappers.Add(TaskWrapperFactory.Instance.CreateInstance(taskDescription));
                    }

                    arTaskWrappers = wrappers.ToArray();
                }
            }
            return arTaskWrappers;
        }

        /// <summary>
        /// Runs a linear search with a case-sensitive Equals on the name, and the first match wins
        /// when names repeat. The result is null for a null array or no match.
        /// </summary>
        internal static ITaskWrapper FindTaskByName(string stTaskName, ITaskWrapper[] allTasks)
        {
            ITaskWrapper task = null;
            if (null != allTasks)
            {
                bool bTaskFound = false;
                int iTask = 0;
                while (!bTaskFound && iTask < allTasks.Length)
                {
                    if (allTasks[iTask].Name.Equals(stTaskName))
                    {
                        bTaskFound = true;
                        task = allTasks[iTask];
                    }
                    else
                    {
                        ++iTask;
                    }
                }
            }          
            return task; 
        }

        /// <summary>
        /// Finds the device object that owns the application and reads it from the object manager.
        /// The result is null when no owner is found or the object read is not an IDeviceObject.
        /// </summary>
        internal static IDeviceObject GetDeviceObject(Int32 iProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub stubDeviceObject =
                APEnvironment.ObjectMgrUtilities.FindOwningObject(
                iProjectHandle, gdApplication, typeof(IDeviceObject));
            if (null != stubDeviceObject)
            {
                IMetaObject metaDeviceObject =
                    APEnvironment.ObjectMgr.GetObjectToRead(
                    iProjectHandle, stubDeviceObject.ObjectGuid);
                return metaDeviceObject.Object as IDeviceObject;
            }
            return null;
        }

        /// <summary>
        /// Returns null when no task has that name; otherwise it returns the wrapper's cycle time,
        /// which can itself be null.
        /// </summary>
        internal static ulong? GetTaskCycleTimeMicros(String stTaskName,
            ITaskWrapper[] allTasks, Int32 iProjectHandle, Guid gdApplication)
        {
            ITaskWrapper task = FindTaskByName(stTaskName, allTasks);
            if (null == task)
                return null;
            return task.GetTaskCycleTimeMicros(iProjectHandle, gdApplication);
        }

        internal static string MillisToStr(double dTMillis)
        {
            // Multiplies by 1000 before formatting, e.g. 2.5 ms is passed on as 2500.
            return APEnvironment.TraceConfigurationUtilities.TimeToStr(1000 * dTMillis, 1);
        }

        /// <summary>
        /// Maps each style bit to its font flag on its own, so Regular gives 0 and Bold|Italic
        /// gives Italic|Bold.
        /// </summary>
        internal static UInt16 GetFontFlags(FontStyle style)
        {
            UInt16 u16Flags = 0;
            if ((style & FontStyle.Italic) != 0)    u16Flags |= (UInt16)EFontFlags.Italic;
            if ((style & FontStyle.Bold) != 0)      u16Flags |= (UInt16)EFontFlags.Bold;
            if ((style & FontStyle.Underline) != 0) u16Flags |= (UInt16)EFontFlags.Underline;
            if ((style & FontStyle.Strikeout) != 0) u16Flags |= (UInt16)EFontFlags.Strikethrough;
            return u16Flags;
        }

        internal static UInt16 GetFontFlags(Font font)
        {
            UInt16 u16Flags = 0;
            if (font.Italic)    u16Flags |= (UInt16)EFontFlags.Italic;
            if (font.Bold)      u16Flags |= (UInt16)EFontFlags.Bold;
            if (font.Underline) u16Flags |= (UInt16)EFontFlags.Underline;
            if (font.Strikeout) u16Flags |= (UInt16)EFontFlags.Strikethrough;
            return u16Flags;
        }

        /// <summary>
        /// The reverse of GetFontFlags; flag bits other than the four tested are ignored.
        /// </summary>
        internal static FontStyle GetFontStyle(uint uiFontFlags)
        {
            FontStyle style = FontStyle.Regular;
            if ((uiFontFlags & (uint)EFontFlags.Italic) != 0)        style |= FontStyle.Italic;
            if ((uiFontFlags & (uint)EFontFlags.Bold) != 0)          style |= FontStyle.Bold;
            if ((uiFontFlags & (uint)EFontFlags.Underline) != 0)     style |= FontStyle.Underline;
            if ((uiFontFlags & (uint)EFontFlags.Strikethrough) != 0) style |= FontStyle.Strikeout;
            return style;
        }

        internal static IVisualizationStyle GetVisualizationStyle(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            return APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);
        }

        /// <summary>
        /// Keeps only colour entries whose value really is a Color and that lack a "Hide"
        /// attribute. It returns null when no style can be derived; stStyleNotInstalled is set by
        /// DeriveStyle either way.
        /// </summary>
        internal static ICollection<IVisualizationStyleEntry> GetStyleColors(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            IVisualizationStyle visualizationStyle = APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);
            if (null != visualizationStyle)
            {
                ICollection<IVisualizationStyleEntry> styleEntries = APEnvironment.StyleUtilities.FilterStyleEntries(visualizationStyle, VisualizationStyleEntryType.Color);
                List<IVisualizationStyleEntry> filteredEntries = new List<IVisualizationStyleEntry>();

                foreach (IVisualizationStyleEntry entry in styleEntries)
                {
                    if (entry.Value is Color && !entry.HasAttribute("Hide"))
                    {
                        filteredEntries.Add(entry);
                    }
                }
                return filteredEntries;
            }
            return null;
        }

        /// <summary>
        /// Same filtering as GetStyleColors, applied to font entries whose value is an
        /// IVisualizationStyleFont.
        /// </summary>
        internal static ICollection<IVisualizationStyleEntry> GetStyleFonts(int iProjectHandle, Guid gdVisualization, out string stStyleNotInstalled)
        {
            IVisualizationStyle visualizationStyle = APEnvironment.StyleUtilities.DeriveStyle(iProjectHandle, gdVisualization, out stStyleNotInstalled);
            if (null != visualizationStyle)
            {
                ICollection<IVisualizationStyleEntry> styleEntries = APEnvironment.StyleUtilities.FilterStyleEntries(visualizationStyle, VisualizationStyleEntryType.Font);
                List<IVisualizationStyleEntry> filteredEntries = new List<IVisualizationStyleEntry>();

                foreach (IVisualizationStyleEntry entry in styleEntries)
                {
                    if ((entry.Value is IVisualizationStyleFont) && !entry.HasAttribute("Hide"))
                    {
                        filteredEntries.Add(entry);
                    }
                }
                return filteredEntries;
            }
            return null;
        }

        /// <summary>
        /// Turns a raw ARGB value or an existing named color into a named color. For a new color
        /// (null) it reuses the key of the first style entry with the same ARGB, or builds a
        /// display name. For an existing color it keeps the instance when its name is a non-known
        /// style key, or when both key and ARGB match a style entry; otherwise it builds a new
        /// named color from the original color. The Color casts rely on entries holding Color
        /// values, as GetStyleColors ensures.
        /// </summary>
        internal static INamedStyleColor DeriveNamedStyleColor(ICollection<IVisualizationStyleEntry> styleColors, INamedStyleColor color, int iColor)
        {
            string stDisplayName = null;
            //
            // new color was assigned.
            //
            if (null == color) {
                //
                // color already registered as style color?
                //
                if (null != styleColors) {
                    foreach (IVisualizationStyleEntry styleColor in styleColors) {
                        Color color_t = (Color)styleColor.Value;
                        // Example: if iColor equals the ARGB of a style entry keyed "Background",
                        // the result is that color named "Background".
                        if (color_t.ToArgb() == iColor) {
                            return new NamedStyleColor(color_t, styleColor.Key);
                        }
                    }
                }

                Color col = Color.FromArgb(iColor);            
                stDisplayName = DetermineDisplayNameForUserDefinedColor(col, styleColors);
                return new NamedStyleColor(col, stDisplayName);
            }
            //
            // existing color is used and has to be checked
            //
            else
            {
                //
                // if no style colors exist, return existing color.
                //
                bool bColorFound = false;
                if (null != styleColors)
                {
                    // Whether the canonical name is a known color name such as "Red". For those
                    // names the key-only check below is skipped, so the ARGB must match as well.
                    bool bKnownColor = KnownColorFinder.Instance.IsKnownColor(color.CanonicalName);
                    
                    foreach(IVisualizationStyleEntry styleColor in styleColors)
                    {
                        Color colStyle = (Color)styleColor.Value;
                        //
                        // color used with reserved key? -> preserve instance.
                        //
                        if (color.CanonicalName.Equals(styleColor.Key) && !bKnownColor) {
                            return color;
                        }
                        //
                        // color and key found?
                        //
                        if (colStyle.ToArgb() == color.OriginalColor.ToArgb()
                            && styleColor.Key.Equals(color.CanonicalName)) {    
                            bColorFound = true;
                            break;
                        }
                    }
                }
                //
                // preserve instance
                //
                if (bColorFound)
                {
                    return color;
                }
                //
                // derive new instance
                //
                else
                {
                    stDisplayName = DetermineDisplayNameForUserDefinedColor(color.OriginalColor, styleColors);
                    return new NamedStyleColor(color.OriginalColor, stDisplayName);
                }
            }
        }

        /// <summary>
        /// Uses the known color's name when the ARGB matches one. If a style entry uses that name
        /// for a different ARGB, it falls back to the "(R; G; B)" form to avoid the clash.
        /// </summary>
        private static string DetermineDisplayNameForUserDefinedColor(Color color, ICollection<IVisualizationStyleEntry> styleColors)
        {
            int iColor = color.ToArgb();
            // is user-defined, determine name for user interface
            Color knownColor = KnownColorFinder.Instance.FindKnownColor(iColor);
            // The RGB form is the default, used when no known color matches the ARGB.
            string stDisplayName = GetUserDefinedColorName(color);

            if (Color.Empty != knownColor)
            {
                // is a known color
                stDisplayName = knownColor.ToKnownColor().ToString();

                bool bIsReservedr = false;

                if (styleColors != null)
                {
                    foreach (IVisualizationStyleEntry styleColor in styleColors)
                    {
                        // is reserved word for other color
                        if (((Color)styleColor.Value).ToArgb() != iColor && styleColor.Key.Equals(stDisplayName))
                        {
                            bIsReservedr = true;
                            break;
                        }                        
                    }
                }

                if (bIsReservedr)
                {
                    stDisplayName = GetUserDefinedColorName(color);
                }
            }
            return stDisplayName;
        }


        /// <summary>
        /// Starts from iColor and overrides it in one of two ways. Without a style, it uses the
        /// named color's fallback value, but only when that is a uint. With a style, it uses the
        /// style entry found under the passed color's name (or, if that is null, the derived
        /// color's name), but only when that entry holds a Color.
        /// </summary>
        internal static Color DeriveEffectiveStyleColor(IVisualizationStyle visualizationStyle, ICollection<IVisualizationStyleEntry> styleColors, INamedStyleColor color, int iColor)
        {
            Color effectiveColor = Color.FromArgb(iColor);
            INamedStyleColor namedStyleColor = DeriveNamedStyleColor(styleColors, color, iColor);

            if (null != namedStyleColor)
            {
                if (null == visualizationStyle)
                {
                    if (null != namedStyleColor.FallbackValue &&  namedStyleColor.FallbackValue is uint )
                    {
                        // The uint is cast to Int32 because FromArgb takes a signed 32-bit ARGB
                        // value.
                        effectiveColor = Color.FromArgb((Int32)Convert.ToUInt32(namedStyleColor.FallbackValue));
                    }
                }
                else
                {
                    IVisualizationStyleEntry styleColor = null;
                    // A supplied color is looked up by its own name, even when
                    // DeriveNamedStyleColor replaced it with a new instance.
                    INamedStyleColor lookupColor = (null != color) ? color : namedStyleColor;
                    if (visualizationStyle.TryGetEntry(lookupColor.CanonicalName, out styleColor))
                    {
                        if (styleColor.Value is Color)
                        {
                            effectiveColor = (Color)styleColor.Value;
                        }
                    }
                }
            }
            return effectiveColor;
        }

        /// <summary>
        /// Stores the color in slot 0 and the canonical name in slots 1 and 2.
        /// DeriveNamedStyleColorFromNamedColorArray reads only slots 0 and 1.
        /// </summary>
        internal static object[] DeriveNamedColorArrayFromNamedStyleColor(INamedStyleColor color)
        {
            object[] namedColor = new object[3];
            namedColor[0] = color.OriginalColor;
            namedColor[1] = color.CanonicalName;
            namedColor[2] = color.CanonicalName;

            return namedColor;
        }

        internal static INamedStyleColor DeriveNamedStyleColorFromNamedColorArray(object[] namedColor)
        {
            return new NamedStyleColor((Color)namedColor[0], (string)namedColor[1]);
        }

        internal static string GetUserDefinedColorName(Color color)
        {
            // Alpha is left out, e.g. R=10, G=20, B=30 gives "(10; 20; 30)".
            return "(" + color.R + "; " + color.G + "; " + color.B + ")";
        }

        internal static bool IsTrendElement(IVisualElem visualElem)
        {
            // Null gives false, and the type name is compared ignoring case with invariant
            // culture.
            return null != visualElem && "VisuFbElemTrend".Equals(visualElem.TypeName, System.StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// All lookup tables are filled once by the static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<PELTELOR.ElreVia.Core.Online.TriggerEdge, string> s_htTriggerEdgeNames;
        private static Dictionary<PELTELOR.ElreVia.Core.Online.TriggerEdge, string> s_htTriggerEdgeIconNames;

        private static Dictionary<PELTELOR.ElreVia.VisualElem.Trace.Variable.ELineType, string> s_htLineTypeNames;
        private static Dictionary<PELTELOR.ElreVia.VisualElem.Trace.Variable.ELineType, string> s_htLineTypeIconNames;

        private static Dictionary<PELTELOR.ElreVia.VisualElem.Trace.Variable.EPointType, string> s_htPointTypeNames;
        private static Dictionary<PELTELOR.ElreVia.VisualElem.Trace.Variable.EPointType, string> s_htPointTypeIconNames;

        private static Dictionary<EPenStyle, string> s_htLineStyleNames;
        private static Dictionary<EPenStyle, string> s_htLineStyleIconNames;

        /// <summary>
        /// Keys are line widths 1 to 16; GetIcon(byte) clamps larger widths to 16 before looking
        /// them up.
        /// </summary>
        private static Dictionary<byte, string> s_htLineWidthIconNames;
    }
}
