// The part's Strings resource class: each text the part reads.
namespace PELTELOR.ElreVia.Composer
{
    using System;

    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.Composer.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Act_AddIoMapping_1
        {
            get { return ResourceManager.GetString("Act_AddIoMapping_1", resourceCulture); }
        }

        internal static string Act_Add_POU_To_Task_1
        {
            get { return ResourceManager.GetString("Act_Add_POU_To_Task_1", resourceCulture); }
        }

        internal static string Act_ClearSlotFlags_1
        {
            get { return ResourceManager.GetString("Act_ClearSlotFlags_1", resourceCulture); }
        }

        internal static string Act_CreateToplevelInfo
        {
            get { return ResourceManager.GetString("Act_CreateToplevelInfo", resourceCulture); }
        }

        internal static string Act_RemoveIoMapping_1
        {
            get { return ResourceManager.GetString("Act_RemoveIoMapping_1", resourceCulture); }
        }

        internal static string Act_RemoveParamVal_2
        {
            get { return ResourceManager.GetString("Act_RemoveParamVal_2", resourceCulture); }
        }

        internal static string Act_RemoveTaskInfo_1
        {
            get { return ResourceManager.GetString("Act_RemoveTaskInfo_1", resourceCulture); }
        }

        internal static string Act_RemoveToplevelInfo
        {
            get { return ResourceManager.GetString("Act_RemoveToplevelInfo", resourceCulture); }
        }

        internal static string Act_Remove_POU_From_Task_1
        {
            get { return ResourceManager.GetString("Act_Remove_POU_From_Task_1", resourceCulture); }
        }

        internal static string Act_Reset_Generator_Pipeline
        {
            get { return ResourceManager.GetString("Act_Reset_Generator_Pipeline", resourceCulture); }
        }

        internal static string Act_SetModulePath_1
        {
            get { return ResourceManager.GetString("Act_SetModulePath_1", resourceCulture); }
        }

        internal static string Act_SetParamVal_2
        {
            get { return ResourceManager.GetString("Act_SetParamVal_2", resourceCulture); }
        }

        internal static string Act_SetSlotFlag_1
        {
            get { return ResourceManager.GetString("Act_SetSlotFlag_1", resourceCulture); }
        }

        internal static string Act_Set_Generator_Pipeline
        {
            get { return ResourceManager.GetString("Act_Set_Generator_Pipeline", resourceCulture); }
        }

        internal static string CmdCat_MTree_Desc
        {
            get { return ResourceManager.GetString("CmdCat_MTree_Desc", resourceCulture); }
        }

        internal static string CmdCat_MTree_Name
        {
            get { return ResourceManager.GetString("CmdCat_MTree_Name", resourceCulture); }
        }

        internal static string Cmd_AddModLib_Desc
        {
            get { return ResourceManager.GetString("Cmd_AddModLib_Desc", resourceCulture); }
        }

        internal static string Cmd_AddModLib_Name
        {
            get { return ResourceManager.GetString("Cmd_AddModLib_Name", resourceCulture); }
        }

        internal static string Cmd_AddSubmodule_Desc
        {
            get { return ResourceManager.GetString("Cmd_AddSubmodule_Desc", resourceCulture); }
        }

        internal static string Cmd_AddSubmodule_Name
        {
            get { return ResourceManager.GetString("Cmd_AddSubmodule_Name", resourceCulture); }
        }

        internal static string Cmd_AddToplevel_Desc
        {
            get { return ResourceManager.GetString("Cmd_AddToplevel_Desc", resourceCulture); }
        }

        internal static string Cmd_AddToplevel_Name
        {
            get { return ResourceManager.GetString("Cmd_AddToplevel_Name", resourceCulture); }
        }

        internal static string Cmd_CheckForUnknownEntries
        {
            get { return ResourceManager.GetString("Cmd_CheckForUnknownEntries", resourceCulture); }
        }

        internal static string Cmd_CheckForUnknownEntries_All
        {
            get { return ResourceManager.GetString("Cmd_CheckForUnknownEntries_All", resourceCulture); }
        }

        internal static string Cmd_CheckForUnknownEntries_Desc
        {
            get { return ResourceManager.GetString("Cmd_CheckForUnknownEntries_Desc", resourceCulture); }
        }

        internal static string Cmd_CheckForUnknownEntries_InEditor
        {
            get { return ResourceManager.GetString("Cmd_CheckForUnknownEntries_InEditor", resourceCulture); }
        }

        internal static string Cmd_CheckForUnknownEntries_NothingMissing
        {
            get { return ResourceManager.GetString("Cmd_CheckForUnknownEntries_NothingMissing", resourceCulture); }
        }

        internal static string Cmd_CreateExtModule_Desc
        {
            get { return ResourceManager.GetString("Cmd_CreateExtModule_Desc", resourceCulture); }
        }

        internal static string Cmd_CreateExtModule_ErrInvalidName
        {
            get { return ResourceManager.GetString("Cmd_CreateExtModule_ErrInvalidName", resourceCulture); }
        }

        internal static string Cmd_CreateExtModule_ErrNotUnique
        {
            get { return ResourceManager.GetString("Cmd_CreateExtModule_ErrNotUnique", resourceCulture); }
        }

        internal static string Cmd_CreateExtModule_Name
        {
            get { return ResourceManager.GetString("Cmd_CreateExtModule_Name", resourceCulture); }
        }

        internal static string Cmd_CreateExtModule_Prog
        {
            get { return ResourceManager.GetString("Cmd_CreateExtModule_Prog", resourceCulture); }
        }

        internal static string Cmd_CreateMissingTextlistEntries_Desc
        {
            get { return ResourceManager.GetString("Cmd_CreateMissingTextlistEntries_Desc", resourceCulture); }
        }

        internal static string Cmd_CreateMissingTextlistEntries_Name
        {
            get { return ResourceManager.GetString("Cmd_CreateMissingTextlistEntries_Name", resourceCulture); }
        }

        internal static string Cmd_GenBuildLogin_Desc
        {
            get { return ResourceManager.GetString("Cmd_GenBuildLogin_Desc", resourceCulture); }
        }

        internal static string Cmd_GenBuildLogin_Name
        {
            get { return ResourceManager.GetString("Cmd_GenBuildLogin_Name", resourceCulture); }
        }

        internal static string Cmd_Generate_Desc
        {
            get { return ResourceManager.GetString("Cmd_Generate_Desc", resourceCulture); }
        }

        internal static string Cmd_Generate_EndComp_1
        {
            get { return ResourceManager.GetString("Cmd_Generate_EndComp_1", resourceCulture); }
        }

        internal static string Cmd_Generate_Name
        {
            get { return ResourceManager.GetString("Cmd_Generate_Name", resourceCulture); }
        }

        internal static string Cmd_Generate_TimeForAllChecks_1
        {
            get { return ResourceManager.GetString("Cmd_Generate_TimeForAllChecks_1", resourceCulture); }
        }

        internal static string Cmd_Generate_TimeForAllRuns_1
        {
            get { return ResourceManager.GetString("Cmd_Generate_TimeForAllRuns_1", resourceCulture); }
        }

        internal static string Cmd_Generate_TimeForChecks_2
        {
            get { return ResourceManager.GetString("Cmd_Generate_TimeForChecks_2", resourceCulture); }
        }

        internal static string Cmd_Generate_TimeForRun_2
        {
            get { return ResourceManager.GetString("Cmd_Generate_TimeForRun_2", resourceCulture); }
        }

        internal static string Cmd_Generate_TotalTime_1
        {
            get { return ResourceManager.GetString("Cmd_Generate_TotalTime_1", resourceCulture); }
        }

        internal static string Cmd_GeneratorConfig_Desc
        {
            get { return ResourceManager.GetString("Cmd_GeneratorConfig_Desc", resourceCulture); }
        }

        internal static string Cmd_GeneratorConfig_Name
        {
            get { return ResourceManager.GetString("Cmd_GeneratorConfig_Name", resourceCulture); }
        }

        internal static string Cmd_GoToRefTarget_Desc
        {
            get { return ResourceManager.GetString("Cmd_GoToRefTarget_Desc", resourceCulture); }
        }

        internal static string Cmd_GoToRefTarget_Name
        {
            get { return ResourceManager.GetString("Cmd_GoToRefTarget_Name", resourceCulture); }
        }

        internal static string Cmd_HideSlot_Desc
        {
            get { return ResourceManager.GetString("Cmd_HideSlot_Desc", resourceCulture); }
        }

        internal static string Cmd_HideSlot_Name
        {
            get { return ResourceManager.GetString("Cmd_HideSlot_Name", resourceCulture); }
        }

        internal static string Cmd_MDecl_GotoDef
        {
            get { return ResourceManager.GetString("Cmd_MDecl_GotoDef", resourceCulture); }
        }

        internal static string Cmd_MDecl_GotoDef_Desc
        {
            get { return ResourceManager.GetString("Cmd_MDecl_GotoDef_Desc", resourceCulture); }
        }

        internal static string Cmd_MapIoChannels_Desc
        {
            get { return ResourceManager.GetString("Cmd_MapIoChannels_Desc", resourceCulture); }
        }

        internal static string Cmd_MapIoChannels_Name
        {
            get { return ResourceManager.GetString("Cmd_MapIoChannels_Name", resourceCulture); }
        }

        internal static string Cmd_Modules_Desc
        {
            get { return ResourceManager.GetString("Cmd_Modules_Desc", resourceCulture); }
        }

        internal static string Cmd_Modules_Name
        {
            get { return ResourceManager.GetString("Cmd_Modules_Name", resourceCulture); }
        }

        internal static string Cmd_MoveDown_Desc
        {
            get { return ResourceManager.GetString("Cmd_MoveDown_Desc", resourceCulture); }
        }

        internal static string Cmd_MoveDown_Name
        {
            get { return ResourceManager.GetString("Cmd_MoveDown_Name", resourceCulture); }
        }

        internal static string Cmd_MoveUp_Desc
        {
            get { return ResourceManager.GetString("Cmd_MoveUp_Desc", resourceCulture); }
        }

        internal static string Cmd_MoveUp_Name
        {
            get { return ResourceManager.GetString("Cmd_MoveUp_Name", resourceCulture); }
        }

        internal static string Cmd_ReadDecls_Desc
        {
            get { return ResourceManager.GetString("Cmd_ReadDecls_Desc", resourceCulture); }
        }

        internal static string Cmd_ReadDecls_Name
        {
            get { return ResourceManager.GetString("Cmd_ReadDecls_Name", resourceCulture); }
        }

        internal static string Cmd_Reference_Desc
        {
            get { return ResourceManager.GetString("Cmd_Reference_Desc", resourceCulture); }
        }

        internal static string Cmd_Reference_Name
        {
            get { return ResourceManager.GetString("Cmd_Reference_Name", resourceCulture); }
        }

        internal static string Cmd_ShowSlot_Desc
        {
            get { return ResourceManager.GetString("Cmd_ShowSlot_Desc", resourceCulture); }
        }

        internal static string Cmd_ShowSlot_Name
        {
            get { return ResourceManager.GetString("Cmd_ShowSlot_Name", resourceCulture); }
        }

        internal static string Cmd_SignAllModules_Desc
        {
            get { return ResourceManager.GetString("Cmd_SignAllModules_Desc", resourceCulture); }
        }

        internal static string Cmd_SignAllModules_Name
        {
            get { return ResourceManager.GetString("Cmd_SignAllModules_Name", resourceCulture); }
        }

        internal static string Cmd_UpdateAll_Desc
        {
            get { return ResourceManager.GetString("Cmd_UpdateAll_Desc", resourceCulture); }
        }

        internal static string Cmd_UpdateAll_Name
        {
            get { return ResourceManager.GetString("Cmd_UpdateAll_Name", resourceCulture); }
        }

        internal static string Cmd_Update_Desc
        {
            get { return ResourceManager.GetString("Cmd_Update_Desc", resourceCulture); }
        }

        internal static string Cmd_Update_Name
        {
            get { return ResourceManager.GetString("Cmd_Update_Name", resourceCulture); }
        }

        internal static string CompileInfo_InitValueInvalidEnum
        {
            get { return ResourceManager.GetString("CompileInfo_InitValueInvalidEnum", resourceCulture); }
        }

        internal static string CompileInfo_InitValueInvalidLit
        {
            get { return ResourceManager.GetString("CompileInfo_InitValueInvalidLit", resourceCulture); }
        }

        internal static string CompileInfo_NoInitialValue
        {
            get { return ResourceManager.GetString("CompileInfo_NoInitialValue", resourceCulture); }
        }

        internal static string DevGen_Cmd_Wildcard_Desc
        {
            get { return ResourceManager.GetString("DevGen_Cmd_Wildcard_Desc", resourceCulture); }
        }

        internal static string DevGen_Cmd_Wildcard_Name
        {
            get { return ResourceManager.GetString("DevGen_Cmd_Wildcard_Name", resourceCulture); }
        }

        internal static string DevGen_Desc
        {
            get { return ResourceManager.GetString("DevGen_Desc", resourceCulture); }
        }

        internal static string DevGen_DevNameAddmendment
        {
            get { return ResourceManager.GetString("DevGen_DevNameAddmendment", resourceCulture); }
        }

        internal static string DevGen_Dlg_AutoInserted
        {
            get { return ResourceManager.GetString("DevGen_Dlg_AutoInserted", resourceCulture); }
        }

        internal static string DevGen_Dlg_Device
        {
            get { return ResourceManager.GetString("DevGen_Dlg_Device", resourceCulture); }
        }

        internal static string DevGen_Dlg_IO
        {
            get { return ResourceManager.GetString("DevGen_Dlg_IO", resourceCulture); }
        }

