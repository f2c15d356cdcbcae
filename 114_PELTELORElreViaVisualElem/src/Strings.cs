// The texts of the visual elements,
// from the resource set "PELTELOR.ElreVia.VisualElem.Strings".
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Gives typed access to the localized texts in the resource set named in the header comment.
    /// Every string property here passes its own property name as the key. Each one asks the shared
    /// ResourceManager with the current Culture on every get. Only UnitConversion_Editor reads an
    /// embedded file instead.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Starts out null. It is created on the first read of ResourceManager and then reused by
        /// every property, so the class holds at most one manager in normal use.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// All properties read through this getter and never touch the field. That is why the first
        /// text lookup is also the point where the manager gets created.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created lazily with no lock. If two threads make the first call
                // at the same moment, each may build a manager and the last assignment stays. Both
                // managers point at the same base name and assembly, so they return the same
                // texts.
                if (null == s_resourceManager)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualElem.Strings", typeof(Strings).Assembly);
                // The manager caches the resource sets it loads per culture. Reusing this one
                // instance lets later lookups skip loading the resources again.
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null unless a caller sets it. When it is null, GetString uses the current thread's UI
        /// culture. A value set here is static, so it changes the language of every text from this
        /// class, on every thread, until it is set again.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString tries the requested culture first, then its parent cultures, then the neutral
        /// resources. It returns null when no resource set in that chain has the key. It throws
        /// MissingManifestResourceException when no usable resource set, not even the neutral one,
        /// can be found.
        /// </summary>
        internal static string AccessRights
        {
            get { return ResourceManager.GetString("AccessRights", Culture); }
        }

        /// <summary>
        /// Every get repeats the lookup. A change to Culture between two reads can therefore return
        /// two different translations of the same key.
        /// </summary>
        internal static string All_Text
        {
            get { return ResourceManager.GetString("All_Text", Culture); }
        }

        internal static string AngleRangeGreater350_Message
        {
            get { return ResourceManager.GetString("AngleRangeGreater350_Message", Culture); }
        }

        internal static string AppearanceSavedAsDefault
        {
            get { return ResourceManager.GetString("AppearanceSavedAsDefault", Culture); }
        }

        internal static string Applications
        {
            get { return ResourceManager.GetString("Applications", Culture); }
        }

        /// <summary>
        /// Messages and errors come back as plain stored text. Any values they refer to must be
        /// formatted in by the caller.
        /// </summary>
        internal static string ArrayBoundsInvalidOperator_Message
        {
            get { return ResourceManager.GetString("ArrayBoundsInvalidOperator_Message", Culture); }
        }

        internal static string ArrayPropertyArrayOfStruct_Text
        {
            get { return ResourceManager.GetString("ArrayPropertyArrayOfStruct_Text", Culture); }
        }

        internal static string ArrayPropertyNumericBaseType_Text
        {
            get { return ResourceManager.GetString("ArrayPropertyNumericBaseType_Text", Culture); }
        }

        internal static string ArrayPropertyOneDimensional_Text
        {
            get { return ResourceManager.GetString("ArrayPropertyOneDimensional_Text", Culture); }
        }

        internal static string ArrayPropertyTwoDimensional_Text
        {
            get { return ResourceManager.GetString("ArrayPropertyTwoDimensional_Text", Culture); }
        }

        internal static string AttachedVisuElementHtmlDocu_Text
        {
            get { return ResourceManager.GetString("AttachedVisuElementHtmlDocu_Text", Culture); }
        }

        internal static string Category_Standard
        {
            get { return ResourceManager.GetString("Category_Standard", Culture); }
        }

        /// <summary>
        /// This key and ChangeArrayVariable_Message1 below are separate resources. Either one can
        /// be present or missing on its own, and each getter returns null on its own miss.
        /// </summary>
        internal static string ChangeArrayVariable_Message
        {
            get { return ResourceManager.GetString("ChangeArrayVariable_Message", Culture); }
        }

        /// <summary>
        /// This is looked up under the exact key with the trailing digit. It is not derived from
        /// ChangeArrayVariable_Message.
        /// </summary>
        internal static string ChangeArrayVariable_Message1
        {
            get { return ResourceManager.GetString("ChangeArrayVariable_Message1", Culture); }
        }

        internal static string ChangeFrameGlobally
        {
            get { return ResourceManager.GetString("ChangeFrameGlobally", Culture); }
        }

        internal static string ChangeFrameGloballyDirectly
        {
            get { return ResourceManager.GetString("ChangeFrameGloballyDirectly", Culture); }
        }

        internal static string ChangeFrameGloballyExpression
        {
            get { return ResourceManager.GetString("ChangeFrameGloballyExpression", Culture); }
        }

        internal static string ChangeFrameLocally
        {
            get { return ResourceManager.GetString("ChangeFrameLocally", Culture); }
        }

        internal static string ChangeFrameVisuSelectionGlobally
        {
            get { return ResourceManager.GetString("ChangeFrameVisuSelectionGlobally", Culture); }
        }

        internal static string ChangeFrameVisuSelectionLocally
        {
            get { return ResourceManager.GetString("ChangeFrameVisuSelectionLocally", Culture); }
        }

        internal static string ChangeLanguageInput_Description
        {
            get { return ResourceManager.GetString("ChangeLanguageInput_Description", Culture); }
        }

        internal static string ChangeLanguageInput_Name
        {
            get { return ResourceManager.GetString("ChangeLanguageInput_Name", Culture); }
        }

        internal static string ChangePassword
        {
            get { return ResourceManager.GetString("ChangePassword", Culture); }
        }

        internal static string ChangeUserConfig
        {
            get { return ResourceManager.GetString("ChangeUserConfig", Culture); }
        }

        internal static string ChangeVisuAssign
        {
            get { return ResourceManager.GetString("ChangeVisuAssign", Culture); }
        }

        internal static string ChangeVisuAssignExpr
        {
            get { return ResourceManager.GetString("ChangeVisuAssignExpr", Culture); }
        }

        internal static string ChangeVisuNext
        {
            get { return ResourceManager.GetString("ChangeVisuNext", Culture); }
        }

        internal static string ChangeVisuPrevious
        {
            get { return ResourceManager.GetString("ChangeVisuPrevious", Culture); }
        }

        internal static string ChangeVisu_Description
        {
            get { return ResourceManager.GetString("ChangeVisu_Description", Culture); }
        }

        internal static string ChangeVisu_Name
        {
            get { return ResourceManager.GetString("ChangeVisu_Name", Culture); }
        }

        internal static string CheckboxDefaultName
        {
            get { return ResourceManager.GetString("CheckboxDefaultName", Culture); }
        }

        internal static string CommandColumn_Title
        {
            get { return ResourceManager.GetString("CommandColumn_Title", Culture); }
        }

        internal static string CommandList
        {
            get { return ResourceManager.GetString("CommandList", Culture); }
        }

        internal static string CompareColor_Text
        {
            get { return ResourceManager.GetString("CompareColor_Text", Culture); }
        }

        internal static string CompareNo_Text
        {
            get { return ResourceManager.GetString("CompareNo_Text", Culture); }
        }

        /// <summary>
        /// The Compare texts from here through CompareYes_Text all use the same lookup. Each key is
        /// the property name, suffix included. A renamed property would look up a different key
        /// unless the resource is renamed too.
        /// </summary>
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

        internal static string Configure
        {
            get { return ResourceManager.GetString("Configure", Culture); }
        }

        internal static string Conversion
        {
            get { return ResourceManager.GetString("Conversion", Culture); }
        }

        internal static string ConversionNodeDesc
        {
            get { return ResourceManager.GetString("ConversionNodeDesc", Culture); }
        }

        internal static string DeleteColumn_Message
        {
            get { return ResourceManager.GetString("DeleteColumn_Message", Culture); }
        }

        internal static string DeleteLastColumn_Error
        {
            get { return ResourceManager.GetString("DeleteLastColumn_Error", Culture); }
        }

        internal static string DeviceNoTraceComponent
        {
            get { return ResourceManager.GetString("DeviceNoTraceComponent", Culture); }
        }

        internal static string Dialog
        {
            get { return ResourceManager.GetString("Dialog", Culture); }
        }

        /// <summary>
        /// The text is returned as stored. Nothing here substitutes values, so any placeholders in
        /// a Pattern text must be filled in by the caller before display.
        /// </summary>
        internal static string DialogNotInstantiatedOnPlcPattern
        {
            get { return ResourceManager.GetString("DialogNotInstantiatedOnPlcPattern", Culture); }
        }

        internal static string DialogParameterName_Label
        {
            get { return ResourceManager.GetString("DialogParameterName_Label", Culture); }
        }

        internal static string DialogParameterType_Label
        {
            get { return ResourceManager.GetString("DialogParameterType_Label", Culture); }
        }

        internal static string DialogParameterValue_Label
        {
            get { return ResourceManager.GetString("DialogParameterValue_Label", Culture); }
        }

        internal static string DialogTitle
        {
            get { return ResourceManager.GetString("DialogTitle", Culture); }
        }

        internal static string DialogToCloseNotFound_Error
        {
            get { return ResourceManager.GetString("DialogToCloseNotFound_Error", Culture); }
        }

        internal static string DialogToOpenNotFound_Error
        {
            get { return ResourceManager.GetString("DialogToOpenNotFound_Error", Culture); }
        }

        internal static string DiffDialogPositionType
        {
            get { return ResourceManager.GetString("DiffDialogPositionType", Culture); }
        }

        internal static string DiffOpenDialogAtPosition
        {
            get { return ResourceManager.GetString("DiffOpenDialogAtPosition", Culture); }
        }

        internal static string DiffOpenDialogCentered
        {
            get { return ResourceManager.GetString("DiffOpenDialogCentered", Culture); }
        }

        internal static string DiffOpenDialogPositionX
        {
            get { return ResourceManager.GetString("DiffOpenDialogPositionX", Culture); }
        }

        internal static string DiffOpenDialogPositionY
        {
            get { return ResourceManager.GetString("DiffOpenDialogPositionY", Culture); }
        }

        internal static string DiffOpenModal
        {
            get { return ResourceManager.GetString("DiffOpenModal", Culture); }
        }

        /// <summary>
        /// Like the other Pattern texts, this is returned unformatted. A null result from a missing
        /// key would reach the caller's formatting call as a null format.
        /// </summary>
        internal static string ElementNotInstalled_Pattern
        {
            get { return ResourceManager.GetString("ElementNotInstalled_Pattern", Culture); }
        }

        internal static string ElementType
        {
            get { return ResourceManager.GetString("ElementType", Culture); }
        }

        internal static string ElementType_Desc
        {
            get { return ResourceManager.GetString("ElementType_Desc", Culture); }
        }

        internal static string EnumValueLookupFailed_Error
        {
            get { return ResourceManager.GetString("EnumValueLookupFailed_Error", Culture); }
        }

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

        internal static string ExecuteCommandInput_Name
        {
            get { return ResourceManager.GetString("ExecuteCommandInput_Name", Culture); }
        }

        /// <summary>
        /// The ErrorPattern suffix is part of the key itself. The lookup uses the full name
        /// "ExecuteCommand_TagNotSupported_ErrorPattern".
        /// </summary>
        internal static string ExecuteCommand_TagNotSupported_ErrorPattern
        {
            get { return ResourceManager.GetString("ExecuteCommand_TagNotSupported_ErrorPattern", Culture); }
        }

        internal static string ExpressionPartOfInputVar
        {
            get { return ResourceManager.GetString("ExpressionPartOfInputVar", Culture); }
        }

        internal static string FileTransferActiveVar
        {
            get { return ResourceManager.GetString("FileTransferActiveVar", Culture); }
        }

        internal static string FileTransferDirection
        {
            get { return ResourceManager.GetString("FileTransferDirection", Culture); }
        }

        internal static string FileTransferDirection_PlcToVisu
        {
            get { return ResourceManager.GetString("FileTransferDirection_PlcToVisu", Culture); }
        }

        internal static string FileTransferDirection_VisuToPlc
        {
            get { return ResourceManager.GetString("FileTransferDirection_VisuToPlc", Culture); }
        }

        internal static string FileTransferErrorCodeVar
        {
            get { return ResourceManager.GetString("FileTransferErrorCodeVar", Culture); }
        }

        internal static string FileTransferInput_Description
        {
            get { return ResourceManager.GetString("FileTransferInput_Description", Culture); }
        }

        internal static string FileTransferInput_Name
        {
            get { return ResourceManager.GetString("FileTransferInput_Name", Culture); }
        }

        internal static string FileTransferPlcObjName_File
        {
            get { return ResourceManager.GetString("FileTransferPlcObjName_File", Culture); }
        }

        internal static string FileTransferPlcObjName_Streaming
        {
            get { return ResourceManager.GetString("FileTransferPlcObjName_Streaming", Culture); }
        }

        internal static string FileTransferSuccessfulVar
        {
            get { return ResourceManager.GetString("FileTransferSuccessfulVar", Culture); }
        }

        internal static string FileTransferType
        {
            get { return ResourceManager.GetString("FileTransferType", Culture); }
        }

        internal static string FileTransferType_File
        {
            get { return ResourceManager.GetString("FileTransferType_File", Culture); }
        }

        internal static string FileTransferType_Streaming
        {
            get { return ResourceManager.GetString("FileTransferType_Streaming", Culture); }
        }

        internal static string FirstParam_Title
        {
            get { return ResourceManager.GetString("FirstParam_Title", Culture); }
        }

        internal static string FontColorDescription
        {
            get { return ResourceManager.GetString("FontColorDescription", Culture); }
        }

        internal static string Fontcolor
        {
            get { return ResourceManager.GetString("Fontcolor", Culture); }
        }

        internal static string FrameNotFound_Error
        {
            get { return ResourceManager.GetString("FrameNotFound_Error", Culture); }
        }

        internal static string FrameSelectionInput_Description
        {
            get { return ResourceManager.GetString("FrameSelectionInput_Description", Culture); }
        }

        internal static string FrameSelectionInput_Name
        {
            get { return ResourceManager.GetString("FrameSelectionInput_Name", Culture); }
        }

        internal static string FunctionCallParameter_Error
        {
            get { return ResourceManager.GetString("FunctionCallParameter_Error", Culture); }
        }

        internal static string GroupBoxDefaultName
        {
            get { return ResourceManager.GetString("GroupBoxDefaultName", Culture); }
        }

        /// <summary>
        /// The key keeps the spelling of the property name exactly. Resource lookups by key are not
        /// spelling-corrected, so the resource must use the same spelling.
        /// </summary>
        internal static string HotkeyAmbigous
        {
            get { return ResourceManager.GetString("HotkeyAmbigous", Culture); }
        }

        internal static string HotkeyRaiseMouse_Down
        {
            get { return ResourceManager.GetString("HotkeyRaiseMouse_Down", Culture); }
        }

        internal static string HotkeyRaiseMouse_DownUp
        {
            get { return ResourceManager.GetString("HotkeyRaiseMouse_DownUp", Culture); }
        }

        internal static string HotkeyRaiseMouse_None
        {
            get { return ResourceManager.GetString("HotkeyRaiseMouse_None", Culture); }
        }

        internal static string HotkeyRaiseMouse_Up
        {
            get { return ResourceManager.GetString("HotkeyRaiseMouse_Up", Culture); }
        }

        internal static string IncompatibleAssignmentTypes_Error
        {
            get { return ResourceManager.GetString("IncompatibleAssignmentTypes_Error", Culture); }
        }

        internal static string InputCloseDialog_Description
        {
            get { return ResourceManager.GetString("InputCloseDialog_Description", Culture); }
        }

        internal static string InputCloseDialog_Name
        {
            get { return ResourceManager.GetString("InputCloseDialog_Name", Culture); }
        }

        internal static string InputCommandInconsistent_Warning
        {
            get { return ResourceManager.GetString("InputCommandInconsistent_Warning", Culture); }
        }

        internal static string InputDialog_Result
        {
            get { return ResourceManager.GetString("InputDialog_Result", Culture); }
        }

        internal static string InputOpenDialog_Description
        {
            get { return ResourceManager.GetString("InputOpenDialog_Description", Culture); }
        }

        internal static string InputOpenDialog_Name
        {
            get { return ResourceManager.GetString("InputOpenDialog_Name", Culture); }
        }

        internal static string InputTypeDefault
        {
            get { return ResourceManager.GetString("InputTypeDefault", Culture); }
        }

        internal static string InputTypeEdit
        {
            get { return ResourceManager.GetString("InputTypeEdit", Culture); }
        }

        internal static string InputTypeEditwithLimits
        {
            get { return ResourceManager.GetString("InputTypeEditwithLimits", Culture); }
        }

        internal static string Input_InputBox_PositionHelperTextX
        {
            get { return ResourceManager.GetString("Input_InputBox_PositionHelperTextX", Culture); }
        }

        internal static string Input_InputBox_PositionHelperTextY
        {
            get { return ResourceManager.GetString("Input_InputBox_PositionHelperTextY", Culture); }
        }

        internal static string InputsConfiguration
        {
            get { return ResourceManager.GetString("InputsConfiguration", Culture); }
        }

        internal static string InvalidApplicationConfigured_Error
        {
            get { return ResourceManager.GetString("InvalidApplicationConfigured_Error", Culture); }
        }

        internal static string InvalidArrayDimensions_Message
        {
            get { return ResourceManager.GetString("InvalidArrayDimensions_Message", Culture); }
        }

        internal static string InvalidArrayTypeValue_Error
        {
            get { return ResourceManager.GetString("InvalidArrayTypeValue_Error", Culture); }
        }

        internal static string InvalidArrayType_Error
        {
            get { return ResourceManager.GetString("InvalidArrayType_Error", Culture); }
        }

        internal static string InvalidArrayVariableSyntacticallyWrong_Message
        {
            get { return ResourceManager.GetString("InvalidArrayVariableSyntacticallyWrong_Message", Culture); }
        }

        internal static string InvalidArrayVariable_Message
        {
            get { return ResourceManager.GetString("InvalidArrayVariable_Message", Culture); }
        }

        internal static string InvalidFontSize_Error
        {
            get { return ResourceManager.GetString("InvalidFontSize_Error", Culture); }
        }

        internal static string InvalidFrameElementSelected_Warning
        {
            get { return ResourceManager.GetString("InvalidFrameElementSelected_Warning", Culture); }
        }

        internal static string InvalidFrameSelectionConfig_Warning
        {
            get { return ResourceManager.GetString("InvalidFrameSelectionConfig_Warning", Culture); }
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

        internal static string InvalidResultType_Error
        {
            get { return ResourceManager.GetString("InvalidResultType_Error", Culture); }
        }

        internal static string InvalidScaleFormat_Message
        {
            get { return ResourceManager.GetString("InvalidScaleFormat_Message", Culture); }
        }

        internal static string LabelDefaultName
        {
            get { return ResourceManager.GetString("LabelDefaultName", Culture); }
        }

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

        internal static string LinkedVariableInverted_Text
        {
            get { return ResourceManager.GetString("LinkedVariableInverted_Text", Culture); }
        }

        internal static string LinkedVariable_Text
        {
            get { return ResourceManager.GetString("LinkedVariable_Text", Culture); }
        }

        internal static string LocalApplication_Text
        {
            get { return ResourceManager.GetString("LocalApplication_Text", Culture); }
        }

        internal static string Login
        {
            get { return ResourceManager.GetString("Login", Culture); }
        }

        internal static string Logout
        {
            get { return ResourceManager.GetString("Logout", Culture); }
        }

        internal static string MaxValue
        {
            get { return ResourceManager.GetString("MaxValue", Culture); }
        }

        internal static string MinValue
        {
            get { return ResourceManager.GetString("MinValue", Culture); }
        }

        internal static string MissingResultValues_Warning
        {
            get { return ResourceManager.GetString("MissingResultValues_Warning", Culture); }
        }

        /// <summary>
        /// This is returned unformatted for the caller to fill. It sits next to
        /// ModifyingGlobalTextListFailed_Pattern as a separate key.
        /// </summary>
        internal static string ModifyingGlobalImagePoolFailed_Pattern
        {
            get { return ResourceManager.GetString("ModifyingGlobalImagePoolFailed_Pattern", Culture); }
        }

        internal static string ModifyingGlobalTextListFailed_Pattern
        {
            get { return ResourceManager.GetString("ModifyingGlobalTextListFailed_Pattern", Culture); }
        }

        internal static string MonitoringAttributeMissing
        {
            get { return ResourceManager.GetString("MonitoringAttributeMissing", Culture); }
        }

        internal static string MultiSelectionDialogNoGuid_Error
        {
            get { return ResourceManager.GetString("MultiSelectionDialogNoGuid_Error", Culture); }
        }

        internal static string MultiSelectionDialogTypeNoIObjectFactory_Error
        {
            get { return ResourceManager.GetString("MultiSelectionDialogTypeNoIObjectFactory_Error", Culture); }
        }

        internal static string MultiSelectionDialogTypeNoIObject_Error
        {
            get { return ResourceManager.GetString("MultiSelectionDialogTypeNoIObject_Error", Culture); }
        }

        internal static string MultiSelectionDialogTypeNotFound_Error
        {
            get { return ResourceManager.GetString("MultiSelectionDialogTypeNotFound_Error", Culture); }
        }

        internal static string NavigateURL_Name
        {
            get { return ResourceManager.GetString("NavigateURL_Name", Culture); }
        }

        internal static string NoAdditionalRuntimeBufferForNMilliseconds_Warning
        {
            get { return ResourceManager.GetString("NoAdditionalRuntimeBufferForNMilliseconds_Warning", Culture); }
        }

        internal static string NoAssignmentStatement_Error
        {
            get { return ResourceManager.GetString("NoAssignmentStatement_Error", Culture); }
        }

        internal static string NoConstantValue_Error
        {
            get { return ResourceManager.GetString("NoConstantValue_Error", Culture); }
        }

        internal static string NoDataArray_Color_Error
        {
            get { return ResourceManager.GetString("NoDataArray_Color_Error", Culture); }
        }

        internal static string NoDialogConfigured
        {
            get { return ResourceManager.GetString("NoDialogConfigured", Culture); }
        }

        internal static string NoGuid_Error
        {
            get { return ResourceManager.GetString("NoGuid_Error", Culture); }
        }

        internal static string NoIComplexPropertyChangeListener_Message
        {
            get { return ResourceManager.GetString("NoIComplexPropertyChangeListener_Message", Culture); }
        }

        internal static string NoIDynamicEnumMemberVisibilityChecker_Message
        {
            get { return ResourceManager.GetString("NoIDynamicEnumMemberVisibilityChecker_Message", Culture); }
        }

        internal static string NoIPropertyViewEditorFactory_Message
        {
            get { return ResourceManager.GetString("NoIPropertyViewEditorFactory_Message", Culture); }
        }

        internal static string NoIPropertyViewRendererFactory_Message
        {
            get { return ResourceManager.GetString("NoIPropertyViewRendererFactory_Message", Culture); }
        }

        internal static string NoIVisualElemDelegate_Message
        {
            get { return ResourceManager.GetString("NoIVisualElemDelegate_Message", Culture); }
        }

        internal static string NoIVisualisationIECFrameAccess_Error
        {
            get { return ResourceManager.GetString("NoIVisualisationIECFrameAccess_Error", Culture); }
        }

        internal static string NoInitialValue_Error
        {
            get { return ResourceManager.GetString("NoInitialValue_Error", Culture); }
        }

        internal static string NoInputVariableConfigured
        {
            get { return ResourceManager.GetString("NoInputVariableConfigured", Culture); }
        }

        internal static string NoMonospacedFont_Error
        {
            get { return ResourceManager.GetString("NoMonospacedFont_Error", Culture); }
        }

        internal static string NoProgramConfigured_Warning
        {
            get { return ResourceManager.GetString("NoProgramConfigured_Warning", Culture); }
        }

        internal static string NoRecipeConfigured_Warning
        {
            get { return ResourceManager.GetString("NoRecipeConfigured_Warning", Culture); }
        }

        internal static string NoRecipeDefinitionConfigured_Warning
        {
            get { return ResourceManager.GetString("NoRecipeDefinitionConfigured_Warning", Culture); }
        }

        internal static string NoRecipesInPlc_Warning
        {
            get { return ResourceManager.GetString("NoRecipesInPlc_Warning", Culture); }
        }

        internal static string NoSelectionColor_Color_Error
        {
            get { return ResourceManager.GetString("NoSelectionColor_Color_Error", Culture); }
        }

        internal static string NoTaskDefined
        {
            get { return ResourceManager.GetString("NoTaskDefined", Culture); }
        }

        internal static string NoTracesAvailable
        {
            get { return ResourceManager.GetString("NoTracesAvailable", Culture); }
        }

        internal static string NoURLConfigured_Warning
        {
            get { return ResourceManager.GetString("NoURLConfigured_Warning", Culture); }
        }

        internal static string NoValidApplication_Error
        {
            get { return ResourceManager.GetString("NoValidApplication_Error", Culture); }
        }

        internal static string NoValidAssignmentStatement_Error
        {
            get { return ResourceManager.GetString("NoValidAssignmentStatement_Error", Culture); }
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

        /// <summary>
        /// This is returned as stored. Any version text the message refers to is supplied by the
        /// caller.
        /// </summary>
        internal static string OldLibraryVersionWithVersion_Pattern
        {
            get { return ResourceManager.GetString("OldLibraryVersionWithVersion_Pattern", Culture); }
        }

        /// <summary>
        /// This is a bare stored text like the other Pattern entries. Combining it with values is
        /// left to the caller.
        /// </summary>
        internal static string Parameter_Pattern
        {
            get { return ResourceManager.GetString("Parameter_Pattern", Culture); }
        }

        internal static string Password
        {
            get { return ResourceManager.GetString("Password", Culture); }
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

        internal static string PropertyNodeHotkeyEvents_Description
        {
            get { return ResourceManager.GetString("PropertyNodeHotkeyEvents_Description", Culture); }
        }

        internal static string PropertyNodeHotkeyEvents_Name
        {
            get { return ResourceManager.GetString("PropertyNodeHotkeyEvents_Name", Culture); }
        }

        internal static string PropertyNodeHotkey_Description
        {
            get { return ResourceManager.GetString("PropertyNodeHotkey_Description", Culture); }
        }

        internal static string PropertyNodeHotkey_Name
        {
            get { return ResourceManager.GetString("PropertyNodeHotkey_Name", Culture); }
        }

        internal static string PropertyNodeInputHotkeys_Description
        {
            get { return ResourceManager.GetString("PropertyNodeInputHotkeys_Description", Culture); }
        }

        internal static string PropertyNodeInputHotkeys_Name
        {
            get { return ResourceManager.GetString("PropertyNodeInputHotkeys_Name", Culture); }
        }

        internal static string PropertyNodeInput_Description
        {
            get { return ResourceManager.GetString("PropertyNodeInput_Description", Culture); }
        }

        internal static string PropertyTree_ElementName_Description
        {
            get { return ResourceManager.GetString("PropertyTree_ElementName_Description", Culture); }
        }

        internal static string PropertyTree_ElementName_Name
        {
            get { return ResourceManager.GetString("PropertyTree_ElementName_Name", Culture); }
        }

        internal static string PropertyTree_ElementTextID_Description
        {
            get { return ResourceManager.GetString("PropertyTree_ElementTextID_Description", Culture); }
        }

        internal static string PropertyTree_ElementTextID_Name
        {
            get { return ResourceManager.GetString("PropertyTree_ElementTextID_Name", Culture); }
        }

        internal static string PropertyTree_ElementTooltipID_Description
        {
            get { return ResourceManager.GetString("PropertyTree_ElementTooltipID_Description", Culture); }
        }

        internal static string PropertyTree_ElementTooltipID_Name
        {
            get { return ResourceManager.GetString("PropertyTree_ElementTooltipID_Name", Culture); }
        }

        internal static string PropertyTree_StaticOptimized_Description
        {
            get { return ResourceManager.GetString("PropertyTree_StaticOptimized_Description", Culture); }
        }

        internal static string PropertyTree_StaticOptimized_Name
        {
            get { return ResourceManager.GetString("PropertyTree_StaticOptimized_Name", Culture); }
        }

        internal static string RadioButtonDefaultName
        {
            get { return ResourceManager.GetString("RadioButtonDefaultName", Culture); }
        }

        internal static string Result
        {
            get { return ResourceManager.GetString("Result", Culture); }
        }

        internal static string ResultUse_Label
        {
            get { return ResourceManager.GetString("ResultUse_Label", Culture); }
        }

        internal static string ResultValue_Label
        {
            get { return ResourceManager.GetString("ResultValue_Label", Culture); }
        }

        internal static string ResultValuesOrphans_Warning
        {
            get { return ResourceManager.GetString("ResultValuesOrphans_Warning", Culture); }
        }

        internal static string ReturnValues
        {
            get { return ResourceManager.GetString("ReturnValues", Culture); }
        }

        internal static string ReverseArrayBoundsException_Message
        {
            get { return ResourceManager.GetString("ReverseArrayBoundsException_Message", Culture); }
        }

        internal static string STSnippetInput_Name
        {
            get { return ResourceManager.GetString("STSnippetInput_Name", Culture); }
        }

        internal static string SecondParam_Title
        {
            get { return ResourceManager.GetString("SecondParam_Title", Culture); }
        }

        internal static string StartAngleLessEndAngle_Message
        {
            get { return ResourceManager.GetString("StartAngleLessEndAngle_Message", Culture); }
        }

        internal static string TaskNotDefined
        {
            get { return ResourceManager.GetString("TaskNotDefined", Culture); }
        }

        /// <summary>
        /// The key includes the "_1" suffix exactly as the property name does.
        /// </summary>
        internal static string TaskNotFound_1
        {
            get { return ResourceManager.GetString("TaskNotFound_1", Culture); }
        }

        internal static string TextOutputVariable
        {
            get { return ResourceManager.GetString("TextOutputVariable", Culture); }
        }

        internal static string ToggleVarInput_Name
        {
            get { return ResourceManager.GetString("ToggleVarInput_Name", Culture); }
        }

        internal static string TraceAdditionalYAxisWithoutDescription_Error
        {
            get { return ResourceManager.GetString("TraceAdditionalYAxisWithoutDescription_Error", Culture); }
        }

        internal static string TraceAppearanceEdit_Text
        {
            get { return ResourceManager.GetString("TraceAppearanceEdit_Text", Culture); }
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

        internal static string Transparency
        {
            get { return ResourceManager.GetString("Transparency", Culture); }
        }

        internal static string Transparency_Desc
        {
            get { return ResourceManager.GetString("Transparency_Desc", Culture); }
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

        internal static string TrendInvalidCycleStep0_Error
        {
            get { return ResourceManager.GetString("TrendInvalidCycleStep0_Error", Culture); }
        }

        internal static string TrendInvalidCycleStepTooBig_Error
        {
            get { return ResourceManager.GetString("TrendInvalidCycleStepTooBig_Error", Culture); }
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

        /// <summary>
        /// This key is the single word "Type". The lookup does not depend on any member that has
        /// the same name in other classes.
        /// </summary>
        internal static string Type
        {
            get { return ResourceManager.GetString("Type", Culture); }
        }

        internal static string TypeEvaluationError
        {
            get { return ResourceManager.GetString("TypeEvaluationError", Culture); }
        }

        /// <summary>
        /// This is read from an embedded manifest resource, not through ResourceManager, so Culture
        /// has no effect on it. Each get opens the stream, builds a new Icon and converts it to a
        /// new Bitmap. Callers therefore get a separate Bitmap on every read.
        /// GetManifestResourceStream returns null when no resource has that exact full name.
        /// </summary>
        internal static System.Drawing.Bitmap UnitConversion_Editor
        {
            get { return new System.Drawing.Icon(typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.VisualElem.Resources.UnitConversion_Editor.ico")).ToBitmap(); }
        }

        /// <summary>
        /// This lookup goes back to ResourceManager, so the Culture rules above apply again from
        /// here to the end of the class.
        /// </summary>
        internal static string UnknownFontName_Error
        {
            get { return ResourceManager.GetString("UnknownFontName_Error", Culture); }
        }

        internal static string UnknownTraceParameter
        {
            get { return ResourceManager.GetString("UnknownTraceParameter", Culture); }
        }

        internal static string UnknownUserDefinedTypeException_Message
        {
            get { return ResourceManager.GetString("UnknownUserDefinedTypeException_Message", Culture); }
        }

        internal static string UnsupportedBaseTypeException_Message
        {
            get { return ResourceManager.GetString("UnsupportedBaseTypeException_Message", Culture); }
        }

        internal static string UserMgmt_Description
        {
            get { return ResourceManager.GetString("UserMgmt_Description", Culture); }
        }

        internal static string Variable
        {
            get { return ResourceManager.GetString("Variable", Culture); }
        }

        internal static string VisuElementInstances
        {
            get { return ResourceManager.GetString("VisuElementInstances", Culture); }
        }

        /// <summary>
        /// This is returned unformatted. Combining it with values is done by the caller.
        /// </summary>
        internal static string VisuNotExistingPattern
        {
            get { return ResourceManager.GetString("VisuNotExistingPattern", Culture); }
        }

        /// <summary>
        /// This is another Pattern text returned as stored. Substitution, if any, happens outside
        /// this class.
        /// </summary>
        internal static string VisuNotInstantiatedOnPlcPattern
        {
            get { return ResourceManager.GetString("VisuNotInstantiatedOnPlcPattern", Culture); }
        }

        internal static string VisuUserMgmt_Description
        {
            get { return ResourceManager.GetString("VisuUserMgmt_Description", Culture); }
        }

        internal static string VisuUserMgmt_Name
        {
            get { return ResourceManager.GetString("VisuUserMgmt_Name", Culture); }
        }

        /// <summary>
        /// This is the last text of the class. It uses the same lookup as all the others, with the
        /// property name as the key and Culture as set or the UI culture when null.
        /// </summary>
        internal static string Warning_UserMgmtDeleted
        {
            get { return ResourceManager.GetString("Warning_UserMgmtDeleted", Culture); }
        }
    }
}
