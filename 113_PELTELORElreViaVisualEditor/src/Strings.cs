// The texts of the visualization editor,
// from the resource set "PELTELOR.ElreVia.VisualEditor.Strings".
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Holds only static members; the implicit constructor is never needed to read a text. Each
    /// property does a fresh lookup on every read and keeps no copy, so a text read after Culture
    /// changes comes from the newly chosen culture. The entries below are sorted by key in ordinal
    /// order, with uppercase before lowercase and underscore after letters. For example,
    /// "ElementNotInstalled_Pattern" comes before "Elementlist_Configuration", and
    /// "NoVisualizationManagerFound" comes before "None". Keeping that order makes a new key easy
    /// to place and a duplicate easy to spot.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read, then holds the one manager that every
        /// later lookup of this class shares.
        /// </summary>
        private static ResourceManager s_resourceManager;

        /// <summary>
        /// Builds the manager lazily from the resource set embedded in the assembly that contains
        /// Strings. The base name passed here has to match that embedded resource's full name. If
        /// it does not, ResourceManager.GetString throws MissingManifestResourceException at the
        /// first lookup rather than returning null.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Only the first read takes this branch; every later read returns the same stored
                // instance, so all properties share one resource cache.
                if (null == s_resourceManager)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.VisualEditor.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Null until set. With a null culture, ResourceManager.GetString uses the calling thread's
        /// current UI culture at each lookup. Because this property is static, setting it changes
        /// the language of every text below for the whole process. A culture without its own
        /// satellite resources falls back through its parent cultures to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property below passes a literal key to GetString, not its own name. Renaming a
        /// property leaves the lookup unchanged, but the literal still has to match an entry in the
        /// resource file. A key found in no culture's resources, the neutral ones included, makes
        /// the getter return null instead of throwing.
        /// </summary>
        internal static string AcknowledgeAllVisible_Text
        {
            get { return ResourceManager.GetString("AcknowledgeAllVisible_Text", Culture); }
        }

        internal static string AcknowledgeSelected_Text
        {
            get { return ResourceManager.GetString("AcknowledgeSelected_Text", Culture); }
        }

        /// <summary>
        /// The Description, Name and Tooltip texts of a command are three separate keys. A missing
        /// one yields null on its own, while the other two still resolve.
        /// </summary>
        internal static string ActivateKeyboardUsageCommand_Description
        {
            get { return ResourceManager.GetString("ActivateKeyboardUsageCommand_Description", Culture); }
        }

        internal static string ActivateKeyboardUsageCommand_Name
        {
            get { return ResourceManager.GetString("ActivateKeyboardUsageCommand_Name", Culture); }
        }

        internal static string ActivateKeyboardUsageCommand_Tooltip
        {
            get { return ResourceManager.GetString("ActivateKeyboardUsageCommand_Tooltip", Culture); }
        }

        /// <summary>
        /// The column titles and the name of the same wizard are separate entries. Changing one
        /// text in the resources leaves the others as they are.
        /// </summary>
        internal static string AlarmTableWizardActionColumn_Title
        {
            get { return ResourceManager.GetString("AlarmTableWizardActionColumn_Title", Culture); }
        }

        internal static string AlarmTableWizardVariableColumn_Title
        {
            get { return ResourceManager.GetString("AlarmTableWizardVariableColumn_Title", Culture); }
        }

        internal static string AlarmTableWizard_Name
        {
            get { return ResourceManager.GetString("AlarmTableWizard_Name", Culture); }
        }

        /// <summary>
        /// Like every getter here, this returns the raw resource text, with nothing filled in or
        /// formatted. Any placeholders in it stay for the caller to fill.
        /// </summary>
        internal static string AutomaticUpdateFailedDueToModificationProblem
        {
            get { return ResourceManager.GetString("AutomaticUpdateFailedDueToModificationProblem", Culture); }
        }

        internal static string CheckingReferencesOfChangedVisualization
        {
            get { return ResourceManager.GetString("CheckingReferencesOfChangedVisualization", Culture); }
        }

        internal static string DateRangeSelector_Text
        {
            get { return ResourceManager.GetString("DateRangeSelector_Text", Culture); }
        }

        /// <summary>
        /// The Diff_ entries sort among themselves by the text after the prefix.
        /// "Diff_BackgroundColor" comes before "Diff_CannotCompareNotInstalled" because B sorts
        /// before C.
        /// </summary>
        internal static string Diff_BackgroundColor
        {
            get { return ResourceManager.GetString("Diff_BackgroundColor", Culture); }
        }

        internal static string Diff_CannotCompareNotInstalled
        {
            get { return ResourceManager.GetString("Diff_CannotCompareNotInstalled", Culture); }
        }

        internal static string Diff_CannotCompareWithoutVisuProfile
        {
            get { return ResourceManager.GetString("Diff_CannotCompareWithoutVisuProfile", Culture); }
        }

        internal static string Diff_Hotkeys
        {
            get { return ResourceManager.GetString("Diff_Hotkeys", Culture); }
        }

        internal static string Diff_Interface
        {
            get { return ResourceManager.GetString("Diff_Interface", Culture); }
        }

        internal static string Diff_NamedBackgroundColor
        {
            get { return ResourceManager.GetString("Diff_NamedBackgroundColor", Culture); }
        }

        internal static string Diff_UseBackgroundColor
        {
            get { return ResourceManager.GetString("Diff_UseBackgroundColor", Culture); }
        }

        internal static string Diff_VisualElementList
        {
            get { return ResourceManager.GetString("Diff_VisualElementList", Culture); }
        }

        internal static string DuplicateInstanceNameFound_Error
        {
            get { return ResourceManager.GetString("DuplicateInstanceNameFound_Error", Culture); }
        }

        /// <summary>
        /// The ElementLocation_ group holds thirteen keys, from
        /// "ElementLocation_AboveLeftAligned_Text" through "ElementLocation_Undefined_Text". Within
        /// the group, "AboveLeftAligned" sorts before "Above_Text" because 'L' is below '_' in
        /// ordinal order.
        /// </summary>
        internal static string ElementLocation_AboveLeftAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_AboveLeftAligned_Text", Culture); }
        }

        internal static string ElementLocation_AboveRightAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_AboveRightAligned_Text", Culture); }
        }

        internal static string ElementLocation_Above_Text
        {
            get { return ResourceManager.GetString("ElementLocation_Above_Text", Culture); }
        }

        internal static string ElementLocation_BelowLeftAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_BelowLeftAligned_Text", Culture); }
        }

        internal static string ElementLocation_BelowRightAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_BelowRightAligned_Text", Culture); }
        }

        internal static string ElementLocation_Below_Text
        {
            get { return ResourceManager.GetString("ElementLocation_Below_Text", Culture); }
        }

        internal static string ElementLocation_LeftBottomAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_LeftBottomAligned_Text", Culture); }
        }

        internal static string ElementLocation_LeftTopAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_LeftTopAligned_Text", Culture); }
        }

        internal static string ElementLocation_Left_Text
        {
            get { return ResourceManager.GetString("ElementLocation_Left_Text", Culture); }
        }

        internal static string ElementLocation_RightBottomAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_RightBottomAligned_Text", Culture); }
        }

        internal static string ElementLocation_RightTopAligned_Text
        {
            get { return ResourceManager.GetString("ElementLocation_RightTopAligned_Text", Culture); }
        }

        internal static string ElementLocation_Right_Text
        {
            get { return ResourceManager.GetString("ElementLocation_Right_Text", Culture); }
        }

        internal static string ElementLocation_Undefined_Text
        {
            get { return ResourceManager.GetString("ElementLocation_Undefined_Text", Culture); }
        }

        /// <summary>
        /// The text is returned exactly as stored in the resources. A key ending in _Pattern gets
        /// no special handling here, so any formatting happens at the call site.
        /// </summary>
        internal static string ElementNotInstalled_Pattern
        {
            get { return ResourceManager.GetString("ElementNotInstalled_Pattern", Culture); }
        }

        /// <summary>
        /// The lowercase 'l' after "Element" is why this entry follows
        /// "ElementNotInstalled_Pattern" and not the reverse. Uppercase 'N' has the lower code.
        /// </summary>
        internal static string Elementlist_Configuration
        {
            get { return ResourceManager.GetString("Elementlist_Configuration", Culture); }
        }

        internal static string EmptyInstanceNameFound_Error
        {
            get { return ResourceManager.GetString("EmptyInstanceNameFound_Error", Culture); }
        }

        internal static string Filename_Text
        {
            get { return ResourceManager.GetString("Filename_Text", Culture); }
        }

        internal static string FrameSelectionFilterHint
        {
            get { return ResourceManager.GetString("FrameSelectionFilterHint", Culture); }
        }

        internal static string FreezeScrollingPosition_Text
        {
            get { return ResourceManager.GetString("FreezeScrollingPosition_Text", Culture); }
        }

        internal static string GroupElement
        {
            get { return ResourceManager.GetString("GroupElement", Culture); }
        }

        internal static string GroupVisualElements_Description
        {
            get { return ResourceManager.GetString("GroupVisualElements_Description", Culture); }
        }

        internal static string GroupVisualElements_Name
        {
            get { return ResourceManager.GetString("GroupVisualElements_Name", Culture); }
        }

        internal static string History_Text
        {
            get { return ResourceManager.GetString("History_Text", Culture); }
        }

        internal static string Hotkey_Configuration
        {
            get { return ResourceManager.GetString("Hotkey_Configuration", Culture); }
        }

        internal static string InsertTrendRecordingObjectsInRemoteApplication_Message
        {
            get { return ResourceManager.GetString("InsertTrendRecordingObjectsInRemoteApplication_Message", Culture); }
        }

        /// <summary>
        /// "IntegratedVisuNotPossible_Error" sorts before the "IntegratedVisu_" entries because 'N'
        /// comes before '_' in ordinal order.
        /// </summary>
        internal static string IntegratedVisuNotPossible_Error
        {
            get { return ResourceManager.GetString("IntegratedVisuNotPossible_Error", Culture); }
        }

        internal static string IntegratedVisu_AccessTypeMissing
        {
            get { return ResourceManager.GetString("IntegratedVisu_AccessTypeMissing", Culture); }
        }

        internal static string IntegratedVisu_AccessTypeNoEmptyConstructor
        {
            get { return ResourceManager.GetString("IntegratedVisu_AccessTypeNoEmptyConstructor", Culture); }
        }

        internal static string IntegratedVisu_AccessingAssemblyNoVisualizationProfile
        {
            get { return ResourceManager.GetString("IntegratedVisu_AccessingAssemblyNoVisualizationProfile", Culture); }
        }

        internal static string IntegratedVisu_AccessingAssemblyVisualizationProfileNotInstalled
        {
            get { return ResourceManager.GetString("IntegratedVisu_AccessingAssemblyVisualizationProfileNotInstalled", Culture); }
        }

        internal static string InvalidPrintfExpression_Error
        {
            get { return ResourceManager.GetString("InvalidPrintfExpression_Error", Culture); }
        }

        internal static string InvalidVariableType_Error
        {
            get { return ResourceManager.GetString("InvalidVariableType_Error", Culture); }
        }

        /// <summary>
        /// The string comes straight from the resources, whatever version numbers a caller may
        /// later put into it.
        /// </summary>
        internal static string InvalidVisuElemReposVersion_Pattern
        {
            get { return ResourceManager.GetString("InvalidVisuElemReposVersion_Pattern", Culture); }
        }

        internal static string IsRegistered_Error_InvalidIecId
        {
            get { return ResourceManager.GetString("IsRegistered_Error_InvalidIecId", Culture); }
        }

        internal static string IsRegistered_Error_UnknownExternId
        {
            get { return ResourceManager.GetString("IsRegistered_Error_UnknownExternId", Culture); }
        }

        internal static string LegendDisplayer_Text
        {
            get { return ResourceManager.GetString("LegendDisplayer_Text", Culture); }
        }

        internal static string MouseInputAction_Name
        {
            get { return ResourceManager.GetString("MouseInputAction_Name", Culture); }
        }

        internal static string NoDateRangeSelector_Warning
        {
            get { return ResourceManager.GetString("NoDateRangeSelector_Warning", Culture); }
        }

        internal static string NoGeneratedAssemblyWithinProfile
        {
            get { return ResourceManager.GetString("NoGeneratedAssemblyWithinProfile", Culture); }
        }

        internal static string NoIInitialValueProvider_Error
        {
            get { return ResourceManager.GetString("NoIInitialValueProvider_Error", Culture); }
        }

        internal static string NoOfflinePaintingVisuProfile_Error
        {
            get { return ResourceManager.GetString("NoOfflinePaintingVisuProfile_Error", Culture); }
        }

        internal static string NoVisualizationManagerFound
        {
            get { return ResourceManager.GetString("NoVisualizationManagerFound", Culture); }
        }

        /// <summary>
        /// The key is the word "None", so this property returns the localized entry of that name,
        /// not null or an empty string. It returns null only when the entry is missing.
        /// </summary>
        internal static string None
        {
            get { return ResourceManager.GetString("None", Culture); }
        }

        internal static string NotSupportedForTargetVisuLight_Error
        {
            get { return ResourceManager.GetString("NotSupportedForTargetVisuLight_Error", Culture); }
        }

        internal static string OverlappingLocations_Error
        {
            get { return ResourceManager.GetString("OverlappingLocations_Error", Culture); }
        }

        /// <summary>
        /// Like the other texts, these two are looked up anew on each read, so a Culture change
        /// between reads gives each one in the new language.
        /// </summary>
        internal static string PreviousVars
        {
            get { return ResourceManager.GetString("PreviousVars", Culture); }
        }

        internal static string RecentVars
        {
            get { return ResourceManager.GetString("RecentVars", Culture); }
        }

        internal static string Registration_Error_Unknown
        {
            get { return ResourceManager.GetString("Registration_Error_Unknown", Culture); }
        }

        internal static string RemoveNotSupportedTargetVisuLightProperties_Description
        {
            get { return ResourceManager.GetString("RemoveNotSupportedTargetVisuLightProperties_Description", Culture); }
        }

        internal static string RemoveNotSupportedTargetVisuLightProperties_Name
        {
            get { return ResourceManager.GetString("RemoveNotSupportedTargetVisuLightProperties_Name", Culture); }
        }

        /// <summary>
        /// Each trace element command has its own Name, Description and Tooltip keys. The "All" and
        /// single variants do not share entries, so each needs its own translation.
        /// </summary>
        internal static string ReplaceAllTraceElementsCommand_Description
        {
            get { return ResourceManager.GetString("ReplaceAllTraceElementsCommand_Description", Culture); }
        }

        internal static string ReplaceAllTraceElementsCommand_Name
        {
            get { return ResourceManager.GetString("ReplaceAllTraceElementsCommand_Name", Culture); }
        }

        internal static string ReplaceAllTraceElementsCommand_Tooltip
        {
            get { return ResourceManager.GetString("ReplaceAllTraceElementsCommand_Tooltip", Culture); }
        }

        internal static string ReplaceTraceElementCommand_Description
        {
            get { return ResourceManager.GetString("ReplaceTraceElementCommand_Description", Culture); }
        }

        internal static string ReplaceTraceElementCommand_Name
        {
            get { return ResourceManager.GetString("ReplaceTraceElementCommand_Name", Culture); }
        }

        internal static string ReplaceTraceElementCommand_Tooltip
        {
            get { return ResourceManager.GetString("ReplaceTraceElementCommand_Tooltip", Culture); }
        }

        /// <summary>
        /// "ReplaceTraceElementDoneNothing_Text" sorts before "ReplaceTraceElementDone_Text"
        /// because 'N' comes before '_'. "ReplaceTraceElementsDone_Text" follows both because
        /// lowercase 's' comes after uppercase 'D'.
        /// </summary>
        internal static string ReplaceTraceElementDoneNothing_Text
        {
            get { return ResourceManager.GetString("ReplaceTraceElementDoneNothing_Text", Culture); }
        }

        internal static string ReplaceTraceElementDone_Text
        {
            get { return ResourceManager.GetString("ReplaceTraceElementDone_Text", Culture); }
        }

        internal static string ReplaceTraceElementsDone_Text
        {
            get { return ResourceManager.GetString("ReplaceTraceElementsDone_Text", Culture); }
        }

        internal static string ResetTrigger_Text
        {
            get { return ResourceManager.GetString("ResetTrigger_Text", Culture); }
        }

        /// <summary>
        /// The Parent variants sort before the plain "Restore_Text" and "Store_Text" keys because
        /// 'P' comes before '_'.
        /// </summary>
        internal static string RestoreParent_Text
        {
            get { return ResourceManager.GetString("RestoreParent_Text", Culture); }
        }

        internal static string Restore_Text
        {
            get { return ResourceManager.GetString("Restore_Text", Culture); }
        }

        internal static string SingleSelectedFrameNecessary
        {
            get { return ResourceManager.GetString("SingleSelectedFrameNecessary", Culture); }
        }

        internal static string SingleSelectedImageNecessary
        {
            get { return ResourceManager.GetString("SingleSelectedImageNecessary", Culture); }
        }

        internal static string Start_Text
        {
            get { return ResourceManager.GetString("Start_Text", Culture); }
        }

        internal static string Stop_Text
        {
            get { return ResourceManager.GetString("Stop_Text", Culture); }
        }

        internal static string StoreParent_Text
        {
            get { return ResourceManager.GetString("StoreParent_Text", Culture); }
        }

        internal static string Store_Text
        {
            get { return ResourceManager.GetString("Store_Text", Culture); }
        }

        internal static string TimeSelector_Text
        {
            get { return ResourceManager.GetString("TimeSelector_Text", Culture); }
        }

        /// <summary>
        /// The trace and trend entries are separate keys even where their column titles look alike.
        /// A translation set for one wizard does not carry over to the other.
        /// </summary>
        internal static string TraceConfig_Name
        {
            get { return ResourceManager.GetString("TraceConfig_Name", Culture); }
        }

        internal static string TraceWizardControlVariableColumn_Title
        {
            get { return ResourceManager.GetString("TraceWizardControlVariableColumn_Title", Culture); }
        }

        internal static string TraceWizardTypeOfElementToInsertColumn_Title
        {
            get { return ResourceManager.GetString("TraceWizardTypeOfElementToInsertColumn_Title", Culture); }
        }

        internal static string TraceWizardVariableColumn_Title
        {
            get { return ResourceManager.GetString("TraceWizardVariableColumn_Title", Culture); }
        }

        internal static string TraceWizard_Name
        {
            get { return ResourceManager.GetString("TraceWizard_Name", Culture); }
        }

        internal static string TrendConfigAppearance_Name
        {
            get { return ResourceManager.GetString("TrendConfigAppearance_Name", Culture); }
        }

        internal static string TrendConfigTrendRecording_Name
        {
            get { return ResourceManager.GetString("TrendConfigTrendRecording_Name", Culture); }
        }

        internal static string TrendWizardControlElementColumn_Title
        {
            get { return ResourceManager.GetString("TrendWizardControlElementColumn_Title", Culture); }
        }

        internal static string TrendWizardInstanceNameColumn_Title
        {
            get { return ResourceManager.GetString("TrendWizardInstanceNameColumn_Title", Culture); }
        }

        internal static string TrendWizardLocationColumn_Title
        {
            get { return ResourceManager.GetString("TrendWizardLocationColumn_Title", Culture); }
        }

        internal static string TrendWizardTypeOfElementToInsertColumn_Title
        {
            get { return ResourceManager.GetString("TrendWizardTypeOfElementToInsertColumn_Title", Culture); }
        }

        internal static string TrendWizard_Name
        {
            get { return ResourceManager.GetString("TrendWizard_Name", Culture); }
        }

        internal static string UndefinedLocation_Error
        {
            get { return ResourceManager.GetString("UndefinedLocation_Error", Culture); }
        }

        internal static string UngroupVisualElements_Description
        {
            get { return ResourceManager.GetString("UngroupVisualElements_Description", Culture); }
        }

        internal static string UngroupVisualElements_Name
        {
            get { return ResourceManager.GetString("UngroupVisualElements_Name", Culture); }
        }

        internal static string Unit_Visualizations
        {
            get { return ResourceManager.GetString("Unit_Visualizations", Culture); }
        }

        /// <summary>
        /// "UpdateDataArray_Question" and "UpdateDataArray_Question1" are distinct keys with
        /// independent texts. The trailing digit keeps the second from resolving to the first's
        /// entry.
        /// </summary>
        internal static string UpdateDataArray_Question
        {
            get { return ResourceManager.GetString("UpdateDataArray_Question", Culture); }
        }

        internal static string UpdateDataArray_Question1
        {
            get { return ResourceManager.GetString("UpdateDataArray_Question1", Culture); }
        }

        internal static string UpdateFrameParametersAll_Description
        {
            get { return ResourceManager.GetString("UpdateFrameParametersAll_Description", Culture); }
        }

        internal static string UpdateFrameParametersAll_Name
        {
            get { return ResourceManager.GetString("UpdateFrameParametersAll_Name", Culture); }
        }

        /// <summary>
        /// The three column keys are used exactly as spelled here. Changing a property's spelling
        /// is harmless, but the string literal and the resource entry must keep the same spelling.
        /// </summary>
        internal static string UpdateFrameParametersColum_Parameter
        {
            get { return ResourceManager.GetString("UpdateFrameParametersColum_Parameter", Culture); }
        }

        internal static string UpdateFrameParametersColum_Vartype
        {
            get { return ResourceManager.GetString("UpdateFrameParametersColum_Vartype", Culture); }
        }

        internal static string UpdateFrameParametersColum_Varvalue
        {
            get { return ResourceManager.GetString("UpdateFrameParametersColum_Varvalue", Culture); }
        }

        internal static string UpdateFrameParametersCurrent_Description
        {
            get { return ResourceManager.GetString("UpdateFrameParametersCurrent_Description", Culture); }
        }

        internal static string UpdateFrameParametersCurrent_NamePattern
        {
            get { return ResourceManager.GetString("UpdateFrameParametersCurrent_NamePattern", Culture); }
        }

        internal static string UpdateFrameParameters_Autoupdate_Description
        {
            get { return ResourceManager.GetString("UpdateFrameParameters_Autoupdate_Description", Culture); }
        }

        internal static string UpdateFrameParameters_CurrentVisu_Description
        {
            get { return ResourceManager.GetString("UpdateFrameParameters_CurrentVisu_Description", Culture); }
        }

        /// <summary>
        /// "UpdateFrameParameters_" keys sort after "UpdateFrameParametersColum_" and
        /// "UpdateFrameParametersCurrent_" because '_' comes after uppercase letters.
        /// "UpdateFramesNotSupported" comes later still because lowercase 's' sorts after 'P'.
        /// </summary>
        internal static string UpdateFrameParameters_NothingToDo
        {
            get { return ResourceManager.GetString("UpdateFrameParameters_NothingToDo", Culture); }
        }

        internal static string UpdateFramesNotSupported
        {
            get { return ResourceManager.GetString("UpdateFramesNotSupported", Culture); }
        }

        internal static string UpdatingElementError_Pattern
        {
            get { return ResourceManager.GetString("UpdatingElementError_Pattern", Culture); }
        }

        /// <summary>
        /// The VisuFbElem entries precede "VisualBackground_Name" because uppercase 'F' sorts
        /// before lowercase 'a' in ordinal order.
        /// </summary>
        internal static string VisuFbElemButton_Name
        {
            get { return ResourceManager.GetString("VisuFbElemButton_Name", Culture); }
        }

        internal static string VisuFbElemSimple_Name
        {
            get { return ResourceManager.GetString("VisuFbElemSimple_Name", Culture); }
        }

        internal static string VisuFbElemTextField_Name
        {
            get { return ResourceManager.GetString("VisuFbElemTextField_Name", Culture); }
        }

        internal static string VisualBackground_Name
        {
            get { return ResourceManager.GetString("VisualBackground_Name", Culture); }
        }

        internal static string VisualManagerMissing
        {
            get { return ResourceManager.GetString("VisualManagerMissing", Culture); }
        }

        internal static string VisualShowElementListEditor_Description
        {
            get { return ResourceManager.GetString("VisualShowElementListEditor_Description", Culture); }
        }

        internal static string VisualShowElementListEditor_Name
        {
            get { return ResourceManager.GetString("VisualShowElementListEditor_Name", Culture); }
        }

        internal static string VisualShowHotkeysEditor_Description
        {
            get { return ResourceManager.GetString("VisualShowHotkeysEditor_Description", Culture); }
        }

        internal static string VisualShowHotkeysEditor_Name
        {
            get { return ResourceManager.GetString("VisualShowHotkeysEditor_Name", Culture); }
        }

        internal static string VisualShowInterface_Description
        {
            get { return ResourceManager.GetString("VisualShowInterface_Description", Culture); }
        }

        internal static string VisualShowInterface_Name
        {
            get { return ResourceManager.GetString("VisualShowInterface_Name", Culture); }
        }

        /// <summary>
        /// "VisualStyleNotInstalled" comes before "Visualization_Name" because uppercase 'S' sorts
        /// before lowercase 'i'.
        /// </summary>
        internal static string VisualStyleNotInstalled
        {
            get { return ResourceManager.GetString("VisualStyleNotInstalled", Culture); }
        }

        /// <summary>
        /// This is the last entry in ordinal order, so a new key that sorts after
        /// "Visualization_Name" goes below this property.
        /// </summary>
        internal static string Visualization_Name
        {
            get { return ResourceManager.GetString("Visualization_Name", Culture); }
        }
    }
}