        internal static string DevGen_Dlg_InstRef
        {
            get { return ResourceManager.GetString("DevGen_Dlg_InstRef", resourceCulture); }
        }

        internal static string DevGen_Dlg_LibFbNode
        {
            get { return ResourceManager.GetString("DevGen_Dlg_LibFbNode", resourceCulture); }
        }

        internal static string DevGen_Dlg_ParDataElem
        {
            get { return ResourceManager.GetString("DevGen_Dlg_ParDataElem", resourceCulture); }
        }

        internal static string DevGen_Dlg_Properties
        {
            get { return ResourceManager.GetString("DevGen_Dlg_Properties", resourceCulture); }
        }

        internal static string DevGen_Dlg_Property
        {
            get { return ResourceManager.GetString("DevGen_Dlg_Property", resourceCulture); }
        }

        internal static string DevGen_Dlg_Relations
        {
            get { return ResourceManager.GetString("DevGen_Dlg_Relations", resourceCulture); }
        }

        internal static string DevGen_Dlg_SelDev
        {
            get { return ResourceManager.GetString("DevGen_Dlg_SelDev", resourceCulture); }
        }

        internal static string DevGen_Dlg_SpecifyFile
        {
            get { return ResourceManager.GetString("DevGen_Dlg_SpecifyFile", resourceCulture); }
        }

        internal static string DevGen_Dlg_StaticInserted
        {
            get { return ResourceManager.GetString("DevGen_Dlg_StaticInserted", resourceCulture); }
        }

        internal static string DevGen_Dlg_WildType
        {
            get { return ResourceManager.GetString("DevGen_Dlg_WildType", resourceCulture); }
        }

        internal static string DevGen_Dlg_Wildcard_Empty
        {
            get { return ResourceManager.GetString("DevGen_Dlg_Wildcard_Empty", resourceCulture); }
        }

