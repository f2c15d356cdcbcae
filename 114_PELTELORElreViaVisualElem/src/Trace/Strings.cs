// The texts of the trace and trend
// configuration, from the resource set "PELTELOR.ElreVia.VisualElem.Trace.Strings" (Strings.resx beside it).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and kept for later reads. It loads the
                // embedded resource with this base name from the assembly that holds Strings. If
                // the name does not match that resource, the constructor does not fail; each text
                // read throws MissingManifestResourceException instead.
                if (null == s_resourceManager)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElem.Trace.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Culture is null unless set. With a null culture, GetString uses the calling thread's
        /// current UI culture. Keys missing from a specific culture fall back through its parent
        /// cultures to the neutral resources. Because the property is static, setting it changes
        /// the language of every text in this class at once.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string AddYAxis_Text
        {
            // Each property makes a fresh lookup with its own key and the current Culture, so only
            // the manager is cached, not the texts. The literal must match the resource name
            // exactly, since lookups are case-sensitive. GetString returns null when neither the
            // chosen culture nor the neutral resources hold the key.
            get { return ResourceManager.GetString("AddYAxis_Text", Culture); }
        }

        internal static string AdvancedSettings_Title
        {
            get { return ResourceManager.GetString("AdvancedSettings_Title", Culture); }
        }

        internal static string AppearanceSavedAsDefault
        {
            get { return ResourceManager.GetString("AppearanceSavedAsDefault", Culture); }
        }

        internal static string AppearanceSettings_Title
        {
            get { return ResourceManager.GetString("AppearanceSettings_Title", Culture); }
        }

        internal static string BackColor_Text
        {
            get { return ResourceManager.GetString("BackColor_Text", Culture); }
        }

        internal static string BufferDuration_Text
        {
            get { return ResourceManager.GetString("BufferDuration_Text", Culture); }
        }

        internal static string BufferSize_Text
        {
            get { return ResourceManager.GetString("BufferSize_Text", Culture); }
        }

        internal static string Cancel_Text
        {
            get { return ResourceManager.GetString("Cancel_Text", Culture); }
        }

        /// <summary>
        /// From here down to CompareYes_Text the keys begin with "Compare". They follow the same
        /// rule as every other property: the key literal equals the property name. Renaming a
        /// property without also changing its literal and the resx entry would make that text come
        /// back null.
        /// </summary>
        internal static string CompareColor_Text
        {
            get { return ResourceManager.GetString("CompareColor_Text", Culture); }
        }

        internal static string CompareNo_Text
        {
            get { return ResourceManager.GetString("CompareNo_Text", Culture); }
        }

        internal static string CompareTraceActivateMaximumWarning_Text
        {
            get { return ResourceManager.GetString("CompareTraceActivateMaximumWarning_Text", Culture); }
        }

        internal static string CompareTraceActivateMinimumWarning_Text
        {
            get { return ResourceManager.GetString("CompareTraceActivateMinimumWarning_Text", Culture); }
        }

        internal static string CompareTraceAdditionalBuffer_Text
        {
            get { return ResourceManager.GetString("CompareTraceAdditionalBuffer_Text", Culture); }
        }

        internal static string CompareTraceAppearance_Text
        {
            get { return ResourceManager.GetString("CompareTraceAppearance_Text", Culture); }
        }

        internal static string CompareTraceAutostart_Text
        {
            get { return ResourceManager.GetString("CompareTraceAutostart_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsColor_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsDescription_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsDescription_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsDrawDescription_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsDrawDescription_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsDrawGrid_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsDrawGrid_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsFixedDistance_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsFixedDistance_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsFixedSpacing_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsFixedSpacing_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsFixedSubdivisions_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsFixedSubdivisions_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsFont_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsFont_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsGridColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsGridColor_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsMaximum_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsMaximum_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsMinimum_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsMinimum_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsRange_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsRange_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsScaleMode_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsScaleMode_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsX_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsX_Text", Culture); }
        }

        internal static string CompareTraceAxisSettingsYCommon_Text
        {
            get { return ResourceManager.GetString("CompareTraceAxisSettingsYCommon_Text", Culture); }
        }

        internal static string CompareTraceComment_Text
        {
            get { return ResourceManager.GetString("CompareTraceComment_Text", Culture); }
        }

        internal static string CompareTraceDiagramSettingsBackgroundColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceDiagramSettingsBackgroundColor_Text", Culture); }
        }

        internal static string CompareTraceDiagramSettingsBackground_Text
        {
            get { return ResourceManager.GetString("CompareTraceDiagramSettingsBackground_Text", Culture); }
        }

        internal static string CompareTraceDiagramSettingsDiagram_Text
        {
            get { return ResourceManager.GetString("CompareTraceDiagramSettingsDiagram_Text", Culture); }
        }

        internal static string CompareTraceDiagramSettingsUseBackgroundColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceDiagramSettingsUseBackgroundColor_Text", Culture); }
        }

        internal static string CompareTraceEveryNCycles_Text
        {
            get { return ResourceManager.GetString("CompareTraceEveryNCycles_Text", Culture); }
        }

        internal static string CompareTraceLineStyle_Text
        {
            get { return ResourceManager.GetString("CompareTraceLineStyle_Text", Culture); }
        }

        internal static string CompareTraceLineType_Text
        {
            get { return ResourceManager.GetString("CompareTraceLineType_Text", Culture); }
        }

        internal static string CompareTraceLineWidth_Text
        {
            get { return ResourceManager.GetString("CompareTraceLineWidth_Text", Culture); }
        }

        internal static string CompareTraceMaxColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceMaxColor_Text", Culture); }
        }

        internal static string CompareTraceMaximumWarningThreshold_Text
        {
            get { return ResourceManager.GetString("CompareTraceMaximumWarningThreshold_Text", Culture); }
        }

        internal static string CompareTraceMicroseconds_Text
        {
            get { return ResourceManager.GetString("CompareTraceMicroseconds_Text", Culture); }
        }

        internal static string CompareTraceMinColor_Text
        {
            get { return ResourceManager.GetString("CompareTraceMinColor_Text", Culture); }
        }

        internal static string CompareTraceMinimumWarningThreshold_Text
        {
            get { return ResourceManager.GetString("CompareTraceMinimumWarningThreshold_Text", Culture); }
        }

        internal static string CompareTracePacket_Text
        {
            get { return ResourceManager.GetString("CompareTracePacket_Text", Culture); }
        }

        internal static string CompareTracePointType_Text
        {
            get { return ResourceManager.GetString("CompareTracePointType_Text", Culture); }
        }

        internal static string CompareTracePostTriggerSamples_Text
        {
            get { return ResourceManager.GetString("CompareTracePostTriggerSamples_Text", Culture); }
        }

        internal static string CompareTraceRecordCondition_Text
        {
            get { return ResourceManager.GetString("CompareTraceRecordCondition_Text", Culture); }
        }

        internal static string CompareTraceTask_Text
        {
            get { return ResourceManager.GetString("CompareTraceTask_Text", Culture); }
        }

        internal static string CompareTraceTriggerEdge_Text
        {
            get { return ResourceManager.GetString("CompareTraceTriggerEdge_Text", Culture); }
        }

        internal static string CompareTraceTriggerEnabled_Text
        {
            get { return ResourceManager.GetString("CompareTraceTriggerEnabled_Text", Culture); }
        }

        internal static string CompareTraceTriggerLevel_Text
        {
            get { return ResourceManager.GetString("CompareTraceTriggerLevel_Text", Culture); }
        }

        internal static string CompareTraceTrigger_Text
        {
            get { return ResourceManager.GetString("CompareTraceTrigger_Text", Culture); }
        }

        internal static string CompareTraceVariable_Text
        {
            get { return ResourceManager.GetString("CompareTraceVariable_Text", Culture); }
        }

        internal static string CompareTraceVariables_Text
        {
            get { return ResourceManager.GetString("CompareTraceVariables_Text", Culture); }
        }

        internal static string CompareTraceVisibilityVariable_Text
        {
            get { return ResourceManager.GetString("CompareTraceVisibilityVariable_Text", Culture); }
        }

        internal static string CompareYes_Text
        {
            get { return ResourceManager.GetString("CompareYes_Text", Culture); }
        }

        internal static string DeleteYAxis_Text
        {
            get { return ResourceManager.GetString("DeleteYAxis_Text", Culture); }
        }

        internal static string DeviceNoTraceComponent
        {
            get { return ResourceManager.GetString("DeviceNoTraceComponent", Culture); }
        }

        /// <summary>
        /// The Err texts use the same lookup as the rest. A missing entry gives null, not an
        /// exception, so a caller that formats or shows the text receives null.
        /// </summary>
        internal static string ErrInvalidFormat
        {
            get { return ResourceManager.GetString("ErrInvalidFormat", Culture); }
        }

        internal static string ErrLengthNotPositive
        {
            get { return ResourceManager.GetString("ErrLengthNotPositive", Culture); }
        }

        internal static string ErrMinNotLessThanMax
        {
            get { return ResourceManager.GetString("ErrMinNotLessThanMax", Culture); }
        }

        internal static string ErrTickMarkDistanceNotPositive
        {
            get { return ResourceManager.GetString("ErrTickMarkDistanceNotPositive", Culture); }
        }

        internal static string ErrTickMarkDistanceTooLarge
        {
            get { return ResourceManager.GetString("ErrTickMarkDistanceTooLarge", Culture); }
        }

        internal static string ErrTickMarkDistanceTooSmall
        {
            get { return ResourceManager.GetString("ErrTickMarkDistanceTooSmall", Culture); }
        }

        internal static string ErrTickMarkSubdivisionsNotPositive
        {
            get { return ResourceManager.GetString("ErrTickMarkSubdivisionsNotPositive", Culture); }
        }

        internal static string ErrTickMarkSubdivisionsTooMany
        {
            get { return ResourceManager.GetString("ErrTickMarkSubdivisionsTooMany", Culture); }
        }

        internal static string ExpectedTriggerLevelForAnalogTrigger
        {
            get { return ResourceManager.GetString("ExpectedTriggerLevelForAnalogTrigger", Culture); }
        }

        internal static string InvalidApplicationConfigured_Error
        {
            get { return ResourceManager.GetString("InvalidApplicationConfigured_Error", Culture); }
        }

        internal static string InvalidPacketNameTrace_Error
        {
            get { return ResourceManager.GetString("InvalidPacketNameTrace_Error", Culture); }
        }

        internal static string InvalidPacketNameTrend_Error
        {
            get { return ResourceManager.GetString("InvalidPacketNameTrend_Error", Culture); }
        }

        internal static string InvalidPostTriggerSyntax
        {
            get { return ResourceManager.GetString("InvalidPostTriggerSyntax", Culture); }
        }

        internal static string InvalidTriggerLevel
        {
            get { return ResourceManager.GetString("InvalidTriggerLevel", Culture); }
        }

        /// <summary>
        /// The LineType, PointType, TracePenStyle and TriggerEdge properties read their keys the
        /// same way. The returned text depends on Culture, so do not use it as a stored value or
        /// compare it across cultures.
        /// </summary>
        internal static string LineTypeLine
        {
            get { return ResourceManager.GetString("LineTypeLine", Culture); }
        }

        internal static string LineTypeNone
        {
            get { return ResourceManager.GetString("LineTypeNone", Culture); }
        }

        internal static string LineTypeStep
        {
            get { return ResourceManager.GetString("LineTypeStep", Culture); }
        }

        internal static string MonitoringAttributeMissing
        {
            get { return ResourceManager.GetString("MonitoringAttributeMissing", Culture); }
        }

        internal static string NoTaskDefined
        {
            get { return ResourceManager.GetString("NoTaskDefined", Culture); }
        }

        internal static string NoTracesAvailable
        {
            get { return ResourceManager.GetString("NoTracesAvailable", Culture); }
        }

        internal static string NoTriggerLevelAllowedForBooleanTrigger
        {
            get { return ResourceManager.GetString("NoTriggerLevelAllowedForBooleanTrigger", Culture); }
        }

        internal static string NotATraceVariable
        {
            get { return ResourceManager.GetString("NotATraceVariable", Culture); }
        }

        internal static string NotATraceVariableUnicode
        {
            get { return ResourceManager.GetString("NotATraceVariableUnicode", Culture); }
        }

        internal static string NumericValueExpected
        {
            get { return ResourceManager.GetString("NumericValueExpected", Culture); }
        }

        internal static string PointTypeCross
        {
            get { return ResourceManager.GetString("PointTypeCross", Culture); }
        }

        internal static string PointTypeDot
        {
            get { return ResourceManager.GetString("PointTypeDot", Culture); }
        }

        internal static string PointTypeNone
        {
            get { return ResourceManager.GetString("PointTypeNone", Culture); }
        }

        internal static string RecordConditionContainsPointerDeRef
        {
            get { return ResourceManager.GetString("RecordConditionContainsPointerDeRef", Culture); }
        }

        /// <summary>
        /// The key is used exactly as written, including the "_1" that ends the property name.
        /// </summary>
        internal static string RecordConditionInvalidType_1
        {
            get { return ResourceManager.GetString("RecordConditionInvalidType_1", Culture); }
        }

        internal static string RecordEveryNthCycle_Text
        {
            get { return ResourceManager.GetString("RecordEveryNthCycle_Text", Culture); }
        }

        internal static string Reset_Text
        {
            get { return ResourceManager.GetString("Reset_Text", Culture); }
        }

        internal static string TaskNotDefined
        {
            get { return ResourceManager.GetString("TaskNotDefined", Culture); }
        }

        internal static string TaskNotFound_1
        {
            get { return ResourceManager.GetString("TaskNotFound_1", Culture); }
        }

        internal static string TimeAxis_Text
        {
            get { return ResourceManager.GetString("TimeAxis_Text", Culture); }
        }

        internal static string TimeBetweenSamples_Text
        {
            get { return ResourceManager.GetString("TimeBetweenSamples_Text", Culture); }
        }

        internal static string TraceAdditionalYAxisWithoutDescription_Error
        {
            get { return ResourceManager.GetString("TraceAdditionalYAxisWithoutDescription_Error", Culture); }
        }

        internal static string TraceDefaultYAxis_Text
        {
            get { return ResourceManager.GetString("TraceDefaultYAxis_Text", Culture); }
        }

        internal static string TraceDuplicateYAxisDescription_Error
        {
            get { return ResourceManager.GetString("TraceDuplicateYAxisDescription_Error", Culture); }
        }

        internal static string TraceExport_Error
        {
            get { return ResourceManager.GetString("TraceExport_Error", Culture); }
        }

        internal static string TraceFileFilterTrace_Text
        {
            get { return ResourceManager.GetString("TraceFileFilterTrace_Text", Culture); }
        }

        internal static string TraceFileFilterTxt_Text
        {
            get { return ResourceManager.GetString("TraceFileFilterTxt_Text", Culture); }
        }

        internal static string TraceFileSaveExportTitle_Text
        {
            get { return ResourceManager.GetString("TraceFileSaveExportTitle_Text", Culture); }
        }

        internal static string TraceNoBoolOrBitType_Error
        {
            get { return ResourceManager.GetString("TraceNoBoolOrBitType_Error", Culture); }
        }

        internal static string TraceParameterCategory
        {
            get { return ResourceManager.GetString("TraceParameterCategory", Culture); }
        }

        /// <summary>
        /// These pen-style texts are looked up one key per property. Adding a pen-style text means
        /// adding both a resx entry and a property whose literal matches that entry.
        /// </summary>
        internal static string TracePenStyleDashDotDotted
        {
            get { return ResourceManager.GetString("TracePenStyleDashDotDotted", Culture); }
        }

        internal static string TracePenStyleDashDotted
        {
            get { return ResourceManager.GetString("TracePenStyleDashDotted", Culture); }
        }

        internal static string TracePenStyleDashed
        {
            get { return ResourceManager.GetString("TracePenStyleDashed", Culture); }
        }

        internal static string TracePenStyleDotted
        {
            get { return ResourceManager.GetString("TracePenStyleDotted", Culture); }
        }

        internal static string TracePenStyleSolid
        {
            get { return ResourceManager.GetString("TracePenStyleSolid", Culture); }
        }

        internal static string TraceTextInGlobalTextListNotFound_Error
        {
            get { return ResourceManager.GetString("TraceTextInGlobalTextListNotFound_Error", Culture); }
        }

        internal static string TraceTimeAxisRangeDescription
        {
            get { return ResourceManager.GetString("TraceTimeAxisRangeDescription", Culture); }
        }

        internal static string TraceUnknownVariable_Error
        {
            get { return ResourceManager.GetString("TraceUnknownVariable_Error", Culture); }
        }

        internal static string TraceVariableDescriptionHint_Text
        {
            get { return ResourceManager.GetString("TraceVariableDescriptionHint_Text", Culture); }
        }

        internal static string TraceYAxisDescriptionHint_Text
        {
            get { return ResourceManager.GetString("TraceYAxisDescriptionHint_Text", Culture); }
        }

        internal static string TraceYAxis_Text
        {
            get { return ResourceManager.GetString("TraceYAxis_Text", Culture); }
        }

        internal static string TrendAddRemoveVariableDescription_Message
        {
            get { return ResourceManager.GetString("TrendAddRemoveVariableDescription_Message", Culture); }
        }

        internal static string TrendAddVariableTooltip_Text
        {
            get { return ResourceManager.GetString("TrendAddVariableTooltip_Text", Culture); }
        }

        internal static string TrendChangeLineProperty_Message
        {
            get { return ResourceManager.GetString("TrendChangeLineProperty_Message", Culture); }
        }

        internal static string TrendConfiguration_Title
        {
            get { return ResourceManager.GetString("TrendConfiguration_Title", Culture); }
        }

        internal static string TrendDeleteVariableTooltip_Text
        {
            get { return ResourceManager.GetString("TrendDeleteVariableTooltip_Text", Culture); }
        }

        internal static string TriggerEdgeBoth
        {
            get { return ResourceManager.GetString("TriggerEdgeBoth", Culture); }
        }

        internal static string TriggerEdgeNegative
        {
            get { return ResourceManager.GetString("TriggerEdgeNegative", Culture); }
        }

        internal static string TriggerEdgePositive
        {
            get { return ResourceManager.GetString("TriggerEdgePositive", Culture); }
        }

        internal static string TriggerIsPointerDeRef
        {
            get { return ResourceManager.GetString("TriggerIsPointerDeRef", Culture); }
        }

        internal static string UnknownCondition
        {
            get { return ResourceManager.GetString("UnknownCondition", Culture); }
        }

        internal static string UnknownTraceParameter
        {
            get { return ResourceManager.GetString("UnknownTraceParameter", Culture); }
        }

        internal static string UnknownTriggerParameter
        {
            get { return ResourceManager.GetString("UnknownTriggerParameter", Culture); }
        }

        internal static string UseAsDefault_Text
        {
            get { return ResourceManager.GetString("UseAsDefault_Text", Culture); }
        }

        internal static string YAxis_Text
        {
            get { return ResourceManager.GetString("YAxis_Text", Culture); }
        }

        /// <summary>
        /// "resx" is read like any other entry, with the current Culture, and gives null when the
        /// resource set has no entry under that key.
        /// </summary>
        internal static string resx
        {
            get { return ResourceManager.GetString("resx", Culture); }
        }
    }
}
