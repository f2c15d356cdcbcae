// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStrings
    {
        string AccessRights { get; }

        string Category_Standard { get; }

        string UserMgmt_Description { get; }

        string PropertyNodeInput_Description { get; }

        string InputsConfiguration { get; }

        string PropertyTree_ElementTooltipID_Description { get; }

        string PropertyTree_ElementTooltipID_Name { get; }

        string PropertyTree_ElementTextID_Description { get; }

        string PropertyTree_ElementTextID_Name { get; }

        string PropertyTree_StaticOptimized_Description { get; }

        string PropertyTree_StaticOptimized_Name { get; }

        string PropertyTree_ElementName_Description { get; }

        string PropertyTree_ElementName_Name { get; }

        string ElementType_Desc { get; }

        string ElementType { get; }

        string ResultValuesOrphans_Warning { get; }

        string MissingResultValues_Warning { get; }

        string InputOpenDialog_Name { get; }

        object DialogToOpenNotFound_Error { get; }

        string OldLibraryVersionWithVersion_Pattern { get; }

        object DialogNotInstantiatedOnPlcPattern { get; }

        string NoDialogConfigured { get; }

        string ResolutionInfoLibraryMapping { get; }

        object ErrNegativeValue { get; }

        object ErrNotAligned { get; }

        object ErrNoValidInteger { get; }

        object UpdatingElementError_Pattern { get; }

        object InvalidVariableTypeVarExisting_ErrorPattern { get; }

        object InvalidVariableTypeVarNotExisting_ErrorPattern { get; }

        object WrongDataType_Error { get; }

        object InvalidLimits_Error { get; }

        object Recipes_VariableDuplicate_Warning { get; }

        object NoDataServerSupportDueToDsLibs_Warning { get; }

        object NoDataServerSupport_Warning { get; }

        string RecipeDefinitionNameTooLong_Error { get; }

        object NoValidGuid { get; }

        object NoDataSourceExtensionProvider { get; }

        string ConnectedApplicationNotExistingWithoutResult { get; }

        object NoIComplexPropertyChangeListener_Message { get; }

        object NoIVisualElemDelegate_Message { get; }

        string MIO_TreePositionText { get; }

        string ChangeLanguageInput_Name { get; }

        string ToggleVarInput_Name { get; }

        object NoInputVariableConfigured { get; }

        string TextListEnumConversionUpdateVisu_Text { get; }

        object NoRecipeConfigured_Warning { get; }

        object NoRecipeDefinitionConfigured_Warning { get; }

        object NoRecipesInPlc_Warning { get; }

        object ExecuteCommand_TagNotSupported_ErrorPattern { get; }

        object NoURLConfigured_Warning { get; }

        object NoProgramConfigured_Warning { get; }

        object NavigateURL_Name { get; }

        object Editor_MDecl_PositionFormat_2 { get; }

        object WrongLibraryVersion_Error { get; }

        object LibNotAvailable_Error { get; }

        object SeparatorInComment_Error { get; }

        object SeparatorInName_Error { get; }

        string RecipeManObject_Name { get; }

        string VisuUserMgmt_Name { get; }

        string Warning_UserMgmtDeleted { get; }

        string ChangeVisu_Name { get; }

        object VisuNotInstantiatedOnPlcPattern { get; }

        object VisuNotExistingPattern { get; }

        object Err_LoadPlugins_IdenticalPrefixes { get; }

        string DirectChildOfPlcOrAddress { get; }

        string DirectChildOfAddress { get; }

        string DirectChildOfPlc { get; }

        string LoginUsingRuntimeCredentials_Text { get; }

        string LoginUsingCredentials_Text { get; }

        string ExactlyFoundDevice { get; }

        string FirstFoundDevice { get; }

        object NWLWarnSemanticsChange { get; }

        object RepairCommand_Name { get; }

        object NWLErrInconsistencyDetected { get; }

        string NWLStatement { get; }

        string NWLBranch { get; }

        string NWLAssignment { get; }

        object NWLEnEnoAssignment { get; }

        string NWLBox { get; }

        string NWLMethod { get; }

        string NWLAction { get; }

        string NWLProgram { get; }

        string NWLFunction { get; }

        string NWLOperator { get; }

        string NWLFunctionBlock { get; }

        string NWLOperand { get; }

        object ErrOffsetOutsideStaticArea { get; }

        object ErrSegmentsOverlap { get; }

        string ErrStaticAreaNotDefined { get; }

        object ErrSegmentConfigInvalid { get; }

        object GuidIsNoApplication { get; }

        string InvalidReplacePosition { get; }

        object Default { get; }

        object ID { get; }

        string SkippingEmptyLanguageName { get; }

        string SkippingDuplicateLanguageName { get; }

        string Persist_Prod_Semicolon { get; }

        string Persist_Prod_DefinitionName { get; }

        object Persist_UnexpectedId_2 { get; }

        string Persist_Prod_ChannelInstanceName { get; }

        object Persist_UnexpectedToken_1 { get; }

        object ElementNotInstalled_Pattern { get; }

        string GatewayNotConnected { get; }

        string SavingPersistentValues { get; }

        string OverwritePersistentVariables { get; }

        object AmbiguousPersistantVarsList { get; }

        string DataServer_notSupportedAnyMore { get; }

        object Act_Add_POU_To_Task_1 { get; }

        object Act_Remove_POU_From_Task_1 { get; }

        string STSnippetInput_Name { get; }

        string TypeEvaluationError { get; }

        string IncompatibleAssignmentTypes_Error { get; }

        string FunctionCallParameter_Error { get; }

        string NoAssignmentStatement_Error { get; }

        string NoValidAssignmentStatement_Error { get; }

        object GroupBoxDefaultName { get; }

        object RadioButtonDefaultName { get; }

        object CheckboxDefaultName { get; }

        object LabelDefaultName { get; }

        string FrameSelectionInput_Name { get; }

        string NoIVisualisationIECFrameAccess_Error { get; }

        string FrameNotFound_Error { get; }

        object InvalidFrameSelectionConfig_Warning { get; }

        object InvalidFrameElementSelected_Warning { get; }

        object Pos_Trace_Var_2 { get; }

        string Pos_Values_After_T { get; }

        string Pos_Values { get; }

        object Pos_Trigger_Level_1 { get; }

        object Pos_Trigger_1 { get; }

        string Pos_Timestamps { get; }

        string Pos_Task { get; }

        object Pos_RecordCondition_1 { get; }

        string Pos_Declare { get; }

        string Pos_CycleToLeave { get; }

        string Pos_BufferSize { get; }

        object VisuTraceDoesNotSupportParameters { get; }

        string InvalidTraceVariable { get; }

        object RecordConditionContainsPointerDeRef { get; }

        object TriggerIsPointerDeRef { get; }

        string TriggerLevelRequired { get; }

        string BufferSizeTooBig { get; }

        object InvalidTraceVariablePropAndBit { get; }

        string InvalidTriggerVariable { get; }

        object TaskNotDefined_1 { get; }

        object InvalidTriggerVariablePropAndBit { get; }

        string ConnectedApplicationNotExisting { get; }

        string AppNotCompiled_SuffixEditor { get; }

        object AppNotCompiled_Error { get; }

        string StandardPLC_DSP_Typename { get; }

        string Symbolic_Refresh_CompileErrors { get; }

        object Prompt_Symbolic_CompileForRefresh { get; }

        string StandardSymbolic_DSP_Typename { get; }

        string InputCommandInconsistent_Warning { get; }

        string ExecuteCommandInput_Name { get; }

        string LibraryIsNotAnInterfaceLibraryAnyMore { get; }

        object FolderDoesNotAppearToBeARepository { get; }
    }
}