        internal static string DevGen_Err_CouldAddTree_1
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldAddTree_1", resourceCulture); }
        }

        internal static string DevGen_Err_CouldConIO_1
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldConIO_1", resourceCulture); }
        }

        internal static string DevGen_Err_CouldNotAddToHidden_1
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldNotAddToHidden_1", resourceCulture); }
        }

        internal static string DevGen_Err_CouldNotAddToParent_2
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldNotAddToParent_2", resourceCulture); }
        }

        internal static string DevGen_Err_CouldNotConInstRef_1
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldNotConInstRef_1", resourceCulture); }
        }

        internal static string DevGen_Err_CouldNotFindParent_1
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldNotFindParent_1", resourceCulture); }
        }

        internal static string DevGen_Err_CouldNotResolvParent_2
        {
            get { return ResourceManager.GetString("DevGen_Err_CouldNotResolvParent_2", resourceCulture); }
        }

        internal static string DevGen_Err_DevNotInRepository_1
        {
            get { return ResourceManager.GetString("DevGen_Err_DevNotInRepository_1", resourceCulture); }
        }

        internal static string DevGen_Err_IECTypeMismatch_4
        {
            get { return ResourceManager.GetString("DevGen_Err_IECTypeMismatch_4", resourceCulture); }
        }

        internal static string DevGen_Err_MaximumFlexibleWildcards_1
        {
            get { return ResourceManager.GetString("DevGen_Err_MaximumFlexibleWildcards_1", resourceCulture); }
        }

        internal static string DevGen_Err_NoCloneableToplevelDev_2
        {
            get { return ResourceManager.GetString("DevGen_Err_NoCloneableToplevelDev_2", resourceCulture); }
        }

        internal static string DevGen_Err_NoIOChannelFound_1
        {
            get { return ResourceManager.GetString("DevGen_Err_NoIOChannelFound_1", resourceCulture); }
        }

        internal static string DevGen_Err_NoInstRefFound_1
        {
            get { return ResourceManager.GetString("DevGen_Err_NoInstRefFound_1", resourceCulture); }
        }

        internal static string DevGen_Err_NoParFound_2
        {
            get { return ResourceManager.GetString("DevGen_Err_NoParFound_2", resourceCulture); }
        }

        internal static string DevGen_Err_NoSubElemFound_3
        {
            get { return ResourceManager.GetString("DevGen_Err_NoSubElemFound_3", resourceCulture); }
        }

        internal static string DevGen_Err_NotAllDemsStop
        {
            get { return ResourceManager.GetString("DevGen_Err_NotAllDemsStop", resourceCulture); }
        }

        internal static string DevGen_Err_NotConnectAndDemandPossible_1
        {
            get { return ResourceManager.GetString("DevGen_Err_NotConnectAndDemandPossible_1", resourceCulture); }
        }

        internal static string DevGen_Err_NotIdAndWildPossible_1
        {
            get { return ResourceManager.GetString("DevGen_Err_NotIdAndWildPossible_1", resourceCulture); }
        }

        internal static string DevGen_Err_ToManyFlexiWildcards
        {
            get { return ResourceManager.GetString("DevGen_Err_ToManyFlexiWildcards", resourceCulture); }
        }

        internal static string DevGen_Err_ToManyIdSections
        {
            get { return ResourceManager.GetString("DevGen_Err_ToManyIdSections", resourceCulture); }
        }

        internal static string DevGen_Err_ToManyWildcardSections
        {
            get { return ResourceManager.GetString("DevGen_Err_ToManyWildcardSections", resourceCulture); }
        }

        internal static string DevGen_Err_TypeMismatch_2
        {
            get { return ResourceManager.GetString("DevGen_Err_TypeMismatch_2", resourceCulture); }
        }

        internal static string DevGen_Err_WildcardStop
        {
            get { return ResourceManager.GetString("DevGen_Err_WildcardStop", resourceCulture); }
        }

        internal static string DevGen_IODialog_Prompt
        {
            get { return ResourceManager.GetString("DevGen_IODialog_Prompt", resourceCulture); }
        }

        internal static string DevGen_InstRefDialog_Prompt
        {
            get { return ResourceManager.GetString("DevGen_InstRefDialog_Prompt", resourceCulture); }
        }

        internal static string DevGen_Name
        {
            get { return ResourceManager.GetString("DevGen_Name", resourceCulture); }
        }

        internal static string DevGen_Warn_DevNotFound_2
        {
            get { return ResourceManager.GetString("DevGen_Warn_DevNotFound_2", resourceCulture); }
        }

        internal static string DevGen_Warn_NoMatchingFB_1
        {
            get { return ResourceManager.GetString("DevGen_Warn_NoMatchingFB_1", resourceCulture); }
        }

        internal static string DevGen_Warn_NoMatchingPar_1
        {
            get { return ResourceManager.GetString("DevGen_Warn_NoMatchingPar_1", resourceCulture); }
        }

        internal static string DevGen_Warn_ParNotAdded_2
        {
            get { return ResourceManager.GetString("DevGen_Warn_ParNotAdded_2", resourceCulture); }
        }

        internal static string DevGen_Warn_ParNotFound_2
        {
            get { return ResourceManager.GetString("DevGen_Warn_ParNotFound_2", resourceCulture); }
        }

        internal static string DevGen_Warn_SubElemNotFound_3
        {
            get { return ResourceManager.GetString("DevGen_Warn_SubElemNotFound_3", resourceCulture); }
        }

        internal static string DevGen_Wild_BuildingWild
        {
            get { return ResourceManager.GetString("DevGen_Wild_BuildingWild", resourceCulture); }
        }

        internal static string Dialog_ObjAdded_1
        {
            get { return ResourceManager.GetString("Dialog_ObjAdded_1", resourceCulture); }
        }

        internal static string Dialog_ObjChanged_1
        {
            get { return ResourceManager.GetString("Dialog_ObjChanged_1", resourceCulture); }
        }

        internal static string Dialog_ObjChanged_2
        {
            get { return ResourceManager.GetString("Dialog_ObjChanged_2", resourceCulture); }
        }

        internal static string Dialog_ObjDeleted_1
        {
            get { return ResourceManager.GetString("Dialog_ObjDeleted_1", resourceCulture); }
        }

        internal static string Dialog_ObjDeleted_2
        {
            get { return ResourceManager.GetString("Dialog_ObjDeleted_2", resourceCulture); }
        }

        internal static string Dialog_RunCheckedGens
        {
            get { return ResourceManager.GetString("Dialog_RunCheckedGens", resourceCulture); }
        }

        internal static string Dialog_RunCheckedGens_1
        {
            get { return ResourceManager.GetString("Dialog_RunCheckedGens_1", resourceCulture); }
        }

        internal static string Dlg_ChangeGenDevice_1
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenDevice_1", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObjectExeption
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObjectExeption", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_1
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_1", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_Canc
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_Canc", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_CancCall
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_CancCall", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_OK
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_OK", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_OKAll
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_OKAll", resourceCulture); }
        }

        internal static string Dlg_ChangeGenObject_Title
        {
            get { return ResourceManager.GetString("Dlg_ChangeGenObject_Title", resourceCulture); }
        }

        internal static string Dlg_GenSettings_Heading_1
        {
            get { return ResourceManager.GetString("Dlg_GenSettings_Heading_1", resourceCulture); }
        }

        internal static string Dlg_Gpv_Col_Name
        {
            get { return ResourceManager.GetString("Dlg_Gpv_Col_Name", resourceCulture); }
        }

        internal static string Dlg_IOC_Err_UnsupportedConnection
        {
            get { return ResourceManager.GetString("Dlg_IOC_Err_UnsupportedConnection", resourceCulture); }
        }

        internal static string Dlg_IOC_InpAssCatChannels
        {
            get { return ResourceManager.GetString("Dlg_IOC_InpAssCatChannels", resourceCulture); }
        }

        internal static string Dlg_IOC_InpAssCatVariables
        {
            get { return ResourceManager.GetString("Dlg_IOC_InpAssCatVariables", resourceCulture); }
        }

        internal static string Dlg_IOC_Input
        {
            get { return ResourceManager.GetString("Dlg_IOC_Input", resourceCulture); }
        }

        internal static string Dlg_IOC_Output
        {
            get { return ResourceManager.GetString("Dlg_IOC_Output", resourceCulture); }
        }

        internal static string Dlg_IOC_Title_2
        {
            get { return ResourceManager.GetString("Dlg_IOC_Title_2", resourceCulture); }
        }

        internal static string Dlg_Module_Accept_Add
        {
            get { return ResourceManager.GetString("Dlg_Module_Accept_Add", resourceCulture); }
        }

        internal static string Dlg_Module_Accept_Reference
        {
            get { return ResourceManager.GetString("Dlg_Module_Accept_Reference", resourceCulture); }
        }

        internal static string Dlg_Module_Accept_Update
        {
            get { return ResourceManager.GetString("Dlg_Module_Accept_Update", resourceCulture); }
        }

        internal static string Dlg_Module_Err_CompanyNameNull
        {
            get { return ResourceManager.GetString("Dlg_Module_Err_CompanyNameNull", resourceCulture); }
        }

        internal static string Dlg_Module_Err_Name
        {
            get { return ResourceManager.GetString("Dlg_Module_Err_Name", resourceCulture); }
        }

        internal static string Dlg_Module_Err_NotUnique
        {
            get { return ResourceManager.GetString("Dlg_Module_Err_NotUnique", resourceCulture); }
        }

        internal static string Dlg_Module_InfoMsgNoModulesInRepository
        {
            get { return ResourceManager.GetString("Dlg_Module_InfoMsgNoModulesInRepository", resourceCulture); }
        }

        internal static string Dlg_Module_InfoMsgNonModal
        {
            get { return ResourceManager.GetString("Dlg_Module_InfoMsgNonModal", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Category
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Category", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Desc
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Desc", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Name
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Name", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Provider
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Provider", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Source
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Source", resourceCulture); }
        }

        internal static string Dlg_Module_MD_Version
        {
            get { return ResourceManager.GetString("Dlg_Module_MD_Version", resourceCulture); }
        }

        internal static string Dlg_Module_NoAppMapped
        {
            get { return ResourceManager.GetString("Dlg_Module_NoAppMapped", resourceCulture); }
        }

        internal static string Dlg_Module_Title_Add
        {
            get { return ResourceManager.GetString("Dlg_Module_Title_Add", resourceCulture); }
        }

        internal static string Dlg_Module_Title_Reference
        {
            get { return ResourceManager.GetString("Dlg_Module_Title_Reference", resourceCulture); }
        }

        internal static string Dlg_Module_Title_Update
        {
            get { return ResourceManager.GetString("Dlg_Module_Title_Update", resourceCulture); }
        }

        internal static string Dlg_NewIo_Vars_1
        {
            get { return ResourceManager.GetString("Dlg_NewIo_Vars_1", resourceCulture); }
        }

        internal static string Dlg_NewParam_Vars_1
        {
            get { return ResourceManager.GetString("Dlg_NewParam_Vars_1", resourceCulture); }
        }

        internal static string Dlg_NewParameter_Err_IdNotUnique
        {
            get { return ResourceManager.GetString("Dlg_NewParameter_Err_IdNotUnique", resourceCulture); }
        }

        internal static string Dlg_TreeMod_CanComp
        {
            get { return ResourceManager.GetString("Dlg_TreeMod_CanComp", resourceCulture); }
        }

        internal static string Dlg_TreeMod_OKComp
        {
            get { return ResourceManager.GetString("Dlg_TreeMod_OKComp", resourceCulture); }
        }

        internal static string Dlg_TreeMod_Title
        {
            get { return ResourceManager.GetString("Dlg_TreeMod_Title", resourceCulture); }
        }

        internal static string Doc_Cardinal
        {
            get { return ResourceManager.GetString("Doc_Cardinal", resourceCulture); }
        }

        internal static string Doc_Com
        {
            get { return ResourceManager.GetString("Doc_Com", resourceCulture); }
        }

        internal static string Doc_Decl
        {
            get { return ResourceManager.GetString("Doc_Decl", resourceCulture); }
        }

        internal static string Doc_Def
        {
            get { return ResourceManager.GetString("Doc_Def", resourceCulture); }
        }

        internal static string Doc_Desc
        {
            get { return ResourceManager.GetString("Doc_Desc", resourceCulture); }
        }

        internal static string Doc_Dir
        {
            get { return ResourceManager.GetString("Doc_Dir", resourceCulture); }
        }

        internal static string Doc_IO
        {
            get { return ResourceManager.GetString("Doc_IO", resourceCulture); }
        }

        internal static string Doc_IOs
        {
            get { return ResourceManager.GetString("Doc_IOs", resourceCulture); }
        }

        internal static string Doc_Inherit
        {
            get { return ResourceManager.GetString("Doc_Inherit", resourceCulture); }
        }

        internal static string Doc_Init
        {
            get { return ResourceManager.GetString("Doc_Init", resourceCulture); }
        }

        internal static string Doc_Limits
        {
            get { return ResourceManager.GetString("Doc_Limits", resourceCulture); }
        }

        internal static string Doc_Module
        {
            get { return ResourceManager.GetString("Doc_Module", resourceCulture); }
        }

        internal static string Doc_Own
        {
            get { return ResourceManager.GetString("Doc_Own", resourceCulture); }
        }

        internal static string Doc_Param
        {
            get { return ResourceManager.GetString("Doc_Param", resourceCulture); }
        }

        internal static string Doc_Params
        {
            get { return ResourceManager.GetString("Doc_Params", resourceCulture); }
        }

        internal static string Doc_Role
        {
            get { return ResourceManager.GetString("Doc_Role", resourceCulture); }
        }

        internal static string Doc_Sec
        {
            get { return ResourceManager.GetString("Doc_Sec", resourceCulture); }
        }

        internal static string Doc_SimplImp
        {
            get { return ResourceManager.GetString("Doc_SimplImp", resourceCulture); }
        }

        internal static string Doc_SimplMod
        {
            get { return ResourceManager.GetString("Doc_SimplMod", resourceCulture); }
        }

        internal static string Doc_Slot
        {
            get { return ResourceManager.GetString("Doc_Slot", resourceCulture); }
        }

        internal static string Doc_Slots
        {
            get { return ResourceManager.GetString("Doc_Slots", resourceCulture); }
        }

        internal static string Doc_Type
        {
            get { return ResourceManager.GetString("Doc_Type", resourceCulture); }
        }

        internal static string Ed_ModuleInst_Factory_Desc
        {
            get { return ResourceManager.GetString("Ed_ModuleInst_Factory_Desc", resourceCulture); }
        }

        internal static string Ed_ModuleInst_Factory_Name
        {
            get { return ResourceManager.GetString("Ed_ModuleInst_Factory_Name", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_AddIo_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_AddIo_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_AddParam_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_AddParam_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_DeleteIos_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_DeleteIos_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_DeleteParams_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_DeleteParams_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_ImportNotAllowed
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_ImportNotAllowed", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Io_Col_Dir
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Io_Col_Dir", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_MoveDown_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_MoveDown_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_MoveUp_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_MoveUp_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Name
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Name", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Default
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Default", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Desc
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Desc", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Id
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Id", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Name
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Name", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Type
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Type", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Col_Variable
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Col_Variable", resourceCulture); }
        }

        internal static string Editor_ExtMDecl_Param_Err_TLNotFound
        {
            get { return ResourceManager.GetString("Editor_ExtMDecl_Param_Err_TLNotFound", resourceCulture); }
        }

        internal static string Editor_MDeclLibMan_Name
        {
            get { return ResourceManager.GetString("Editor_MDeclLibMan_Name", resourceCulture); }
        }

        internal static string Editor_MDecl_Name
        {
            get { return ResourceManager.GetString("Editor_MDecl_Name", resourceCulture); }
        }

        internal static string Editor_MDecl_PositionFormat_2
        {
            get { return ResourceManager.GetString("Editor_MDecl_PositionFormat_2", resourceCulture); }
        }

        internal static string Editor_PersistenceConfig_Name
        {
            get { return ResourceManager.GetString("Editor_PersistenceConfig_Name", resourceCulture); }
        }

        internal static string Err_Analyze_BaseModuleNotFound_1
        {
            get { return ResourceManager.GetString("Err_Analyze_BaseModuleNotFound_1", resourceCulture); }
        }

        internal static string Err_Analyze_DuplicateEntry_1
        {
            get { return ResourceManager.GetString("Err_Analyze_DuplicateEntry_1", resourceCulture); }
        }

        internal static string Err_Analyze_DuplicateSection_2
        {
            get { return ResourceManager.GetString("Err_Analyze_DuplicateSection_2", resourceCulture); }
        }

        internal static string Err_Analyze_ExpectedNoSecId
        {
            get { return ResourceManager.GetString("Err_Analyze_ExpectedNoSecId", resourceCulture); }
        }

        internal static string Err_Analyze_ExpectedSecId
        {
            get { return ResourceManager.GetString("Err_Analyze_ExpectedSecId", resourceCulture); }
        }

        internal static string Err_Analyze_FBDoesNotImplementBase_2
        {
            get { return ResourceManager.GetString("Err_Analyze_FBDoesNotImplementBase_2", resourceCulture); }
        }

        internal static string Err_Analyze_FBDoesNotImplementIModule_1
        {
            get { return ResourceManager.GetString("Err_Analyze_FBDoesNotImplementIModule_1", resourceCulture); }
        }

        internal static string Err_Analyze_FBNotFound_1
        {
            get { return ResourceManager.GetString("Err_Analyze_FBNotFound_1", resourceCulture); }
        }

        internal static string Err_Analyze_HiddenSecWithEntries
        {
            get { return ResourceManager.GetString("Err_Analyze_HiddenSecWithEntries", resourceCulture); }
        }

        internal static string Err_Analyze_ImplFBMissing
        {
            get { return ResourceManager.GetString("Err_Analyze_ImplFBMissing", resourceCulture); }
        }

        internal static string Err_Analyze_InvalidModifier_1
        {
            get { return ResourceManager.GetString("Err_Analyze_InvalidModifier_1", resourceCulture); }
        }

        internal static string Err_Analyze_MissingMandatoryDef_1
        {
            get { return ResourceManager.GetString("Err_Analyze_MissingMandatoryDef_1", resourceCulture); }
        }

        internal static string Err_Analyze_MissingMandatorySec_1
        {
            get { return ResourceManager.GetString("Err_Analyze_MissingMandatorySec_1", resourceCulture); }
        }

        internal static string Err_Analyze_ModifiedSectionWithoutBase
        {
            get { return ResourceManager.GetString("Err_Analyze_ModifiedSectionWithoutBase", resourceCulture); }
        }

        internal static string Err_Analyze_ModuleFBNoSetIdentification_1
        {
            get { return ResourceManager.GetString("Err_Analyze_ModuleFBNoSetIdentification_1", resourceCulture); }
        }

        internal static string Err_Analyze_ModuleFBSetIdentificationWrongSignature_1
        {
            get { return ResourceManager.GetString("Err_Analyze_ModuleFBSetIdentificationWrongSignature_1", resourceCulture); }
        }

        internal static string Err_Analyze_ModuleNameDiffersFromObjName_2
        {
            get { return ResourceManager.GetString("Err_Analyze_ModuleNameDiffersFromObjName_2", resourceCulture); }
        }

        internal static string Err_Analyze_SecModifiedWithoutModifier
        {
            get { return ResourceManager.GetString("Err_Analyze_SecModifiedWithoutModifier", resourceCulture); }
        }

        internal static string Err_Analyze_UnknownDef
        {
            get { return ResourceManager.GetString("Err_Analyze_UnknownDef", resourceCulture); }
        }

        internal static string Err_Analyze_UnknownSec
        {
            get { return ResourceManager.GetString("Err_Analyze_UnknownSec", resourceCulture); }
        }

        internal static string Err_Authoring_PlugIn_Not_Loaded
        {
            get { return ResourceManager.GetString("Err_Authoring_PlugIn_Not_Loaded", resourceCulture); }
        }

        internal static string Err_Check_ACModuleBaseNotFoundInPool
        {
            get { return ResourceManager.GetString("Err_Check_ACModuleBaseNotFoundInPool", resourceCulture); }
        }

        internal static string Err_Check_DefaultModuleMissing
        {
            get { return ResourceManager.GetString("Err_Check_DefaultModuleMissing", resourceCulture); }
        }

        internal static string Err_Check_IBaseInstanceNotFound
        {
            get { return ResourceManager.GetString("Err_Check_IBaseInstanceNotFound", resourceCulture); }
        }

        internal static string Err_Check_IModuleNotFound
        {
            get { return ResourceManager.GetString("Err_Check_IModuleNotFound", resourceCulture); }
        }

        internal static string Err_Check_InvalidVarAccess
        {
            get { return ResourceManager.GetString("Err_Check_InvalidVarAccess", resourceCulture); }
        }

        internal static string Err_Check_IoTaskDoesNotExistInTLModule_1
        {
            get { return ResourceManager.GetString("Err_Check_IoTaskDoesNotExistInTLModule_1", resourceCulture); }
        }

        internal static string Err_Check_Io_NotAssignable_2
        {
            get { return ResourceManager.GetString("Err_Check_Io_NotAssignable_2", resourceCulture); }
        }

        internal static string Err_Check_ProxyFBDoesImplementIModule_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyFBDoesImplementIModule_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyFBDoesNotImplementIBaseInstance_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyFBDoesNotImplementIBaseInstance_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyFBNoSetIdentification_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyFBNoSetIdentification_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyFBNotFound_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyFBNotFound_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyFBSetIdentificationWrongSignature_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyFBSetIdentificationWrongSignature_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyModVarOnlyPrimitve_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyModVarOnlyPrimitve_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyNoModuleVar_2
        {
            get { return ResourceManager.GetString("Err_Check_ProxyNoModuleVar_2", resourceCulture); }
        }

        internal static string Err_Check_ProxyNoProxyVar_2
        {
            get { return ResourceManager.GetString("Err_Check_ProxyNoProxyVar_2", resourceCulture); }
        }

        internal static string Err_Check_ProxyProxVarOnlyPrimitve_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyProxVarOnlyPrimitve_1", resourceCulture); }
        }

        internal static string Err_Check_ProxyVarsDiffType_1
        {
            get { return ResourceManager.GetString("Err_Check_ProxyVarsDiffType_1", resourceCulture); }
        }

        internal static string Err_Computing_Signature_1
        {
            get { return ResourceManager.GetString("Err_Computing_Signature_1", resourceCulture); }
        }

        internal static string Err_Computing_Signature_2
        {
            get { return ResourceManager.GetString("Err_Computing_Signature_2", resourceCulture); }
        }

        internal static string Err_IODefaults_MappingNotBoth
        {
            get { return ResourceManager.GetString("Err_IODefaults_MappingNotBoth", resourceCulture); }
        }

        internal static string Err_Invalid_Authoring_PlugIn
        {
            get { return ResourceManager.GetString("Err_Invalid_Authoring_PlugIn", resourceCulture); }
        }

        internal static string Err_Invalid_Signature_1
        {
            get { return ResourceManager.GetString("Err_Invalid_Signature_1", resourceCulture); }
        }

        internal static string Err_LoadPlugins_IdenticalPrefixes
        {
            get { return ResourceManager.GetString("Err_LoadPlugins_IdenticalPrefixes", resourceCulture); }
        }

        internal static string Err_MSpec_EOIInPragma
        {
            get { return ResourceManager.GetString("Err_MSpec_EOIInPragma", resourceCulture); }
        }

        internal static string Err_MSpec_Expected_TimeLit
        {
            get { return ResourceManager.GetString("Err_MSpec_Expected_TimeLit", resourceCulture); }
        }

        internal static string Err_MSpec_InvalidOpInPragma
        {
            get { return ResourceManager.GetString("Err_MSpec_InvalidOpInPragma", resourceCulture); }
        }

        internal static string Err_MSpec_OnlyStringLitsInPragmas
        {
            get { return ResourceManager.GetString("Err_MSpec_OnlyStringLitsInPragmas", resourceCulture); }
        }

        internal static string Err_MSpec_OverflowInIntLit
        {
            get { return ResourceManager.GetString("Err_MSpec_OverflowInIntLit", resourceCulture); }
        }

        internal static string Err_MSpec_OverflowInTimeLit
        {
            get { return ResourceManager.GetString("Err_MSpec_OverflowInTimeLit", resourceCulture); }
        }

        internal static string Err_MSpec_UnexpectedTokenInPragma_1
        {
            get { return ResourceManager.GetString("Err_MSpec_UnexpectedTokenInPragma_1", resourceCulture); }
        }

        internal static string Err_MSpec_ValueNotInSubrange_2
        {
            get { return ResourceManager.GetString("Err_MSpec_ValueNotInSubrange_2", resourceCulture); }
        }

        internal static string Err_Module_ReadOnly_1
        {
            get { return ResourceManager.GetString("Err_Module_ReadOnly_1", resourceCulture); }
        }

        internal static string Err_No_Authoring_License
        {
            get { return ResourceManager.GetString("Err_No_Authoring_License", resourceCulture); }
        }

        internal static string Err_Prs_DuplicateModifier_1
        {
            get { return ResourceManager.GetString("Err_Prs_DuplicateModifier_1", resourceCulture); }
        }

        internal static string Err_Prs_ExpectedDefOrSec
        {
            get { return ResourceManager.GetString("Err_Prs_ExpectedDefOrSec", resourceCulture); }
        }

        internal static string Err_Prs_ExpectedDefOrSec_1
        {
            get { return ResourceManager.GetString("Err_Prs_ExpectedDefOrSec_1", resourceCulture); }
        }

        internal static string Err_Prs_ExpectedSecOrEOI_1
        {
            get { return ResourceManager.GetString("Err_Prs_ExpectedSecOrEOI_1", resourceCulture); }
        }

        internal static string Err_Prs_LiteralOverflow
        {
            get { return ResourceManager.GetString("Err_Prs_LiteralOverflow", resourceCulture); }
        }

        internal static string Err_Prs_UnexpectedInput_1
        {
            get { return ResourceManager.GetString("Err_Prs_UnexpectedInput_1", resourceCulture); }
        }

        internal static string Err_Prs_UnexpectedTok_2
        {
            get { return ResourceManager.GetString("Err_Prs_UnexpectedTok_2", resourceCulture); }
        }

        internal static string Err_Read_CyclicImportChain
        {
            get { return ResourceManager.GetString("Err_Read_CyclicImportChain", resourceCulture); }
        }

        internal static string Err_Read_DuplicateModuleName
        {
            get { return ResourceManager.GetString("Err_Read_DuplicateModuleName", resourceCulture); }
        }

        internal static string Err_Read_ImageMissing_2
        {
            get { return ResourceManager.GetString("Err_Read_ImageMissing_2", resourceCulture); }
        }

        internal static string Err_Read_ImageNotFound_2
        {
            get { return ResourceManager.GetString("Err_Read_ImageNotFound_2", resourceCulture); }
        }

        internal static string Err_Read_ImagePoolNotFound_1
        {
            get { return ResourceManager.GetString("Err_Read_ImagePoolNotFound_1", resourceCulture); }
        }

        internal static string Err_Read_TextNotFound_2
        {
            get { return ResourceManager.GetString("Err_Read_TextNotFound_2", resourceCulture); }
        }

        internal static string Err_Read_TextlistNotFound_1
        {
            get { return ResourceManager.GetString("Err_Read_TextlistNotFound_1", resourceCulture); }
        }

        internal static string Err_Scan_DoubleUnderscore
        {
            get { return ResourceManager.GetString("Err_Scan_DoubleUnderscore", resourceCulture); }
        }

        internal static string Err_Scan_EOIInComment
        {
            get { return ResourceManager.GetString("Err_Scan_EOIInComment", resourceCulture); }
        }

        internal static string Err_Scan_EOIInStringLiteral
        {
            get { return ResourceManager.GetString("Err_Scan_EOIInStringLiteral", resourceCulture); }
        }

        internal static string Err_Scan_InvalidEscapeSequence
        {
            get { return ResourceManager.GetString("Err_Scan_InvalidEscapeSequence", resourceCulture); }
        }

        internal static string Err_Scan_UnexpectedChar_1
        {
            get { return ResourceManager.GetString("Err_Scan_UnexpectedChar_1", resourceCulture); }
        }

        internal static string Err_Validating_Authoring_PlugIn_1
        {
            get { return ResourceManager.GetString("Err_Validating_Authoring_PlugIn_1", resourceCulture); }
        }

        internal static string Err_Validating_Signature_2
        {
            get { return ResourceManager.GetString("Err_Validating_Signature_2", resourceCulture); }
        }

        internal static string Err_VisuDefaults_NoEmbInEmpty
        {
            get { return ResourceManager.GetString("Err_VisuDefaults_NoEmbInEmpty", resourceCulture); }
        }

        internal static string ExtMDecl_VisuEd_Action_SetVisuNames
        {
            get { return ResourceManager.GetString("ExtMDecl_VisuEd_Action_SetVisuNames", resourceCulture); }
        }

        internal static string Form_ItemTree_Col_Name
        {
            get { return ResourceManager.GetString("Form_ItemTree_Col_Name", resourceCulture); }
        }

        internal static string Form_ItemTree_Col_Type
        {
            get { return ResourceManager.GetString("Form_ItemTree_Col_Type", resourceCulture); }
        }

        internal static string GenEd_Std_Err_InvalidInterval
        {
            get { return ResourceManager.GetString("GenEd_Std_Err_InvalidInterval", resourceCulture); }
        }

        internal static string GenEd_Std_Err_InvalidPrio
        {
            get { return ResourceManager.GetString("GenEd_Std_Err_InvalidPrio", resourceCulture); }
        }

        internal static string GenEd_Visu_Default
        {
            get { return ResourceManager.GetString("GenEd_Visu_Default", resourceCulture); }
        }

        internal static string GenEd_Visu_Err_InvToplevelTemplate
        {
            get { return ResourceManager.GetString("GenEd_Visu_Err_InvToplevelTemplate", resourceCulture); }
        }

        internal static string GenEd_Visu_Err_NotFound
        {
            get { return ResourceManager.GetString("GenEd_Visu_Err_NotFound", resourceCulture); }
        }

        internal static string GenEd_Visu_Err_NumNotInRange_2
        {
            get { return ResourceManager.GetString("GenEd_Visu_Err_NumNotInRange_2", resourceCulture); }
        }

        internal static string Gen_H_Act_AddPOUToTask_1
        {
            get { return ResourceManager.GetString("Gen_H_Act_AddPOUToTask_1", resourceCulture); }
        }

        internal static string Gen_H_Act_Declare_2
        {
            get { return ResourceManager.GetString("Gen_H_Act_Declare_2", resourceCulture); }
        }

        internal static string Gen_H_Act_InsPOUInTask_1
        {
            get { return ResourceManager.GetString("Gen_H_Act_InsPOUInTask_1", resourceCulture); }
        }

        internal static string Gen_H_Act_Map_Io_2
        {
            get { return ResourceManager.GetString("Gen_H_Act_Map_Io_2", resourceCulture); }
        }

        internal static string Gen_H_Act_ResetNetNVLReceiver
        {
            get { return ResourceManager.GetString("Gen_H_Act_ResetNetNVLReceiver", resourceCulture); }
        }

        internal static string Gen_H_Act_ResetNetVarProperties
        {
            get { return ResourceManager.GetString("Gen_H_Act_ResetNetVarProperties", resourceCulture); }
        }

        internal static string Gen_H_Act_SetNetNVLReceiver
        {
            get { return ResourceManager.GetString("Gen_H_Act_SetNetNVLReceiver", resourceCulture); }
        }

        internal static string Gen_H_Act_SetNetVarProperties
        {
            get { return ResourceManager.GetString("Gen_H_Act_SetNetVarProperties", resourceCulture); }
        }

        internal static string Gen_H_Act_Undeclare_2
        {
            get { return ResourceManager.GetString("Gen_H_Act_Undeclare_2", resourceCulture); }
        }

        internal static string Gen_H_Act_Unmap_Io_2
        {
            get { return ResourceManager.GetString("Gen_H_Act_Unmap_Io_2", resourceCulture); }
        }

        internal static string Gen_H_DevNotFound_1
        {
            get { return ResourceManager.GetString("Gen_H_DevNotFound_1", resourceCulture); }
        }

        internal static string Gen_H_DirectInToIn_1
        {
            get { return ResourceManager.GetString("Gen_H_DirectInToIn_1", resourceCulture); }
        }

        internal static string Gen_H_DirectIoRemote
        {
            get { return ResourceManager.GetString("Gen_H_DirectIoRemote", resourceCulture); }
        }

        internal static string Gen_H_DirectMappingIo_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectMappingIo_3", resourceCulture); }
        }

        internal static string Gen_H_DirectMappingTarget_2
        {
            get { return ResourceManager.GetString("Gen_H_DirectMappingTarget_2", resourceCulture); }
        }

        internal static string Gen_H_DirectOtherNotDirect_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectOtherNotDirect_3", resourceCulture); }
        }

        internal static string Gen_H_DirectOtherNotMapped_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectOtherNotMapped_3", resourceCulture); }
        }

        internal static string Gen_H_DirectOtherNotToThis_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectOtherNotToThis_3", resourceCulture); }
        }

        internal static string Gen_H_DirectOutToOut_1
        {
            get { return ResourceManager.GetString("Gen_H_DirectOutToOut_1", resourceCulture); }
        }

        internal static string Gen_H_DirectRemoteDeviceEq_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectRemoteDeviceEq_3", resourceCulture); }
        }

        internal static string Gen_H_DirectWrongType_3
        {
            get { return ResourceManager.GetString("Gen_H_DirectWrongType_3", resourceCulture); }
        }

        internal static string Gen_H_InvalidExpression
        {
            get { return ResourceManager.GetString("Gen_H_InvalidExpression", resourceCulture); }
        }

        internal static string Gen_H_InvalidExpressionT
        {
            get { return ResourceManager.GetString("Gen_H_InvalidExpressionT", resourceCulture); }
        }

        internal static string Gen_H_InvalidExpressionWrongType_2
        {
            get { return ResourceManager.GetString("Gen_H_InvalidExpressionWrongType_2", resourceCulture); }
        }

        internal static string Gen_H_InvalidExpressionWrongType_3
        {
            get { return ResourceManager.GetString("Gen_H_InvalidExpressionWrongType_3", resourceCulture); }
        }

        internal static string Gen_H_IoDiffDevice_3
        {
            get { return ResourceManager.GetString("Gen_H_IoDiffDevice_3", resourceCulture); }
        }

        internal static string Gen_H_IoInToIn_1
        {
            get { return ResourceManager.GetString("Gen_H_IoInToIn_1", resourceCulture); }
        }

        internal static string Gen_H_IoInvType_3
        {
            get { return ResourceManager.GetString("Gen_H_IoInvType_3", resourceCulture); }
        }

        internal static string Gen_H_IoNotFound_3
        {
            get { return ResourceManager.GetString("Gen_H_IoNotFound_3", resourceCulture); }
        }

        internal static string Gen_H_IoOutToOut_1
        {
            get { return ResourceManager.GetString("Gen_H_IoOutToOut_1", resourceCulture); }
        }

        internal static string Gen_H_MapModInfo_2
        {
            get { return ResourceManager.GetString("Gen_H_MapModInfo_2", resourceCulture); }
        }

        internal static string Gen_H_MapMod_3
        {
            get { return ResourceManager.GetString("Gen_H_MapMod_3", resourceCulture); }
        }

        internal static string Gen_H_MapOther_2
        {
            get { return ResourceManager.GetString("Gen_H_MapOther_2", resourceCulture); }
        }

        internal static string Gen_H_UnknownConId_2
        {
            get { return ResourceManager.GetString("Gen_H_UnknownConId_2", resourceCulture); }
        }

        internal static string Gen_H_UnknownParamId_2
        {
            get { return ResourceManager.GetString("Gen_H_UnknownParamId_2", resourceCulture); }
        }

        internal static string Gen_H_UnknownSubElemId_3
        {
            get { return ResourceManager.GetString("Gen_H_UnknownSubElemId_3", resourceCulture); }
        }

        internal static string Gen_H_UnsupportedMapping_2
        {
            get { return ResourceManager.GetString("Gen_H_UnsupportedMapping_2", resourceCulture); }
        }

        internal static string Gen_Pers_ChannelUsesExclGroup_3
        {
            get { return ResourceManager.GetString("Gen_Pers_ChannelUsesExclGroup_3", resourceCulture); }
        }

        internal static string Gen_Pers_Check_Task
        {
            get { return ResourceManager.GetString("Gen_Pers_Check_Task", resourceCulture); }
        }

        internal static string Gen_Pers_DuplExclGrp_2
        {
            get { return ResourceManager.GetString("Gen_Pers_DuplExclGrp_2", resourceCulture); }
        }

        internal static string Gen_Pers_Factory_Desc
        {
            get { return ResourceManager.GetString("Gen_Pers_Factory_Desc", resourceCulture); }
        }

        internal static string Gen_Pers_Factory_Name
        {
            get { return ResourceManager.GetString("Gen_Pers_Factory_Name", resourceCulture); }
        }

        internal static string Gen_Pers_GroupUsedByTwoChannels_4
        {
            get { return ResourceManager.GetString("Gen_Pers_GroupUsedByTwoChannels_4", resourceCulture); }
        }

        internal static string Gen_Pers_ManagerInPool_1
        {
            get { return ResourceManager.GetString("Gen_Pers_ManagerInPool_1", resourceCulture); }
        }

        internal static string Gen_Pers_MissingStorage
        {
            get { return ResourceManager.GetString("Gen_Pers_MissingStorage", resourceCulture); }
        }

        internal static string Gen_Pers_NoChannelGroups_2
        {
            get { return ResourceManager.GetString("Gen_Pers_NoChannelGroups_2", resourceCulture); }
        }

        internal static string Gen_Pers_OnlyOne_2
        {
            get { return ResourceManager.GetString("Gen_Pers_OnlyOne_2", resourceCulture); }
        }

        internal static string Gen_Pers_RelSameArch
        {
            get { return ResourceManager.GetString("Gen_Pers_RelSameArch", resourceCulture); }
        }

        internal static string Gen_Pers_SameArchiveName_1
        {
            get { return ResourceManager.GetString("Gen_Pers_SameArchiveName_1", resourceCulture); }
        }

        internal static string Gen_Pers_Task
        {
            get { return ResourceManager.GetString("Gen_Pers_Task", resourceCulture); }
        }

        internal static string Gen_Std_Check_AppNotIECId_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_AppNotIECId_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_AppNotSet_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_AppNotSet_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_ArraySizeValNoInt_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_ArraySizeValNoInt_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_DevNotFound_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_DevNotFound_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_IPoolInstanceMayNotReference_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_IPoolInstanceMayNotReference_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_IncompatibleIoTask_6
        {
            get { return ResourceManager.GetString("Gen_Std_Check_IncompatibleIoTask_6", resourceCulture); }
        }

        internal static string Gen_Std_Check_InterAppSameDev
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InterAppSameDev", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvAppPath_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvAppPath_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvMapping_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvMapping_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvOwnership_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvOwnership_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvParamVal_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvParamVal_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvParam_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvParam_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvProxyType_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvProxyType_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvType_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvType_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvalidInstRef_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvalidInstRef_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_InvalidSlotConnection_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_InvalidSlotConnection_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_IoGeneric_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_IoGeneric_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_IoInPool
        {
            get { return ResourceManager.GetString("Gen_Std_Check_IoInPool", resourceCulture); }
        }

        internal static string Gen_Std_Check_MissingInstRef_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MissingInstRef_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_MissingMapping_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MissingMapping_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_MissingSlotConnection_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MissingSlotConnection_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_MissingToplevelInfo_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MissingToplevelInfo_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_ModuleNotFound_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_ModuleNotFound_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_MoreThanOneParent_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MoreThanOneParent_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_MustRef_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_MustRef_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_NonToplevelAsToplevel_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_NonToplevelAsToplevel_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_NotAToplevelModule_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_NotAToplevelModule_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_Ref_Remote_No_Proxy_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_Ref_Remote_No_Proxy_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_ReferenceTargetNotFound_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_ReferenceTargetNotFound_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_StdTaskNotFound_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_StdTaskNotFound_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_Task
        {
            get { return ResourceManager.GetString("Gen_Std_Check_Task", resourceCulture); }
        }

        internal static string Gen_Std_Check_TaskNotSet_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_TaskNotSet_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_TooFewConnections_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_TooFewConnections_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_TooFewInstRefs_3
        {
            get { return ResourceManager.GetString("Gen_Std_Check_TooFewInstRefs_3", resourceCulture); }
        }

        internal static string Gen_Std_Check_TooManyConnections_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_TooManyConnections_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_TooManyInstRefs_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_TooManyInstRefs_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_ToplevelAsSubmodule_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_ToplevelAsSubmodule_2", resourceCulture); }
        }

        internal static string Gen_Std_Check_UnexpTL_1
        {
            get { return ResourceManager.GetString("Gen_Std_Check_UnexpTL_1", resourceCulture); }
        }

        internal static string Gen_Std_Check_UnexpectedToplevelInfo_2
        {
            get { return ResourceManager.GetString("Gen_Std_Check_UnexpectedToplevelInfo_2", resourceCulture); }
        }

        internal static string Gen_Std_CouldNotCreateGVL
        {
            get { return ResourceManager.GetString("Gen_Std_CouldNotCreateGVL", resourceCulture); }
        }

        internal static string Gen_Std_Factory_Desc
        {
            get { return ResourceManager.GetString("Gen_Std_Factory_Desc", resourceCulture); }
        }

        internal static string Gen_Std_Factory_Name
        {
            get { return ResourceManager.GetString("Gen_Std_Factory_Name", resourceCulture); }
        }

        internal static string Gen_Std_LimitsNotCorrect
        {
            get { return ResourceManager.GetString("Gen_Std_LimitsNotCorrect", resourceCulture); }
        }

        internal static string Gen_Std_SharedObsolete
        {
            get { return ResourceManager.GetString("Gen_Std_SharedObsolete", resourceCulture); }
        }

        internal static string Gen_Std_Task
        {
            get { return ResourceManager.GetString("Gen_Std_Task", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_App_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_App_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_AssignComAddresses
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_AssignComAddresses", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_EntryPoints_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_EntryPoints_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_InitCode_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_InitCode_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_InstanceDecls_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_InstanceDecls_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_Io_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_Io_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_ModuleInfos
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_ModuleInfos", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_NVLReceivers
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_NVLReceivers", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_NVLSenders_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_NVLSenders_1", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_POUPool
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_POUPool", resourceCulture); }
        }

        internal static string Gen_Std_TaskP_ProxyInstances_1
        {
            get { return ResourceManager.GetString("Gen_Std_TaskP_ProxyInstances_1", resourceCulture); }
        }

        internal static string Gen_Std_ValNotInLimit_1
        {
            get { return ResourceManager.GetString("Gen_Std_ValNotInLimit_1", resourceCulture); }
        }

        internal static string Gen_Visu_AppNotFound_1
        {
            get { return ResourceManager.GetString("Gen_Visu_AppNotFound_1", resourceCulture); }
        }

        internal static string Gen_Visu_Check_DefaultTemplMissing
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_DefaultTemplMissing", resourceCulture); }
        }

        internal static string Gen_Visu_Check_EmbNoPage_2
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_EmbNoPage_2", resourceCulture); }
        }

        internal static string Gen_Visu_Check_EmbTargetApp_3
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_EmbTargetApp_3", resourceCulture); }
        }

        internal static string Gen_Visu_Check_EmbTargetNoPage_3
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_EmbTargetNoPage_3", resourceCulture); }
        }

        internal static string Gen_Visu_Check_EmbTargetNotFound_3
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_EmbTargetNotFound_3", resourceCulture); }
        }

        internal static string Gen_Visu_Check_EmbTargetSelf_3
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_EmbTargetSelf_3", resourceCulture); }
        }

        internal static string Gen_Visu_Check_NoAncestor_2
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_NoAncestor_2", resourceCulture); }
        }

        internal static string Gen_Visu_Check_NoEmbOrToplevelTab_1
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_NoEmbOrToplevelTab_1", resourceCulture); }
        }

        internal static string Gen_Visu_Check_NoToplevelTab
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_NoToplevelTab", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TabHGeo
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TabHGeo", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TabOvrFrm
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TabOvrFrm", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TabTemplatesColo
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TabTemplatesColo", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TabTemplatesLoc
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TabTemplatesLoc", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TabVGeo
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TabVGeo", resourceCulture); }
        }

        internal static string Gen_Visu_Check_Task
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_Task", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TaskPToplevel
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TaskPToplevel", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TemplElemArea_1
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TemplElemArea_1", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TemplElemMissing_1
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TemplElemMissing_1", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TemplElemType_1
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TemplElemType_1", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TemplHasInterface
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TemplHasInterface", resourceCulture); }
        }

        internal static string Gen_Visu_Check_TemplNotFound_1
        {
            get { return ResourceManager.GetString("Gen_Visu_Check_TemplNotFound_1", resourceCulture); }
        }

        internal static string Gen_Visu_DamagedMissingFrame
        {
            get { return ResourceManager.GetString("Gen_Visu_DamagedMissingFrame", resourceCulture); }
        }

        internal static string Gen_Visu_ExpectedFrame
        {
            get { return ResourceManager.GetString("Gen_Visu_ExpectedFrame", resourceCulture); }
        }

        internal static string Gen_Visu_Factory_Desc
        {
            get { return ResourceManager.GetString("Gen_Visu_Factory_Desc", resourceCulture); }
        }

        internal static string Gen_Visu_Factory_Name
        {
            get { return ResourceManager.GetString("Gen_Visu_Factory_Name", resourceCulture); }
        }

        internal static string Gen_Visu_NoVisualizationProfileSet
        {
            get { return ResourceManager.GetString("Gen_Visu_NoVisualizationProfileSet", resourceCulture); }
        }

        internal static string Gen_Visu_TabNameTooLong_1
        {
            get { return ResourceManager.GetString("Gen_Visu_TabNameTooLong_1", resourceCulture); }
        }

        internal static string Gen_Visu_Task
        {
            get { return ResourceManager.GetString("Gen_Visu_Task", resourceCulture); }
        }

        internal static string Gen_Visu_TaskP_CreatePages
        {
            get { return ResourceManager.GetString("Gen_Visu_TaskP_CreatePages", resourceCulture); }
        }

        internal static string Gen_Visu_TaskP_CreateToplevel
        {
            get { return ResourceManager.GetString("Gen_Visu_TaskP_CreateToplevel", resourceCulture); }
        }

        internal static string Gen_Visu_TaskP_Remove
        {
            get { return ResourceManager.GetString("Gen_Visu_TaskP_Remove", resourceCulture); }
        }

        internal static string Gen_Visu_TaskP_Scan
        {
            get { return ResourceManager.GetString("Gen_Visu_TaskP_Scan", resourceCulture); }
        }

        internal static string Gen_Visu_TaskP_Update
        {
            get { return ResourceManager.GetString("Gen_Visu_TaskP_Update", resourceCulture); }
        }

        internal static string Gen_Visu_TooManyTabs
        {
            get { return ResourceManager.GetString("Gen_Visu_TooManyTabs", resourceCulture); }
        }

        internal static string Gen_Visu_TooManyTabsV
        {
            get { return ResourceManager.GetString("Gen_Visu_TooManyTabsV", resourceCulture); }
        }

        internal static string IOH_Err_Channel_Already_Mapped_2
        {
            get { return ResourceManager.GetString("IOH_Err_Channel_Already_Mapped_2", resourceCulture); }
        }

        internal static string Inf_RelatedMessage
        {
            get { return ResourceManager.GetString("Inf_RelatedMessage", resourceCulture); }
        }

        internal static string InpAss_Cat_ModuleInstances
        {
            get { return ResourceManager.GetString("InpAss_Cat_ModuleInstances", resourceCulture); }
        }

        internal static string InpAss_Cat_ModuleIos
        {
            get { return ResourceManager.GetString("InpAss_Cat_ModuleIos", resourceCulture); }
        }

        internal static string InpCat_Apps
        {
            get { return ResourceManager.GetString("InpCat_Apps", resourceCulture); }
        }

        internal static string InpCat_Tasks
        {
            get { return ResourceManager.GetString("InpCat_Tasks", resourceCulture); }
        }

        internal static string Input_Cat_Imagepools
        {
            get { return ResourceManager.GetString("Input_Cat_Imagepools", resourceCulture); }
        }

        internal static string Input_Cat_Keywords
        {
            get { return ResourceManager.GetString("Input_Cat_Keywords", resourceCulture); }
        }

        internal static string Input_Cat_Sections
        {
            get { return ResourceManager.GetString("Input_Cat_Sections", resourceCulture); }
        }

        internal static string Input_Cat_Textlists
        {
            get { return ResourceManager.GetString("Input_Cat_Textlists", resourceCulture); }
        }

        internal static string MH_Diag_FillUnambigious_1
        {
            get { return ResourceManager.GetString("MH_Diag_FillUnambigious_1", resourceCulture); }
        }

        internal static string MIO_TreePositionText
        {
            get { return ResourceManager.GetString("MIO_TreePositionText", resourceCulture); }
        }

        internal static string MI_IoMissing_Display
        {
            get { return ResourceManager.GetString("MI_IoMissing_Display", resourceCulture); }
        }

        internal static string MI_IoVoid_Display
        {
            get { return ResourceManager.GetString("MI_IoVoid_Display", resourceCulture); }
        }

        internal static string MRep_DuplicateModule_1
        {
            get { return ResourceManager.GetString("MRep_DuplicateModule_1", resourceCulture); }
        }

        internal static string MSPec_Prod_TrueOrFalse
        {
            get { return ResourceManager.GetString("MSPec_Prod_TrueOrFalse", resourceCulture); }
        }

        internal static string MSpec_Err_MaxCardOutOfRange
        {
            get { return ResourceManager.GetString("MSpec_Err_MaxCardOutOfRange", resourceCulture); }
        }

        internal static string MSpec_Err_MinCardOutOfRange
        {
            get { return ResourceManager.GetString("MSpec_Err_MinCardOutOfRange", resourceCulture); }
        }

        internal static string MSpec_Prod_ImageId
        {
            get { return ResourceManager.GetString("MSpec_Prod_ImageId", resourceCulture); }
        }

        internal static string MSpec_Prod_ImagePoolName
        {
            get { return ResourceManager.GetString("MSpec_Prod_ImagePoolName", resourceCulture); }
        }

        internal static string MSpec_Prod_Operator
        {
            get { return ResourceManager.GetString("MSpec_Prod_Operator", resourceCulture); }
        }

        internal static string MSpec_Prod_TextId
        {
            get { return ResourceManager.GetString("MSpec_Prod_TextId", resourceCulture); }
        }

        internal static string MSpec_Prod_TextlistName
        {
            get { return ResourceManager.GetString("MSpec_Prod_TextlistName", resourceCulture); }
        }

        internal static string MSpec_Prod_VisuName
        {
            get { return ResourceManager.GetString("MSpec_Prod_VisuName", resourceCulture); }
        }

        internal static string MSpec_Type_Boolean
        {
            get { return ResourceManager.GetString("MSpec_Type_Boolean", resourceCulture); }
        }

        internal static string MSpec_Type_CategoryPath
        {
            get { return ResourceManager.GetString("MSpec_Type_CategoryPath", resourceCulture); }
        }

        internal static string MSpec_Type_CustomTaskFlags
        {
            get { return ResourceManager.GetString("MSpec_Type_CustomTaskFlags", resourceCulture); }
        }

        internal static string MSpec_Type_Id
        {
            get { return ResourceManager.GetString("MSpec_Type_Id", resourceCulture); }
        }

        internal static string MSpec_Type_IdOrNothing
        {
            get { return ResourceManager.GetString("MSpec_Type_IdOrNothing", resourceCulture); }
        }

        internal static string MSpec_Type_ImageId
        {
            get { return ResourceManager.GetString("MSpec_Type_ImageId", resourceCulture); }
        }

        internal static string MSpec_Type_Lit
        {
            get { return ResourceManager.GetString("MSpec_Type_Lit", resourceCulture); }
        }

        internal static string MSpec_Type_PragmaList
        {
            get { return ResourceManager.GetString("MSpec_Type_PragmaList", resourceCulture); }
        }

        internal static string MSpec_Type_QId
        {
            get { return ResourceManager.GetString("MSpec_Type_QId", resourceCulture); }
        }

        internal static string MSpec_Type_SlotCard
        {
            get { return ResourceManager.GetString("MSpec_Type_SlotCard", resourceCulture); }
        }

        internal static string MSpec_Type_SlotType
        {
            get { return ResourceManager.GetString("MSpec_Type_SlotType", resourceCulture); }
        }

        internal static string MSpec_Type_StdTaskFlags
        {
            get { return ResourceManager.GetString("MSpec_Type_StdTaskFlags", resourceCulture); }
        }

        internal static string MSpec_Type_StringLit
        {
            get { return ResourceManager.GetString("MSpec_Type_StringLit", resourceCulture); }
        }

        internal static string MSpec_Type_Subrange
        {
            get { return ResourceManager.GetString("MSpec_Type_Subrange", resourceCulture); }
        }

        internal static string MSpec_Type_TaskRef
        {
            get { return ResourceManager.GetString("MSpec_Type_TaskRef", resourceCulture); }
        }

        internal static string MSpec_Type_TextId
        {
            get { return ResourceManager.GetString("MSpec_Type_TextId", resourceCulture); }
        }

        internal static string MSpec_Type_Timespan
        {
            get { return ResourceManager.GetString("MSpec_Type_Timespan", resourceCulture); }
        }

        internal static string MSpec_Type_VarPath
        {
            get { return ResourceManager.GetString("MSpec_Type_VarPath", resourceCulture); }
        }

        internal static string MSpec_Type_VisuList
        {
            get { return ResourceManager.GetString("MSpec_Type_VisuList", resourceCulture); }
        }

        internal static string MTF_AllSubsMustBeUnique
        {
            get { return ResourceManager.GetString("MTF_AllSubsMustBeUnique", resourceCulture); }
        }

        internal static string MTF_NameNotUnique_1
        {
            get { return ResourceManager.GetString("MTF_NameNotUnique_1", resourceCulture); }
        }

        internal static string MTF_NameNotValid_1
        {
            get { return ResourceManager.GetString("MTF_NameNotValid_1", resourceCulture); }
        }

        internal static string MTF_RefsMustNotBeRenamed
        {
            get { return ResourceManager.GetString("MTF_RefsMustNotBeRenamed", resourceCulture); }
        }

        internal static string MTF_SlotsMustNotBeRenamed
        {
            get { return ResourceManager.GetString("MTF_SlotsMustNotBeRenamed", resourceCulture); }
        }

        internal static string MessageCatModuleTree
        {
            get { return ResourceManager.GetString("MessageCatModuleTree", resourceCulture); }
        }

        internal static string ModuleTree_Description
        {
            get { return ResourceManager.GetString("ModuleTree_Description", resourceCulture); }
        }

        internal static string ModuleTree_Name
        {
            get { return ResourceManager.GetString("ModuleTree_Name", resourceCulture); }
        }

        internal static string Msg_CompileCancel
        {
            get { return ResourceManager.GetString("Msg_CompileCancel", resourceCulture); }
        }

        internal static string Msg_LoginCancel
        {
            get { return ResourceManager.GetString("Msg_LoginCancel", resourceCulture); }
        }

        internal static string ObjMDecl_NoValidName
        {
            get { return ResourceManager.GetString("ObjMDecl_NoValidName", resourceCulture); }
        }

        internal static string Obj_MDecl_Basename
        {
            get { return ResourceManager.GetString("Obj_MDecl_Basename", resourceCulture); }
        }

        internal static string Obj_MDecl_Name
        {
            get { return ResourceManager.GetString("Obj_MDecl_Name", resourceCulture); }
        }

        internal static string Persist_AttrForNonPersistableVar
        {
            get { return ResourceManager.GetString("Persist_AttrForNonPersistableVar", resourceCulture); }
        }

        internal static string Persist_AttrNoGroupName_1
        {
            get { return ResourceManager.GetString("Persist_AttrNoGroupName_1", resourceCulture); }
        }

        internal static string Persist_AttrOnlyForStructFB_1
        {
            get { return ResourceManager.GetString("Persist_AttrOnlyForStructFB_1", resourceCulture); }
        }

        internal static string Persist_ConflictingAttributes
        {
            get { return ResourceManager.GetString("Persist_ConflictingAttributes", resourceCulture); }
        }

        internal static string Persist_ConflictingAttributes_2
        {
            get { return ResourceManager.GetString("Persist_ConflictingAttributes_2", resourceCulture); }
        }

        internal static string Persist_Constant
        {
            get { return ResourceManager.GetString("Persist_Constant", resourceCulture); }
        }

        internal static string Persist_DeclInUnion
        {
            get { return ResourceManager.GetString("Persist_DeclInUnion", resourceCulture); }
        }

        internal static string Persist_InsideVAR_PERSISTENT_2
        {
            get { return ResourceManager.GetString("Persist_InsideVAR_PERSISTENT_2", resourceCulture); }
        }

        internal static string Persist_InvalidSetUnionRep_2
        {
            get { return ResourceManager.GetString("Persist_InvalidSetUnionRep_2", resourceCulture); }
        }

        internal static string Persist_MoreThanOneDeclInUnion
        {
            get { return ResourceManager.GetString("Persist_MoreThanOneDeclInUnion", resourceCulture); }
        }

        internal static string Persist_MoreThanOneRepInUnion
        {
            get { return ResourceManager.GetString("Persist_MoreThanOneRepInUnion", resourceCulture); }
        }

        internal static string Persist_NoDefGroup_2
        {
            get { return ResourceManager.GetString("Persist_NoDefGroup_2", resourceCulture); }
        }

        internal static string Persist_NonASCIIInstancePath_1
        {
            get { return ResourceManager.GetString("Persist_NonASCIIInstancePath_1", resourceCulture); }
        }

        internal static string Persist_NonASCIIVar
        {
            get { return ResourceManager.GetString("Persist_NonASCIIVar", resourceCulture); }
        }

        internal static string Persist_Prod_ChannelInstanceName
        {
            get { return ResourceManager.GetString("Persist_Prod_ChannelInstanceName", resourceCulture); }
        }

        internal static string Persist_Prod_DefinitionName
        {
            get { return ResourceManager.GetString("Persist_Prod_DefinitionName", resourceCulture); }
        }

        internal static string Persist_Prod_ID
        {
            get { return ResourceManager.GetString("Persist_Prod_ID", resourceCulture); }
        }

        internal static string Persist_Prod_IDList
        {
            get { return ResourceManager.GetString("Persist_Prod_IDList", resourceCulture); }
        }

        internal static string Persist_Prod_QID
        {
            get { return ResourceManager.GetString("Persist_Prod_QID", resourceCulture); }
        }

        internal static string Persist_Prod_QIDList
        {
            get { return ResourceManager.GetString("Persist_Prod_QIDList", resourceCulture); }
        }

        internal static string Persist_Prod_Semicolon
        {
            get { return ResourceManager.GetString("Persist_Prod_Semicolon", resourceCulture); }
        }

        internal static string Persist_Related_0
        {
            get { return ResourceManager.GetString("Persist_Related_0", resourceCulture); }
        }

        internal static string Persist_Related_1
        {
            get { return ResourceManager.GetString("Persist_Related_1", resourceCulture); }
        }

        internal static string Persist_StatConfigData_1
        {
            get { return ResourceManager.GetString("Persist_StatConfigData_1", resourceCulture); }
        }

        internal static string Persist_StatData_1
        {
            get { return ResourceManager.GetString("Persist_StatData_1", resourceCulture); }
        }

        internal static string Persist_StatInfo_3
        {
            get { return ResourceManager.GetString("Persist_StatInfo_3", resourceCulture); }
        }

        internal static string Persist_StatTime_1
        {
            get { return ResourceManager.GetString("Persist_StatTime_1", resourceCulture); }
        }

        internal static string Persist_UnassignedGroup_1
        {
            get { return ResourceManager.GetString("Persist_UnassignedGroup_1", resourceCulture); }
        }

        internal static string Persist_UnexpectedId_2
        {
            get { return ResourceManager.GetString("Persist_UnexpectedId_2", resourceCulture); }
        }

        internal static string Persist_UnexpectedToken_1
        {
            get { return ResourceManager.GetString("Persist_UnexpectedToken_1", resourceCulture); }
        }

        internal static string Persist_UnionRepAttrInNonUnion_1
        {
            get { return ResourceManager.GetString("Persist_UnionRepAttrInNonUnion_1", resourceCulture); }
        }

        internal static string Persist_UnionRepAttrWithValue_1
        {
            get { return ResourceManager.GetString("Persist_UnionRepAttrWithValue_1", resourceCulture); }
        }

        internal static string Persist_UnionSetRepNotAllowedHere_1
        {
            get { return ResourceManager.GetString("Persist_UnionSetRepNotAllowedHere_1", resourceCulture); }
        }

        internal static string Persist_UnionWithPersistAndRep_2
        {
            get { return ResourceManager.GetString("Persist_UnionWithPersistAndRep_2", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantContainsPointerOrRefOrItf
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantContainsPointerOrRefOrItf", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantContainsStrOrFloat
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantContainsStrOrFloat", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantContainsUniontWithoutRep
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantContainsUniontWithoutRep", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantInvalid
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantInvalid", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantSizeOfMembersSmallerThanUnion
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantSizeOfMembersSmallerThanUnion", resourceCulture); }
        }

        internal static string Persist_Union_RepresentantSmallerThanUnion
        {
            get { return ResourceManager.GetString("Persist_Union_RepresentantSmallerThanUnion", resourceCulture); }
        }

        internal static string Persist_VarNoPersistentMembers_2
        {
            get { return ResourceManager.GetString("Persist_VarNoPersistentMembers_2", resourceCulture); }
        }

        internal static string Persist_WStringNotSupported
        {
            get { return ResourceManager.GetString("Persist_WStringNotSupported", resourceCulture); }
        }

        internal static string Persist_Warn_DataLoss
        {
            get { return ResourceManager.GetString("Persist_Warn_DataLoss", resourceCulture); }
        }

        internal static string Print_DevCons
        {
            get { return ResourceManager.GetString("Print_DevCons", resourceCulture); }
        }

        internal static string Print_INSTREFS
        {
            get { return ResourceManager.GetString("Print_INSTREFS", resourceCulture); }
        }

        internal static string Print_IO
        {
            get { return ResourceManager.GetString("Print_IO", resourceCulture); }
        }

        internal static string Print_MODULE
        {
            get { return ResourceManager.GetString("Print_MODULE", resourceCulture); }
        }

        internal static string Print_ModCons
        {
            get { return ResourceManager.GetString("Print_ModCons", resourceCulture); }
        }

        internal static string Print_PARAM
        {
            get { return ResourceManager.GetString("Print_PARAM", resourceCulture); }
        }

        internal static string Print_PERSIST_CHAN
        {
            get { return ResourceManager.GetString("Print_PERSIST_CHAN", resourceCulture); }
        }

        internal static string Print_PERSIST_MAN
        {
            get { return ResourceManager.GetString("Print_PERSIST_MAN", resourceCulture); }
        }

        internal static string Print_REFERNECES
        {
            get { return ResourceManager.GetString("Print_REFERNECES", resourceCulture); }
        }

        internal static string Print_SelHome1
        {
            get { return ResourceManager.GetString("Print_SelHome1", resourceCulture); }
        }

        internal static string Print_TOP
        {
            get { return ResourceManager.GetString("Print_TOP", resourceCulture); }
        }

        internal static string Print_TaskHigh
        {
            get { return ResourceManager.GetString("Print_TaskHigh", resourceCulture); }
        }

        internal static string Print_TaskLow
        {
            get { return ResourceManager.GetString("Print_TaskLow", resourceCulture); }
        }

        internal static string Print_TaskMid
        {
            get { return ResourceManager.GetString("Print_TaskMid", resourceCulture); }
        }

        internal static string Print_VISU
        {
            get { return ResourceManager.GetString("Print_VISU", resourceCulture); }
        }

        internal static string Print_Visu_Emb
        {
            get { return ResourceManager.GetString("Print_Visu_Emb", resourceCulture); }
        }

        internal static string Print_Visu_Page
        {
            get { return ResourceManager.GetString("Print_Visu_Page", resourceCulture); }
        }

        internal static string Print_Visu_Top
        {
            get { return ResourceManager.GetString("Print_Visu_Top", resourceCulture); }
        }

        internal static string ProjComp_Property
        {
            get { return ResourceManager.GetString("ProjComp_Property", resourceCulture); }
        }

        internal static string ProjComp_Root
        {
            get { return ResourceManager.GetString("ProjComp_Root", resourceCulture); }
        }

        internal static string ProjComp_Value
        {
            get { return ResourceManager.GetString("ProjComp_Value", resourceCulture); }
        }

        internal static string Prs_Prod_DefName
        {
            get { return ResourceManager.GetString("Prs_Prod_DefName", resourceCulture); }
        }

        internal static string Prs_Prod_EnumValues_1
        {
            get { return ResourceManager.GetString("Prs_Prod_EnumValues_1", resourceCulture); }
        }

        internal static string Prs_Prod_FBName
        {
            get { return ResourceManager.GetString("Prs_Prod_FBName", resourceCulture); }
        }

        internal static string Prs_Prod_FlagValues_1
        {
            get { return ResourceManager.GetString("Prs_Prod_FlagValues_1", resourceCulture); }
        }

        internal static string Prs_Prod_ImportedModuleName
        {
            get { return ResourceManager.GetString("Prs_Prod_ImportedModuleName", resourceCulture); }
        }

        internal static string Prs_Prod_IntLit
        {
            get { return ResourceManager.GetString("Prs_Prod_IntLit", resourceCulture); }
        }

        internal static string Prs_Prod_Keyword_1
        {
            get { return ResourceManager.GetString("Prs_Prod_Keyword_1", resourceCulture); }
        }

        internal static string Prs_Prod_Lit
        {
            get { return ResourceManager.GetString("Prs_Prod_Lit", resourceCulture); }
        }

        internal static string Prs_Prod_Modifier
        {
            get { return ResourceManager.GetString("Prs_Prod_Modifier", resourceCulture); }
        }

        internal static string Prs_Prod_ModuleName
        {
            get { return ResourceManager.GetString("Prs_Prod_ModuleName", resourceCulture); }
        }

        internal static string Prs_Prod_Operator_1
        {
            get { return ResourceManager.GetString("Prs_Prod_Operator_1", resourceCulture); }
        }

        internal static string Prs_Prod_SecName
        {
            get { return ResourceManager.GetString("Prs_Prod_SecName", resourceCulture); }
        }

        internal static string Prs_Prod_SecTarget
        {
            get { return ResourceManager.GetString("Prs_Prod_SecTarget", resourceCulture); }
        }

        internal static string Prs_Prod_Semicolon
        {
            get { return ResourceManager.GetString("Prs_Prod_Semicolon", resourceCulture); }
        }

        internal static string Prs_Prod_StringLit
        {
            get { return ResourceManager.GetString("Prs_Prod_StringLit", resourceCulture); }
        }

        internal static string Prs_Prod_UntypedNumericLiteral
        {
            get { return ResourceManager.GetString("Prs_Prod_UntypedNumericLiteral", resourceCulture); }
        }

        internal static string Prs_Prod_Val
        {
            get { return ResourceManager.GetString("Prs_Prod_Val", resourceCulture); }
        }

        internal static string ReadDecls_Task_Analyze_Desc
        {
            get { return ResourceManager.GetString("ReadDecls_Task_Analyze_Desc", resourceCulture); }
        }

        internal static string ReadDecls_Task_Search_Desc
        {
            get { return ResourceManager.GetString("ReadDecls_Task_Search_Desc", resourceCulture); }
        }

        internal static string ReadDecls_Task_Sort_Desc
        {
            get { return ResourceManager.GetString("ReadDecls_Task_Sort_Desc", resourceCulture); }
        }

        internal static string ReadDecls_Task_Units
        {
            get { return ResourceManager.GetString("ReadDecls_Task_Units", resourceCulture); }
        }

        internal static string Sev_Error
        {
            get { return ResourceManager.GetString("Sev_Error", resourceCulture); }
        }

        internal static string Sev_Info
        {
            get { return ResourceManager.GetString("Sev_Info", resourceCulture); }
        }

        internal static string Sev_Warning
        {
            get { return ResourceManager.GetString("Sev_Warning", resourceCulture); }
        }

        internal static string StdExt_CatCompInvChar
        {
            get { return ResourceManager.GetString("StdExt_CatCompInvChar", resourceCulture); }
        }

        internal static string StdExt_DefAppName
        {
            get { return ResourceManager.GetString("StdExt_DefAppName", resourceCulture); }
        }

        internal static string StdExt_DefModLibNotFoundInProj
        {
            get { return ResourceManager.GetString("StdExt_DefModLibNotFoundInProj", resourceCulture); }
        }

        internal static string StdExt_DefModuleForRef
        {
            get { return ResourceManager.GetString("StdExt_DefModuleForRef", resourceCulture); }
        }

        internal static string StdExt_DefModuleLibNotFound_1
        {
            get { return ResourceManager.GetString("StdExt_DefModuleLibNotFound_1", resourceCulture); }
        }

        internal static string StdExt_DefModuleNameWithoudDefModule
        {
            get { return ResourceManager.GetString("StdExt_DefModuleNameWithoudDefModule", resourceCulture); }
        }

        internal static string StdExt_DefModuleWithoutName
        {
            get { return ResourceManager.GetString("StdExt_DefModuleWithoutName", resourceCulture); }
        }

        internal static string StdExt_DefMustBeUpdated_2
        {
            get { return ResourceManager.GetString("StdExt_DefMustBeUpdated_2", resourceCulture); }
        }

        internal static string StdExt_DefNotApplicableForSlots_2
        {
            get { return ResourceManager.GetString("StdExt_DefNotApplicableForSlots_2", resourceCulture); }
        }

        internal static string StdExt_DefsMutuallyExclusive_2
        {
            get { return ResourceManager.GetString("StdExt_DefsMutuallyExclusive_2", resourceCulture); }
        }

        internal static string StdExt_DuplicateDefName_1
        {
            get { return ResourceManager.GetString("StdExt_DuplicateDefName_1", resourceCulture); }
        }

        internal static string StdExt_DuplicateInstName_1
        {
            get { return ResourceManager.GetString("StdExt_DuplicateInstName_1", resourceCulture); }
        }

        internal static string StdExt_DuplicateInstRef_1
        {
            get { return ResourceManager.GetString("StdExt_DuplicateInstRef_1", resourceCulture); }
        }

        internal static string StdExt_DuplicateIoId_1
        {
            get { return ResourceManager.GetString("StdExt_DuplicateIoId_1", resourceCulture); }
        }

        internal static string StdExt_DuplicateSlodId_1
        {
            get { return ResourceManager.GetString("StdExt_DuplicateSlodId_1", resourceCulture); }
        }

        internal static string StdExt_ExpectedInterfaceType
        {
            get { return ResourceManager.GetString("StdExt_ExpectedInterfaceType", resourceCulture); }
        }

        internal static string StdExt_ExpectedPointerToT
        {
            get { return ResourceManager.GetString("StdExt_ExpectedPointerToT", resourceCulture); }
        }

        internal static string StdExt_ExpectedPointerToT_3
        {
            get { return ResourceManager.GetString("StdExt_ExpectedPointerToT_3", resourceCulture); }
        }

        internal static string StdExt_GVLNameInvalid
        {
            get { return ResourceManager.GetString("StdExt_GVLNameInvalid", resourceCulture); }
        }

        internal static string StdExt_InitialNotInLimit
        {
            get { return ResourceManager.GetString("StdExt_InitialNotInLimit", resourceCulture); }
        }

        internal static string StdExt_Input
        {
            get { return ResourceManager.GetString("StdExt_Input", resourceCulture); }
        }

        internal static string StdExt_InterfaceType
        {
            get { return ResourceManager.GetString("StdExt_InterfaceType", resourceCulture); }
        }

        internal static string StdExt_InvStdTaskPrio_2
        {
            get { return ResourceManager.GetString("StdExt_InvStdTaskPrio_2", resourceCulture); }
        }

        internal static string StdExt_InvalidDefModuleName_1
        {
            get { return ResourceManager.GetString("StdExt_InvalidDefModuleName_1", resourceCulture); }
        }

        internal static string StdExt_LimitsNotCorrect
        {
            get { return ResourceManager.GetString("StdExt_LimitsNotCorrect", resourceCulture); }
        }

        internal static string StdExt_MemberStartsWithInstancePrefix_4
        {
            get { return ResourceManager.GetString("StdExt_MemberStartsWithInstancePrefix_4", resourceCulture); }
        }

        internal static string StdExt_MetadataNotUpdated
        {
            get { return ResourceManager.GetString("StdExt_MetadataNotUpdated", resourceCulture); }
        }

        internal static string StdExt_Method
        {
            get { return ResourceManager.GetString("StdExt_Method", resourceCulture); }
        }

        internal static string StdExt_MethodHasArgs_2
        {
            get { return ResourceManager.GetString("StdExt_MethodHasArgs_2", resourceCulture); }
        }

        internal static string StdExt_MethodNotFound_2
        {
            get { return ResourceManager.GetString("StdExt_MethodNotFound_2", resourceCulture); }
        }

        internal static string StdExt_MoreThanOneIoTask
        {
            get { return ResourceManager.GetString("StdExt_MoreThanOneIoTask", resourceCulture); }
        }

        internal static string StdExt_NoIoTaskDefined
        {
            get { return ResourceManager.GetString("StdExt_NoIoTaskDefined", resourceCulture); }
        }

        internal static string StdExt_NoTaskDefined
        {
            get { return ResourceManager.GetString("StdExt_NoTaskDefined", resourceCulture); }
        }

        internal static string StdExt_NotCorrectVarCount
        {
            get { return ResourceManager.GetString("StdExt_NotCorrectVarCount", resourceCulture); }
        }

        internal static string StdExt_Output
        {
            get { return ResourceManager.GetString("StdExt_Output", resourceCulture); }
        }

        internal static string StdExt_ParamInitValInvalid_3
        {
            get { return ResourceManager.GetString("StdExt_ParamInitValInvalid_3", resourceCulture); }
        }

        internal static string StdExt_PersistChannelLacksInput_1
        {
            get { return ResourceManager.GetString("StdExt_PersistChannelLacksInput_1", resourceCulture); }
        }

        internal static string StdExt_PersistenceChannelInputType_2
        {
            get { return ResourceManager.GetString("StdExt_PersistenceChannelInputType_2", resourceCulture); }
        }

        internal static string StdExt_PointerType
        {
            get { return ResourceManager.GetString("StdExt_PointerType", resourceCulture); }
        }

        internal static string StdExt_PrimitiveOrEnumType
        {
            get { return ResourceManager.GetString("StdExt_PrimitiveOrEnumType", resourceCulture); }
        }

        internal static string StdExt_Property
        {
            get { return ResourceManager.GetString("StdExt_Property", resourceCulture); }
        }

        internal static string StdExt_RelatedMsg
        {
            get { return ResourceManager.GetString("StdExt_RelatedMsg", resourceCulture); }
        }

        internal static string StdExt_TooManyDefAllocs_2
        {
            get { return ResourceManager.GetString("StdExt_TooManyDefAllocs_2", resourceCulture); }
        }

        internal static string StdExt_Transition
        {
            get { return ResourceManager.GetString("StdExt_Transition", resourceCulture); }
        }

        internal static string StdExt_VarCouldNotDetermineInitVal_2
        {
            get { return ResourceManager.GetString("StdExt_VarCouldNotDetermineInitVal_2", resourceCulture); }
        }

        internal static string StdExt_VarGenericMsg_3
        {
            get { return ResourceManager.GetString("StdExt_VarGenericMsg_3", resourceCulture); }
        }

        internal static string StdExt_VarInputNotFound_2
        {
            get { return ResourceManager.GetString("StdExt_VarInputNotFound_2", resourceCulture); }
        }

        internal static string StdExt_VarInvalidDefault_3
        {
            get { return ResourceManager.GetString("StdExt_VarInvalidDefault_3", resourceCulture); }
        }

        internal static string StdExt_VarInvalidMax_3
        {
            get { return ResourceManager.GetString("StdExt_VarInvalidMax_3", resourceCulture); }
        }

        internal static string StdExt_VarInvalidMin_3
        {
            get { return ResourceManager.GetString("StdExt_VarInvalidMin_3", resourceCulture); }
        }

        internal static string StdExt_VarMinMaxOnlyNumeric
        {
            get { return ResourceManager.GetString("StdExt_VarMinMaxOnlyNumeric", resourceCulture); }
        }

        internal static string StdExt_VarNotFound_3
        {
            get { return ResourceManager.GetString("StdExt_VarNotFound_3", resourceCulture); }
        }

        internal static string StdExt_VarNotIntegral_2
        {
            get { return ResourceManager.GetString("StdExt_VarNotIntegral_2", resourceCulture); }
        }

        internal static string StdExt_VarUsedMoreThanOnce_1
        {
            get { return ResourceManager.GetString("StdExt_VarUsedMoreThanOnce_1", resourceCulture); }
        }

        internal static string StdExt_VarWrongInitVal_3
        {
            get { return ResourceManager.GetString("StdExt_VarWrongInitVal_3", resourceCulture); }
        }

        internal static string StdExt_VarWrongType_4
        {
            get { return ResourceManager.GetString("StdExt_VarWrongType_4", resourceCulture); }
        }

        internal static string StdExt_Variable
        {
            get { return ResourceManager.GetString("StdExt_Variable", resourceCulture); }
        }

        internal static string StdExt_VisuPalceholderWithoutPage_1
        {
            get { return ResourceManager.GetString("StdExt_VisuPalceholderWithoutPage_1", resourceCulture); }
        }

        internal static string StdExt_VisuPlaceHolder_1
        {
            get { return ResourceManager.GetString("StdExt_VisuPlaceHolder_1", resourceCulture); }
        }

        internal static string SubEd_Generic_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Generic_DisplayName", resourceCulture); }
        }

        internal static string SubEd_Inf_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Inf_DisplayName", resourceCulture); }
        }

        internal static string SubEd_InstRef_Col_Desc
        {
            get { return ResourceManager.GetString("SubEd_InstRef_Col_Desc", resourceCulture); }
        }

        internal static string SubEd_InstRef_Col_Instance
        {
            get { return ResourceManager.GetString("SubEd_InstRef_Col_Instance", resourceCulture); }
        }

        internal static string SubEd_InstRef_Col_Name
        {
            get { return ResourceManager.GetString("SubEd_InstRef_Col_Name", resourceCulture); }
        }

        internal static string SubEd_InstRef_Col_Type
        {
            get { return ResourceManager.GetString("SubEd_InstRef_Col_Type", resourceCulture); }
        }

        internal static string SubEd_InstRef_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_InstRef_DisplayName", resourceCulture); }
        }

        internal static string SubEd_InstRef_PositionText_1
        {
            get { return ResourceManager.GetString("SubEd_InstRef_PositionText_1", resourceCulture); }
        }

        internal static string SubEd_Io_Col_Address
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_Address", resourceCulture); }
        }

        internal static string SubEd_Io_Col_Desc
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_Desc", resourceCulture); }
        }

        internal static string SubEd_Io_Col_InOut
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_InOut", resourceCulture); }
        }

        internal static string SubEd_Io_Col_Mapping
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_Mapping", resourceCulture); }
        }

        internal static string SubEd_Io_Col_Name
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_Name", resourceCulture); }
        }

        internal static string SubEd_Io_Col_Type
        {
            get { return ResourceManager.GetString("SubEd_Io_Col_Type", resourceCulture); }
        }

        internal static string SubEd_Io_DefaultPositionText
        {
            get { return ResourceManager.GetString("SubEd_Io_DefaultPositionText", resourceCulture); }
        }

        internal static string SubEd_Io_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Io_DisplayName", resourceCulture); }
        }

        internal static string SubEd_Io_NotSet
        {
            get { return ResourceManager.GetString("SubEd_Io_NotSet", resourceCulture); }
        }

        internal static string SubEd_Io_PositionText_1
        {
            get { return ResourceManager.GetString("SubEd_Io_PositionText_1", resourceCulture); }
        }

        internal static string SubEd_Param_Cmd_Reset
        {
            get { return ResourceManager.GetString("SubEd_Param_Cmd_Reset", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Desc
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Desc", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Max
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Max", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Min
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Min", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Parameter
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Parameter", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Type
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Type", resourceCulture); }
        }

        internal static string SubEd_Param_Col_Value
        {
            get { return ResourceManager.GetString("SubEd_Param_Col_Value", resourceCulture); }
        }

        internal static string SubEd_Param_DefPositionText
        {
            get { return ResourceManager.GetString("SubEd_Param_DefPositionText", resourceCulture); }
        }

        internal static string SubEd_Param_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Param_DisplayName", resourceCulture); }
        }

        internal static string SubEd_Param_Err_InvVal_2
        {
            get { return ResourceManager.GetString("SubEd_Param_Err_InvVal_2", resourceCulture); }
        }

        internal static string SubEd_Param_Err_NotInLimits_1
        {
            get { return ResourceManager.GetString("SubEd_Param_Err_NotInLimits_1", resourceCulture); }
        }

        internal static string SubEd_Param_PositionText_1
        {
            get { return ResourceManager.GetString("SubEd_Param_PositionText_1", resourceCulture); }
        }

        internal static string SubEd_Persist_Act_AddGroupList
        {
            get { return ResourceManager.GetString("SubEd_Persist_Act_AddGroupList", resourceCulture); }
        }

        internal static string SubEd_Persist_Act_InsertGroup
        {
            get { return ResourceManager.GetString("SubEd_Persist_Act_InsertGroup", resourceCulture); }
        }

        internal static string SubEd_Persist_Act_RemoveGroup
        {
            get { return ResourceManager.GetString("SubEd_Persist_Act_RemoveGroup", resourceCulture); }
        }

        internal static string SubEd_Persist_Act_RemoveGroupList
        {
            get { return ResourceManager.GetString("SubEd_Persist_Act_RemoveGroupList", resourceCulture); }
        }

        internal static string SubEd_Persist_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Persist_DisplayName", resourceCulture); }
        }

        internal static string SubEd_Persist_Err_DuplicateGroup
        {
            get { return ResourceManager.GetString("SubEd_Persist_Err_DuplicateGroup", resourceCulture); }
        }

        internal static string SubEd_Persist_Err_InvalidIECIdentifier
        {
            get { return ResourceManager.GetString("SubEd_Persist_Err_InvalidIECIdentifier", resourceCulture); }
        }

        internal static string SubEd_Persist_ExclGroups
        {
            get { return ResourceManager.GetString("SubEd_Persist_ExclGroups", resourceCulture); }
        }

        internal static string SubEd_Persist_Groups
        {
            get { return ResourceManager.GetString("SubEd_Persist_Groups", resourceCulture); }
        }

        internal static string SubEd_Persist_PositionText
        {
            get { return ResourceManager.GetString("SubEd_Persist_PositionText", resourceCulture); }
        }

        internal static string SubEd_Top_DisplayName
        {
            get { return ResourceManager.GetString("SubEd_Top_DisplayName", resourceCulture); }
        }

        internal static string SubEd_Top_Err_AppNameNotIEC
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_AppNameNotIEC", resourceCulture); }
        }

        internal static string SubEd_Top_Err_AppPathInvalid
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_AppPathInvalid", resourceCulture); }
        }

        internal static string SubEd_Top_Err_AppPathNotSet
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_AppPathNotSet", resourceCulture); }
        }

        internal static string SubEd_Top_Err_DeviceNotFound
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_DeviceNotFound", resourceCulture); }
        }

        internal static string SubEd_Top_Err_TaskNotIEC
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_TaskNotIEC", resourceCulture); }
        }

        internal static string SubEd_Top_Err_TaskNotSet
        {
            get { return ResourceManager.GetString("SubEd_Top_Err_TaskNotSet", resourceCulture); }
        }

        internal static string SubEd_Top_Pos_HomeLoc
        {
            get { return ResourceManager.GetString("SubEd_Top_Pos_HomeLoc", resourceCulture); }
        }

        internal static string SubEd_Top_Pos_Specific
        {
            get { return ResourceManager.GetString("SubEd_Top_Pos_Specific", resourceCulture); }
        }

        internal static string SubEd_Top_Pos_StdHigh
        {
            get { return ResourceManager.GetString("SubEd_Top_Pos_StdHigh", resourceCulture); }
        }

        internal static string SubEd_Top_Pos_StdLow
        {
            get { return ResourceManager.GetString("SubEd_Top_Pos_StdLow", resourceCulture); }
        }

        internal static string SubEd_Top_Pos_StdMed
        {
            get { return ResourceManager.GetString("SubEd_Top_Pos_StdMed", resourceCulture); }
        }

        internal static string SubEd_Top_PositionTextDefault
        {
            get { return ResourceManager.GetString("SubEd_Top_PositionTextDefault", resourceCulture); }
        }

        internal static string SubEd_Visu_Act_ResetEmb
        {
            get { return ResourceManager.GetString("SubEd_Visu_Act_ResetEmb", resourceCulture); }
        }

        internal static string SubEd_Visu_Act_SetEmb
        {
            get { return ResourceManager.GetString("SubEd_Visu_Act_SetEmb", resourceCulture); }
        }

        internal static string SubEd_Visu_Act_SetPageVisu_1
        {
            get { return ResourceManager.GetString("SubEd_Visu_Act_SetPageVisu_1", resourceCulture); }
        }

        internal static string SubEd_Visu_Act_SetToplevel_1
        {
            get { return ResourceManager.GetString("SubEd_Visu_Act_SetToplevel_1", resourceCulture); }
        }

        internal static string SubEd_Visu_Cmd_Delete
        {
            get { return ResourceManager.GetString("SubEd_Visu_Cmd_Delete", resourceCulture); }
        }

        internal static string SubEd_Visu_Col_Target
        {
            get { return ResourceManager.GetString("SubEd_Visu_Col_Target", resourceCulture); }
        }

        internal static string SubEd_Visu_Col_Template
        {
            get { return ResourceManager.GetString("SubEd_Visu_Col_Template", resourceCulture); }
        }

        internal static string SubEd_Visu_NextAnc
        {
            get { return ResourceManager.GetString("SubEd_Visu_NextAnc", resourceCulture); }
        }

        internal static string SubEd_Visu_None
        {
            get { return ResourceManager.GetString("SubEd_Visu_None", resourceCulture); }
        }

        internal static string SubEd_Visu_PosText
        {
            get { return ResourceManager.GetString("SubEd_Visu_PosText", resourceCulture); }
        }

        internal static string Task_SigningModules
        {
            get { return ResourceManager.GetString("Task_SigningModules", resourceCulture); }
        }

        internal static string Task_Unit_Modules
        {
            get { return ResourceManager.GetString("Task_Unit_Modules", resourceCulture); }
        }

        internal static string TypeH_CouldNotParse_1
        {
            get { return ResourceManager.GetString("TypeH_CouldNotParse_1", resourceCulture); }
        }

        internal static string TypeH_LimitsOrValueNotSame
        {
            get { return ResourceManager.GetString("TypeH_LimitsOrValueNotSame", resourceCulture); }
        }

        internal static string TypeH_NoNumeric
        {
            get { return ResourceManager.GetString("TypeH_NoNumeric", resourceCulture); }
        }

        internal static string Undo_InsertText
        {
            get { return ResourceManager.GetString("Undo_InsertText", resourceCulture); }
        }

        internal static string Undo_RemoveText
        {
            get { return ResourceManager.GetString("Undo_RemoveText", resourceCulture); }
        }

        internal static string Upd_Changes_1
        {
            get { return ResourceManager.GetString("Upd_Changes_1", resourceCulture); }
        }

        internal static string Upd_InstanceTitle_1
        {
            get { return ResourceManager.GetString("Upd_InstanceTitle_1", resourceCulture); }
        }

        internal static string Upd_InstancesWillBeOrphaned_1
        {
            get { return ResourceManager.GetString("Upd_InstancesWillBeOrphaned_1", resourceCulture); }
        }

        internal static string Upd_IosWillBeRemoved_1
        {
            get { return ResourceManager.GetString("Upd_IosWillBeRemoved_1", resourceCulture); }
        }

        internal static string Upd_ParamsWillBeRemoved_1
        {
            get { return ResourceManager.GetString("Upd_ParamsWillBeRemoved_1", resourceCulture); }
        }

        internal static string Upd_ReferencesWillBeOrphaned_1
        {
            get { return ResourceManager.GetString("Upd_ReferencesWillBeOrphaned_1", resourceCulture); }
        }

        internal static string Upd_SlotsWillBeRemoved_1
        {
            get { return ResourceManager.GetString("Upd_SlotsWillBeRemoved_1", resourceCulture); }
        }

        internal static string Upd_TaskDefsWillBeRemoved_1
        {
            get { return ResourceManager.GetString("Upd_TaskDefsWillBeRemoved_1", resourceCulture); }
        }

        internal static string Upd_ToplevelInfoWillBeRemoved
        {
            get { return ResourceManager.GetString("Upd_ToplevelInfoWillBeRemoved", resourceCulture); }
        }

        internal static string Utils_DefModuleNotFound_2
        {
            get { return ResourceManager.GetString("Utils_DefModuleNotFound_2", resourceCulture); }
        }

        internal static string Utils_InfSeqDefModules_2
        {
            get { return ResourceManager.GetString("Utils_InfSeqDefModules_2", resourceCulture); }
        }

        internal static string VisuH_Act_AddElem_1
        {
            get { return ResourceManager.GetString("VisuH_Act_AddElem_1", resourceCulture); }
        }

        internal static string VisuH_Act_InsElem_2
        {
            get { return ResourceManager.GetString("VisuH_Act_InsElem_2", resourceCulture); }
        }

        internal static string VisuH_Act_RemoveElem_1
        {
            get { return ResourceManager.GetString("VisuH_Act_RemoveElem_1", resourceCulture); }
        }

        internal static string VisuH_Act_ReplaceElem_2
        {
            get { return ResourceManager.GetString("VisuH_Act_ReplaceElem_2", resourceCulture); }
        }

        internal static string VisuH_Act_RestoreElem_1
        {
            get { return ResourceManager.GetString("VisuH_Act_RestoreElem_1", resourceCulture); }
        }

        internal static string VisuH_DeclErrors_1
        {
            get { return ResourceManager.GetString("VisuH_DeclErrors_1", resourceCulture); }
        }

        internal static string VisuH_EmptyPageVisuSize_1
        {
            get { return ResourceManager.GetString("VisuH_EmptyPageVisuSize_1", resourceCulture); }
        }

        internal static string VisuH_LacksInput_3
        {
            get { return ResourceManager.GetString("VisuH_LacksInput_3", resourceCulture); }
        }

        internal static string VisuH_NotFound_1
        {
            get { return ResourceManager.GetString("VisuH_NotFound_1", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderEmptyArea_2
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderEmptyArea_2", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderIndexOutOfRange_3
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderIndexOutOfRange_3", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderIndex_2
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderIndex_2", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderMoreThanOne_2
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderMoreThanOne_2", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderSlot_2
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderSlot_2", resourceCulture); }
        }

        internal static string VisuH_PlaceHolderSyntax_2
        {
            get { return ResourceManager.GetString("VisuH_PlaceHolderSyntax_2", resourceCulture); }
        }

        internal static string VisuH_RelatedMessage
        {
            get { return ResourceManager.GetString("VisuH_RelatedMessage", resourceCulture); }
        }

        internal static string VisuH_RelatedMessage_1
        {
            get { return ResourceManager.GetString("VisuH_RelatedMessage_1", resourceCulture); }
        }

        internal static string VisuH_UnexpectedParamEmb_3
        {
            get { return ResourceManager.GetString("VisuH_UnexpectedParamEmb_3", resourceCulture); }
        }

        internal static string VisuH_UnexpectedParamPage_3
        {
            get { return ResourceManager.GetString("VisuH_UnexpectedParamPage_3", resourceCulture); }
        }

        internal static string Warning_Defaults_OnDefHasToBeSet
        {
            get { return ResourceManager.GetString("Warning_Defaults_OnDefHasToBeSet", resourceCulture); }
        }

        internal static string Wizard_DeviceTypeNotProgrammable
        {
            get { return ResourceManager.GetString("Wizard_DeviceTypeNotProgrammable", resourceCulture); }
        }

        internal static string Wizard_LibName
        {
            get { return ResourceManager.GetString("Wizard_LibName", resourceCulture); }
        }

        internal static string Wizard_ProjectAlreadyThere
        {
            get { return ResourceManager.GetString("Wizard_ProjectAlreadyThere", resourceCulture); }
        }
    }
}
