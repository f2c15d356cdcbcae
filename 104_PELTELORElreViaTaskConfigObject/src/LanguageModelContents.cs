/*
 * Generates the IEC structured text for the implicit task configuration of an application, and
 * checks task settings that the user enters. String constants and builder methods produce the type
 * declarations, the per-task call function, the event functions and the setup call.
 * CreateTaskConfigVariables assembles one VAR_GLOBAL block, filled in this order: a string table,
 * jitter distribution buffers, optional task group and core-bit arrays, one _Implicit_Task_Info
 * initializer per buildable task, the pointer array to those records, and the config record passed
 * to __sys__setup__tasks. Much of the output depends on the compiler version reported by
 * APEnvironment.CompilerVersionMgr. The literal and identifier checks share one static scanner,
 * which each scan helper re-initializes before it reads.
 */
#region Using directives

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using TIMESPAN = System.Int64;

#endregion

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Implements ITaskChecker6 for the single TaskConfigObject held in _tco. Instance methods that
    /// need target settings, task groups or target task info read them through _tco. The static
    /// builders can be used without an instance.
    /// </summary>
    public class LanguageModelContents : ITaskChecker6
    {
        /// <summary>
        /// Names of the generated implicit objects. Several of them, such as _Implicit_Task_Info
        /// and _Implicit_Task_Config_Variables, are also written literally inside the ST templates
        /// and builders below, so changing a constant here does not rename them in the generated
        /// text.
        /// </summary>
        public const string KIND_OF_TASK_ENUM_NAME = "_Implicit_KindOfTask";
        public const string JITTER_DISTRIBUTION_STRUCT_NAME = "_Implicit_Jitter_Distribution";
        public const string JITTER_DISTRIBUTIONS_ARRAY = "__Implicit_Jitter_Distribution_Array";
        public const string TASK_STRUCT_NAME = "_Implicit_Task_Info";
        public const string TASKGROUP_STRUCT_NAME = "_Implicit_TaskGroup_Info";
        public const string TASK_CONFIG_INFO_STRUCT_NAME = "_Implicit_Task_Config_Info";
        public const string TASK_GLOBAL_VARS_NAME = "_Implicit_Task_Config_Variables";
        public const string SETUP_CALL_POU_NAME = "__Setup__Call__POU";
        public const string SYS_SETUP_POU_NAME = "__sys__setup__tasks";
        public const string STRING_TABLE_NAME = "__task_string_table";

        /// <summary>
        /// Number of jitter distribution entries reserved for each task with a known interval.
        /// CreateTaskVariables advances the shared jitter array offset by this amount, so the
        /// second such task points at index 4.
        /// </summary>
        private const int NUM_OF_JITTER_DISTRIBUTIONS = 4;

        /// <summary>
        /// Task name length limits used by CheckTaskName: 19 characters by default, and 49 when the
        /// target runtime version is at least s_version_351000.
        /// </summary>
        internal static readonly int MAX_TASK_NAME_LEN_OLD = 19;
        internal static readonly int MAX_TASK_NAME_LEN_NEW = 49;

        //GUIDs for old ST implicits. Necessary for drawing lines in implicit code. New guids are
        //provided by generated files.
        public static readonly Guid KIND_OF_TASK_ENUM_GUID_OLD = new Guid("{44402ccb-57d1-47cb-931f-8927a96cac4d}");
        public static readonly Guid JITTER_DISTRIBUTION_STRUCT_GUID_OLD = new Guid("{8A3358F3-BA48-4f0b-8E1D-754EF6C8EA72}");
        public static readonly Guid TASK_STRUCT_GUID_OLD = new Guid("{a9e11049-5b9f-42c8-8ce2-9973f57491a4}");
        public static readonly Guid TASK_CONFIG_INFO_STRUCT_GUID_OLD = new Guid("{e988072d-e1c7-4ea2-82d0-011afa577a73}");
        public static readonly Guid TASK_GLOBAL_VARS_GUID_OLD = new Guid("{632ad61f-598f-42ee-a96e-aa44c1098212}");
        public static readonly Guid SETUP_CALL_POU_GUID_OLD = new Guid("{215d82eb-2d15-4524-9e78-bcd14e13859c}");
        public static readonly Guid SYS_SETUP_POU_GUID_OLD = new Guid("{68ea796b-115a-4a5f-aa98-d555241d8511}");


        #region task structures for different target/runtime versions
        /// <summary>
        /// Enumeration used for the KindOf field of the task record. KindOfTaskToString maps the
        /// editor's task kinds onto these four values.
        /// </summary>
        public const string KIND_OF_TASK_ENUM =
            @"{attribute 'hide'}
			TYPE _Implicit_KindOfTask: 
				(_implicit_cyclic, _implicit_event, _implicit_external, _implicit_freewheeling);
			END_TYPE
			";

        /// <summary>
        /// One jitter histogram entry. __Implicit_Jitter_Distribution_Array holds
        /// NUM_OF_JITTER_DISTRIBUTIONS of these for each task with a known interval.
        /// </summary>
        public const string JITTER_DISTRIBUTION_STRUCT =
            @"{attribute 'hide'}
			TYPE _Implicit_Jitter_Distribution:
			STRUCT
				wRangeMax: WORD;
				wCountJitterNeg: WORD;
				wCountJitterPos: WORD;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Base task record, with both function pointers typed as DWORD. The variants below keep
        /// this field order and only append or retype fields. The named fields that
        /// CreateTaskVariables initializes must therefore exist in whichever layout is compiled
        /// with it.
        /// </summary>
        public const string TASK_STRUCT =
            @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Same as TASK_STRUCT, plus byDummy, wDummy and dwIECCycleCount at the end.
        /// </summary>
        public const string TASK_STRUCT_V3310 =
            @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Same as TASK_STRUCT_V3310, but dwEventFunctionPointer and dwTaskEntryFunctionPointer are
        /// typed as POINTER TO BYTE. This matches the ADR(...) values that CreateTaskVariables
        /// writes into them.
        /// </summary>
        public const string TASK_STRUCT_V3500 =
            @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Same as TASK_STRUCT_V3500, with wDummy replaced by bShouldBlock and bActive. These are
        /// the two flags that the body from CreateTaskPOUBody reads and writes when CPU-time
        /// handling is generated.
        /// </summary>
        public const string TASK_STRUCT_V3560 =
         @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				bShouldBlock: BOOL;
				bActive : BOOL;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";

		/// <summary>
		/// Adds nCoreConfigured and nCoreCurrent to TASK_STRUCT_V3560. CreateTaskVariables fills
		/// them with the configured core and INT#-1 in its multicore branches.
		/// </summary>
		public const string TASK_STRUCT_VERSION3 =
		 @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				bShouldBlock: BOOL;
				bActive : BOOL;
				dwIECCycleCount: DWORD;
                nCoreConfigured: INT;
                nCoreCurrent: INT;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Task group record that the task's pTaskGroup field points at. CreateTaskGroupArray
        /// writes one initializer per group, with parrdwCoreBits pointing at that group's own
        /// core-bit array.
        /// </summary>
        public const string TASKGROUP_STRUCT =
         @"{attribute 'hide'}
			TYPE _Implicit_TaskGroup_Info:
			STRUCT 
                 dwVersion: DWORD;
                 pszGroupName: POINTER TO STRING;
                 dwTaskGroupOptions: DWORD;
                 diMaxCores: DINT;
                 parrdwCoreBits: POINTER TO DWORD;
			END_STRUCT
			END_TYPE";

        public const string TASK_STRUCT_VERSION4 =
            @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO STRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: POINTER TO BYTE;				
				pszExternalEvent: POINTER TO STRING;
				dwTaskEntryFunctionPointer: POINTER TO BYTE;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				byDummy: BYTE;
				bShouldBlock: BOOL;
				bActive : BOOL;
				dwIECCycleCount: DWORD;
                nCoreConfigured: INT;
                nCoreCurrent: INT;
                pTaskGroup: POINTER TO _Implicit_TaskGroup_Info;                
			END_STRUCT
			END_TYPE";

        //Note that the following structure is only for compatibility with old Runtimes


        public const string TASK_STRUCT_WITHOUT_BYTE =
        @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO WSTRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO WSTRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				wByteDummy: WORD;
				wDummy: WORD;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";

        /// <summary>
        /// Wide-string layout with bShouldBlock and bActive in place of wByteDummy and wDummy. Its
        /// name and external event pointers point to WSTRING, which matches the WSTRING(50) string
        /// table that CreateTaskConfigVariables declares when bByteSupport is false.
        /// </summary>
        public const string TASK_STRUCT_WITHOUT_BYTE_V3560=
    @"{attribute 'hide'}
			TYPE _Implicit_Task_Info:
			STRUCT 
				dwVersion: DWORD;
				pszName: POINTER TO WSTRING;
				nPriority: INT;
				KindOf: _Implicit_KindOfTask;
				bWatchdog: BOOL;
				bProfilingTask: BOOL;
				dwEventFunctionPointer: DWORD;				
				pszExternalEvent: POINTER TO WSTRING;
				dwTaskEntryFunctionPointer: DWORD;
				dwWatchdogSensitivity: DWORD;
				dwInterval: DWORD;				
				dwWatchdogTime: DWORD;				
				dwLastCycleTime: DWORD;
				dwAverageCycleTime: DWORD;
				dwMaxCycleTime: DWORD;
				dwMinCycleTime: DWORD;
				diJitter: DINT;
				diJitterMin: DINT;
				diJitterMax: DINT;
				dwCycleCount: DWORD;
				wTaskStatus: WORD;
				wNumOfJitterDistributions: WORD;
				pJitterDistribution: POINTER TO _Implicit_Jitter_Distribution;
				bWithinSPSTimeSlicing: BOOL;
				bShouldBlock: BOOL;
				bActive: BOOL;
				dwIECCycleCount: DWORD;
			END_STRUCT
			END_TYPE";
        #endregion

        /// <summary>
        /// Interface text for the __Setup__Call__POU program. It declares no variables, so the call
        /// from Get_Setup_Call_Body reaches the config record only through the qualified global
        /// list name.
        /// </summary>
        public const string SETUP_CALL_POU_INTERFACE =
        @"{implicit on}
			PROGRAM __Setup__Call__POU
			VAR
			END_VAR
			{implicit off}";

        /// <summary>
        /// Task configuration that the instance checks read target settings, target task info, task
        /// groups and buildable tasks from.
        /// </summary>
        private TaskConfigObject _tco;

        /// <summary>
        /// Runtime version from which CheckTaskName allows the longer task name limit.
        /// </summary>
        public static Version s_version_351000 = new Version(3,5,10,0);

        public LanguageModelContents(TaskConfigObject tco)
        {
            this._tco = tco;
            // s_scanner is static, so this whitespace setting applies to every later call of the
            // shared scan helpers, not only to this instance.
            s_scanner.IncludeWhitespaces = true;
        }

        /// <summary>
        /// Builds the name of the per-task call function, e.g. task Main gives CallTask__Main.
        /// CreateTaskVariables writes the same CallTask__ prefix literally, so the two must be
        /// changed together.
        /// </summary>
        public static string GetTaskPOUName(string stTaskName)
        {
            return string.Format("CallTask__{0}", stTaskName);
        }
        /// <summary>
        /// Declaration of the function that the setup body calls with ig_task_config_info. Its
        /// single input is the whole config record.
        /// </summary>
        public static string GetSysSetupTasksInterface()
        {
            return @"
				{implicit on}
		        {attribute 'signature_flag' := '4294967296'}
				FUNCTION __sys__setup__tasks : BOOL
				VAR_INPUT
					in: _Implicit_Task_Config_Info;
				END_VAR
				{implicit off}
			";
        }
        public static string GetErrorLine(Guid guidMessage, string stObjectName, PositionInfo posinfo, string stMessage)
        {
            string stError = stObjectName + ": " + stMessage;
            return GetMessageGuidPragma(guidMessage) + GetPositionPragma(posinfo) + GetErrorPragma(stError) + ";";
        }

        /// <summary>
        /// Same as the PositionInfo overload, but takes a raw numeric position.
        /// </summary>
        public static string GetErrorLine(Guid guidMessage, string stObjectName, long lPosition, string stMessage)
        {
            string stError = stObjectName + ": " + stMessage;
            return GetMessageGuidPragma(guidMessage) + GetPositionPragma(lPosition) + GetErrorPragma(stError) + ";";
        }

        public static string CreateTaskConfigInfoStruct(TaskConfigObject tco, bool bByteSupport)
        {
            if (bByteSupport)
            {
                return String.Format(@"{{attribute 'hide'}}
			TYPE _Implicit_Task_Config_Info:
			STRUCT
				wVersion: WORD;
				nNumOfTasks: INT;
				pszApplicationName : POINTER TO STRING;
				ptasks : POINTER TO _Implicit_Task_Info;
				(*TODO sysvars*)
				(*TODO eventtasks*)
			END_STRUCT
			END_TYPE
			", tco.TasksNotExcludedFromBuild.Length - 1);
            }
            else
            {
                return String.Format(@"{{attribute 'hide'}}
					TYPE _Implicit_Task_Config_Info:
					STRUCT
						wVersion: WORD;
						nNumOfTasks: INT;
						pszApplicationName : POINTER TO WSTRING;
						ptasks : POINTER TO _Implicit_Task_Info;
						(*TODO sysvars*)
						(*TODO eventtasks*)
					END_STRUCT
					END_TYPE
					", tco.TasksNotExcludedFromBuild.Length - 1);
            }
        }

        /// <summary>
        /// Maps the editor task kinds to the ST enumeration values. Status and
        /// SoftMotionFastInterpolation tasks are both written as _implicit_event. Any other kind
        /// yields the text ERROR, which names no value of _Implicit_KindOfTask in the generated
        /// initializer.
        /// </summary>
        public static string KindOfTaskToString(KindOfTask kindoftask)
        {
            switch (kindoftask)
            {
                case KindOfTask.Cyclic: return "_implicit_cyclic";
                case KindOfTask.Freewheeling: return "_implicit_freewheeling";
                case KindOfTask.Event: return "_implicit_event";
                case KindOfTask.External: return "_implicit_external";
                case KindOfTask.Status: return "_implicit_event";
                case KindOfTask.SoftMotionFastInterpolation: return "_implicit_event";
            }
            return "ERROR";
        }
        /// <summary>
        /// Builds the declaration of CallTask__&lt;task&gt;, which returns BOOL. A simple task
        /// configuration adds a pou_flag attribute of 1. With cycle control, the function takes the
        /// task info and application info pointers that the body passes on to each POU.
        /// </summary>
        public static string CreateTaskPOUInterface(string stTaskName, bool bGenerateWithCycleControl, bool bSimpleTaskConfig)
        {
            StringBuilder sb = new StringBuilder();
            string stFunName = GetTaskPOUName(stTaskName);

            if (bSimpleTaskConfig)
            {
                sb.Append(@"{implicit on}
				  {attribute 'signature_flag' := '4294967296'}
					  {attribute 'pou_flag' := '1'}
				  FUNCTION ");
            }
            else
            {
                sb.Append(@"{implicit on}
					  {attribute 'signature_flag' := '4294967296'}
					  FUNCTION ");
            }
            sb.Append(stFunName);
            sb.Append(": BOOL\r\n");
            // The body refers to these inputs as pTaskInfo and pApplicationInfo. ST identifiers
            // are case-insensitive, so the names still match.
            if (bGenerateWithCycleControl)
            {
                sb.Append("VAR_INPUT\r\n");
                sb.Append("\tptaskinfo: POINTER TO _IMPLICIT_TASK_INFO;\r\n");
                sb.Append("\tpapplicationinfo: POINTER TO _IMPLICIT_APPLICATION_INFO;\r\n");
                sb.Append("END_VAR\r\n");
            }
            sb.Append(@"
				  VAR
                  END_VAR
				  {implicit off}");
            return sb.ToString();
        }
        public string CreateTaskPOUBody(ITaskObject task, int iTaskIndex, TaskConfigObject tco, bool bGenerateWithCycleControl)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(GetMessageGuidPragma(task));

            bool bGenerateForOldMachine = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool bImplicitOn = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) || bGenerateForOldMachine;

            if (bImplicitOn)
                sb.Append("{implicit on}");

            // Tasks that report themselves as implicit may have no POUs. Only other tasks get the
            // missing-POU warning.
            bool isImplicit = false;
            ITaskObject2 to2 = task as ITaskObject2;
            if (to2 != null)
            {
                if (to2.Implicit == true) isImplicit = true;
            }

            // With no POU, only a warning at the task assignment position is emitted. No calls and
            // no CPU-time block are generated.
            if (task.POUs.Count == 0 && isImplicit == false)
            {
                sb.Append(GetPositionPragma(PositionInfo.TaskAssignItself));
                string stWarning = GetWarningPragma(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnNoPouDefined"), task.Name));
                sb.Append(stWarning);
                sb.Append(";");
            }
            else
            {
                // A cyclic interval of zero adds a warning at the interval position, whether it is
                // written as a TIME literal such as T#0ms or as a plain 0. Identifiers and text
                // that does not parse are not checked here.
                if (task.KindOf == KindOfTask.Cyclic)
                {
                    bool bZero = false;
                    uint uiInterval = 0;
                    //if interval is known explicitly in time notation
                    if (ScanDuration(task.Interval, out uiInterval))
                    {
                        if (uiInterval == 0)
                        {
                            bZero = true;
                        }
                    }
                    //if interval is known explicitly as an integer
                    else if (ScanDWORD(task.Interval, out uiInterval) == true)
                    {
                        if (uiInterval == 0)
                        {
                            bZero = true;
                        }
                    }
                    if (bZero == true)
                    {
                        sb.Append(GetPositionPragma(PositionInfo.TaskInterval));
                        string stWarning = GetWarningPragma(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "WrnTaskIntervalZero"), task.Name));
                        sb.Append(stWarning);
                        sb.Append(";");
                    }
                }

                bool bCpuTime = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && bGenerateWithCycleControl;
                if (bCpuTime)
                {
                    // If the task should block, exit early
                    // This is done to avoid access to static POU, to avoid overriding the original input,
                    // and to avoid pointing to shared memory when initializing the static POU for the POU call
                    sb.AppendLine("IF pTaskInfo^.bShouldBlock THEN");
                    sb.AppendLine("pTaskInfo^.bActive := FALSE;");
                    sb.AppendLine("ELSE");
                    // bActive is TRUE only while this cycle's POU calls run. The END_IF written
                    // after the loop closes this ELSE branch.
                    sb.AppendLine("pTaskInfo^.bActive := TRUE;");
                }

                foreach (IPouObject po in task.POUs)
                {
                    if (bGenerateWithCycleControl)
                    {
                        string varname = string.Format("{0}.pApplicationInfo",po.Name);
                        sb.Append("{IF defined(variable :" + varname + ")}");
                        sb.Append(GetPositionPragma(po.Id));
                        sb.Append(po.Name).Append("(pTaskInfo := pTaskInfo, pApplicationInfo := pApplicationInfo);\r\n");
                        sb.Append("{ELSE}\r\n");
                        sb.Append("if (pApplicationInfo^.udState <> 2) then\r\n");
                        sb.Append(GetPositionPragma(po.Id));
                        sb.Append(po.Name).Append("();\r\n");
                        sb.Append("end_if\r\n");
                        sb.Append("{END_IF}\r\n");
                    }
                    else
                    {
                        sb.Append(GetPositionPragma(po.Id));
                        sb.Append(po.Name).Append("();\r\n");
                    }
                }

                // Closes the block opened before the loop. bActive is reset once the last POU has
                // returned.
                if (bCpuTime)
                {
                    sb.AppendLine("pTaskInfo^.bActive := FALSE;");
                    sb.AppendLine("END_IF");
                }
            }
            return sb.ToString();
        }
        public bool CheckTaskName(string stName, out string stMessage)
        {
            stMessage = string.Empty;
            int maxLen = MAX_TASK_NAME_LEN_OLD;
            if(_tco.TargetSettings != null)
            { 
               if(new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(_tco.TargetSettings)) >= s_version_351000)
               {
                  maxLen = MAX_TASK_NAME_LEN_NEW;
               }
            }
            if (stName.Length > maxLen)
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskNameTooLong");
                stMessage = string.Format(stMessage, maxLen);
                return false;
            }
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            Debug.Assert(scan != null);
            IToken token;
            bool bOK = scan.Match(TokenType.Identifier, true, out token) > 0;
            if (!bOK)
            {
                stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrIdentifierExpected");
                stMessage = string.Format(stMessage, stName);
            }
            return bOK;
        }
        /// <summary>
        /// Shorter form with no length check and no message. Because it relies on IsIdentifier, it
        /// also accepts dotted names such as A.B.
        /// </summary>
        public bool CheckTaskName(string stName)
        {
            if (!IsIdentifier(stName))
                return false;
            return true;
        }

        /// <summary>
        /// Same identifier rule as CheckTaskName(string), including dotted names.
        /// </summary>
        public bool CheckPOUName(string stName)
        {
            if (!IsIdentifier(stName))
                return false;
            return true;
        }
        /// <summary>
        /// Accepts a DINT literal within [nMin, nMax], or any identifier whose value is not checked
        /// here. With nMin 0 and nMax 31, "32" fails, while a constant name such as PRIO_HIGH
        /// passes.
        /// </summary>
        public bool CheckPriority(string stPriority, int nMin, int nMax)
        {
            int nPriority = 0;
            if (ScanDINT(stPriority, out nPriority))
            {
                if (nMin > nPriority || nMax < nPriority)
                    return false;
            }
            else if (!IsIdentifier(stPriority))
                return false;
            return true;
        }
        /// <summary>
        /// The event must be an identifier or a dot-separated identifier chain. Expressions
        /// containing other operators are rejected.
        /// </summary>
        public bool CheckEvent(string stEvent)
        {
            if (!IsIdentifier(stEvent))
                return false;
            return true;
        }
        /// <summary>
        /// Accepts an unsigned integer or an identifier. For an identifier uiSens stays 0, so the
        /// target maximum below never rejects it. For a number, e.g. 5 against a
        /// MaxWatchDogSensitivity of 3, the check fails. Without target task info only the syntax
        /// is checked.
        /// </summary>
        public bool CheckSensitivity(string stSensitivity)
        {
            uint uiSens = 0;
            if (!ScanDWORD(stSensitivity, out uiSens) && !IsIdentifier(stSensitivity))
                return false;
            NewTargetTaskInfo info = _tco.SetTargetTaskInfo();
            if (info != null)
            {
                if (uiSens > info.MaxWatchDogSensitivity)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Checks the input of a floatable edit field for interval, according to the properties of the customer task field
        /// </summary>
        /// <param name="stInterval"></param>
        /// <param name="stIntervalUnit">Unit of interval</param>
        /// <returns></returns>
        public bool CheckInterval(string stInterval, string stIntervalUnit)
        {
            // Shortcut with no lower bound, the full uint range as upper bound, and no modulo
            // constraint.
            return CheckInterval(stInterval, stIntervalUnit, 0, UInt32.MaxValue, 0);
        }
        /// <summary>
        /// Same check, discarding the computed interval.
        /// </summary>
        public bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval)
        {
            ulong interval = 0;
            return CheckInterval(stInterval, stIntervalUnit, uiMinInterval, uiMaxInterval, uiModuloInterval, out interval);
        }

        /// <summary>
        /// Checks the input of a floatable edit field for interval, according to the properties of the customer task field
        /// </summary>
        /// <param name="stInterval"></param>
        /// <param name="stIntervalUnit">Unit of interval</param>
        /// <param name="interval">returns the interval in µs</param>
        /// <returns></returns>
        public bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval, out ulong ulInterval)
        {
            // Both numeric branches convert to microseconds before comparing, so uiMinInterval and
            // uiMaxInterval are compared in µs, while uiModuloInterval is multiplied by 1000
            // first. With a modulo of 2, T#10ms (10000) passes and T#3ms (3000) fails, because
            // 3000 % 2000 is 1000. Identifiers pass without range checks and leave the out value
            // at 0.
            uint uiInterval = 0;
            ulong ulInterval_ms = 0;
            ulInterval = 0;
            if (ScanDuration(stInterval, out uiInterval))
            {
                ulInterval_ms = ((ulong)(uiInterval)) * 1000;
                // The out value on this branch is returned in µs (10000 for T#10ms), as on the
                // integer branch below.
                ulInterval = ulInterval_ms;
                if (ulInterval_ms > uiMaxInterval || ulInterval_ms < uiMinInterval
                    || (uiModuloInterval > 0 && ulInterval_ms % (uiModuloInterval * 1000) != 0)
                    )
                    return false;
            }
            else if (ScanDWORD(stInterval, out uiInterval))
            {
                // A bare integer takes its unit from stIntervalUnit: 500 with µs stays 500, and
                // with ms becomes 500000. Any other unit fails.
                if (stIntervalUnit == "µs")
                    ulInterval_ms = ((ulong)(uiInterval));
                else if (stIntervalUnit == "ms")
                    ulInterval_ms = ((ulong)(uiInterval)) * 1000;
                else
                    return false;
                ulInterval = ulInterval_ms;
                if (ulInterval_ms > uiMaxInterval || ulInterval_ms < uiMinInterval
                    || (uiModuloInterval > 0 && ulInterval_ms % (uiModuloInterval * 1000) != 0)
                    )
                    return false;
            }
            else if (!IsIdentifier(stInterval))
                return false;

            return true;
        }

        /// <summary>
        /// Checks that the interval is a whole multiple of the system tick, e.g. 1500 µs against a
        /// 500 µs tick passes and 1200 µs fails. Text that GetIntervalUs cannot convert yields 0,
        /// which divides evenly and passes. A tick of zero makes the modulo throw
        /// DivideByZeroException.
        /// </summary>
        public bool CheckSystemTick(string stInterval, string stIntervalUnit, uint uiSystemTickUs)
        {
            if ((GetIntervalUs(stInterval, stIntervalUnit) % uiSystemTickUs) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the interval string as multiplied by 1000 in us
        /// </summary>
        /// <param name="stInterval">string of the interval val</param>
        /// <param name="stIntervalUnit">interval unit (µs or ms)</param>
        /// <returns>string of value in unit µs</returns>
        public string GetIntervalText(string stIntervalIn, string stIntervalUnit)
        {
            uint uiInterval = 0;
            if (ScanDuration(stIntervalIn, out uiInterval))
            {
                uiInterval = uiInterval * 1000;
                return uiInterval.ToString();
            }
            else if (ScanDWORD(stIntervalIn, out uiInterval))
            {
                if (stIntervalUnit == "µs")
                    return uiInterval.ToString();
                else if (stIntervalUnit == "ms")
                {
                    uiInterval = uiInterval * 1000;
                    return uiInterval.ToString();
                }
            }
            return stIntervalIn;
        }
        /// <summary>
        /// Gets the interval in µs
        /// </summary>
        /// <param name="stIntervalIn">string of the interval val</param>
        /// <param name="stIntervalUnit">interval unit (µs or ms)</param>
        /// <returns>value in unit µs</returns>
        public uint GetIntervalUs(string stIntervalIn, string stIntervalUnit)
        {
            uint uiInterval = 0;
            if (ScanDuration(stIntervalIn, out uiInterval))
            {
                return (uiInterval = uiInterval * 1000);
            }
            else if (ScanDWORD(stIntervalIn, out uiInterval))
            {
                if (stIntervalUnit == "µs")
                    return uiInterval;
                else if (stIntervalUnit == "ms")
                {
                    return uiInterval * 1000;
                }
            }
            return 0;
        }

        #region Event Function
        /// <summary>
        /// Name of the generated event function, or an empty string when the task needs none.
        /// Callers compare against empty, not null.
        /// </summary>
        public static string EventFunctionName(ITaskObject task)
        {
            if (!NeedsEventFunction(task))
                return string.Empty;
            return string.Format("__Event__Function__{0}", task.Name);
        }
        /// <summary>
        /// Declares the event function with a pou_flag attribute of 1. Status tasks get a function
        /// without state. Other kinds get a static __OldVal, so the body can detect a rising edge
        /// across calls.
        /// </summary>
        public static string CreateEventFunctionInterface(ITaskObject task)
        {
            if (!NeedsEventFunction(task))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append(@"{implicit on}
");
            string stSignatureFlag = 1L.ToString();
            string stAttribute = "{attribute 'pou_flag' := '" + stSignatureFlag + "'}\r\n";
            sb.Append(stAttribute);
            if (task.KindOf == KindOfTask.Status)
            {
                sb.AppendFormat(@"FUNCTION {0} : BOOL
			VAR_INPUT
			END_VAR", EventFunctionName(task));
                sb.Append(@"{implicit off}
");
            }
            else
            {
                sb.AppendFormat(@"FUNCTION {0} : BOOL
			VAR_INPUT
			END_VAR
			VAR_STAT
				__OldVal : BOOL := FALSE;
			END_VAR", EventFunctionName(task));
                sb.Append(@"{implicit off}
");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the expression that the event function evaluates. SoftMotionFastInterpolation
        /// tasks always get the literal FALSE, so they always need an event function. For other
        /// kinds a null Event becomes empty, which means no function is generated.
        /// </summary>
        internal static string GetTaskEvent(ITaskObject task)
        {
            if (task.KindOf == KindOfTask.SoftMotionFastInterpolation)
            {
                return "FALSE";
            }
            else
            {
                if (task.Event == null)
                    return string.Empty;
                else
                    return task.Event;
            }
        }
        public static string CreateEventFunctionBody(ITaskObject task)
        {
            if (!NeedsEventFunction(task))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append(GetMessageGuidPragma(task));
            sb.Append(@"{implicit on}
");
            string stPos = GetPositionPragma(PositionInfo.TaskEventSpecification);
            sb.Append(stPos);
            if (task.KindOf == KindOfTask.Status)
            {
                sb.AppendFormat(@"
			// do not check for rising edge, just for status of event
			{1} := {2}{0};
			", GetTaskEvent(task), EventFunctionName(task), stPos);
            }
            else
            {
                sb.AppendFormat(@"
			// do check for rising edge
			IF NOT (__OldVal) AND ({2}{0}) THEN
				{1} := TRUE;
			END_IF
			__OldVal := ({2}{0});
			{1} := {1};
			", GetTaskEvent(task), EventFunctionName(task), stPos);
            }
            sb.Append(@"{implicit off}
");
            return sb.ToString();
        }
        /// <summary>
        /// A task needs an event function exactly when GetTaskEvent yields non-empty text.
        /// </summary>
        public static bool NeedsEventFunction(ITaskObject task)
        {
            return GetTaskEvent(task) != string.Empty;
        }
        /// <summary>
        /// Value for dwEventFunctionPointer: the event function's address, or 0 when there is none.
        /// </summary>
        public static string GetEventFunctionAddress(ITaskObject task)
        {
            if (!NeedsEventFunction(task))
                return "0";
            else
                return string.Format("ADR({0})", EventFunctionName(task));
        }
        public static string GetErrorPragma(string stError)
        {
            if (stError == null)
            {
                throw new ArgumentNullException("stError");
            }
            StringBuilder sb = new StringBuilder(stError.Length);
            foreach (char c in stError)
            {
                if (c == '\'')
                {
                    sb.Append("$'");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return "{error '" + sb.ToString() + "'}";
        }
        /// <summary>
        /// Warning counterpart of GetErrorPragma, with the same quote escaping and null check.
        /// </summary>
        protected static string GetWarningPragma(string stWarning)
        {
            if (stWarning == null)
            {
                throw new ArgumentNullException("stError");
            }
            StringBuilder sb = new StringBuilder(stWarning.Length);
            foreach (char c in stWarning)
            {
                if (c == '\'')
                {
                    sb.Append("$'");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return "{warning '" + sb.ToString() + "'}";
        }
        public static string GetPositionPragma(PositionInfo posinfo)
        {
            int iPos = (int)posinfo;
            return "{p " + iPos + "}\r\n";
        }
        public static string GetPositionPragma(long lPosition)
        {
            return "{p " + lPosition.ToString() + "}\r\n";
        }

        #endregion
        /// <summary>
        /// Writes one _Implicit_Task_Info initializer per buildable task and records each variable
        /// name in alVariableNames. It appends task names and external events to the shared string
        /// table. It also counts jitter slots: each task with a known interval reserves four
        /// consecutive entries and points at the first. Tasks A and C with known intervals and B
        /// without therefore get offsets 0 and 4, and nNumOfJitterDistributions ends at 8.
        /// </summary>
        private String CreateTaskVariables(TaskConfigObject tco, ArrayList alVariableNames, ArrayList alStringTable,
                                           out int nNumOfJitterDistributions, bool bProfilingSupported, bool bSimpleTaskConfig, bool bSimulationMode, bool bByteSupport)
        {
            nNumOfJitterDistributions = 0;

            StringBuilder sbTasks = new StringBuilder();
            IProfiler2 profil = null;
            if (bProfilingSupported == true)
            {
                // The profiler is looked up only when profiling is supported. Only the task whose
                // object GUID equals its CurrentTaskGuid gets bProfilingTask TRUE.
                profil = APEnvironment.ProfilerMgr.GetProfiler(tco.MetaObject.ParentObjectGuid, tco.MetaObject.ProjectHandle) as IProfiler2;
            }
            for (int i = 0; i < tco.TasksNotExcludedFromBuild.Length; i++)
            {
                ITaskObject5 task = tco.TasksNotExcludedFromBuild[i] as ITaskObject5;
                sbTasks.Append(GetMessageGuidPragma(task));
                StringBuilder sb = new StringBuilder();
                string stProfil = "FALSE";
                if (profil != null && profil.CurrentTaskGuid == task.MetaObject.ObjectGuid)
                {
                    stProfil = "TRUE";
                }

                // Fields are written as name := value pairs, each followed by a comma, up to
                // pJitterDistribution, which has none. Optional fields added after it therefore
                // begin with a comma instead.
                sb.AppendFormat("{0} bProfilingTask := {1},", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), stProfil);
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                {
                    //CDS V3.5.12 with task groups and multicore support (targetspecific)
                    if (tco.UseTaskGroups)
                        sb.AppendFormat("{0} dwVersion := 4,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                    else
                        sb.AppendFormat("{0} dwVersion := 2,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                }
                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
                {
                    //CDS V3.5.11 with multicore support (targetspecific)
                    if(tco.MultiCore)
                        sb.AppendFormat("{0} dwVersion := 3,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                   else
                        sb.AppendFormat("{0} dwVersion := 2,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                }
                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
                {
                    sb.AppendFormat("{0} dwVersion := 3,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                }
                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
                {
                    sb.AppendFormat("{0} dwVersion := 2,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                }
                else
                {
                    sb.AppendFormat("{0} dwVersion := 1,", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                }

                // The name is stored in quotes and addressed by the index it gets right after
                // being added. With the application name at 0 and one group name at 1, the first
                // task name lands at 2.
                alStringTable.Add("'" + task.Name + "'"); // ' are expected
                sb.AppendFormat("{0} pszName := ADR({1}[{2}]),", GetPositionPragma(PositionInfo.TaskName), STRING_TABLE_NAME, alStringTable.Count - 1);
                sb.AppendFormat("{0} nPriority := {1},", GetPositionPragma(PositionInfo.TaskPriority), task.Priority);
                   
                sb.AppendFormat("{0} KindOf := {1},", GetPositionPragma(PositionInfo.TaskSetKind), KindOfTaskToString(task.KindOf));
                sb.AppendFormat("{0} bWatchdog := {1},", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), task.Watchdog.Enabled ? "TRUE" : "FALSE");

                // dw*EventFunctionPointer is ignored by runtime system as soon as task.Event == null
                if (task.KindOf == KindOfTask.Event || task.KindOf == KindOfTask.Status)
                    sb.AppendFormat("{0} dwEventFunctionPointer := {1},", GetPositionPragma(PositionInfo.TaskEventSpecification), GetEventFunctionAddress(task));
                else
                    sb.AppendFormat("{0} dwEventFunctionPointer := 0,", GetPositionPragma(PositionInfo.TaskEventSpecification));

                // Only external tasks carry an event name. It is stored in the string table right
                // after the task's own name.
                if (task.KindOf == KindOfTask.External)
                {
                    alStringTable.Add("'" + task.ExternalEvent + "'"); // ' are expected
                    sb.AppendFormat("{0} pszExternalEvent := ADR({1}[{2}]),", GetPositionPragma(PositionInfo.TaskEvent), STRING_TABLE_NAME, alStringTable.Count - 1);
                }
                else
                    sb.AppendFormat("{0} pszExternalEvent := 0,", GetPositionPragma(PositionInfo.TaskEvent));
                // In a simple configuration, a task with exactly one POU enters that POU directly,
                // and otherwise the CallTask__ wrapper. Outside a simple configuration the entry
                // is __cycle__code__<task>.
                if (bSimpleTaskConfig)
                {
                    if (task.POUs.Count == 1)
                    {
                        sb.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR({1}),", GetPositionPragma(PositionInfo.TaskName), task.POUs[0].Name);
                    }
                    else
                    {
                        sb.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR(CallTask__{1}),", GetPositionPragma(PositionInfo.TaskName), task.Name);
                    }
                }
                else
                {
                    sb.AppendFormat("{0} dwTaskEntryFunctionPointer := ADR(__cycle__code__{1}),", GetPositionPragma(PositionInfo.TaskName), task.Name);
                }

                if (task.Watchdog.Enabled)
                {
                    // In simulation the watchdog time is at least 1000000 µs and at least ten
                    // times the configured value. T#200ms gives 200000 µs, and ten times that,
                    // 2000000, is used. A time that is not numeric makes Parse throw; the catch
                    // leaves 0, so 1000000 is used.
                    if (bSimulationMode)
                    {
                        // avoid watchdog-trigger in simulation
                        UInt32 wt = 1000000;
                        uint uiWatchdogtTimeUs = 0;
                        try
                        {
                            uiWatchdogtTimeUs = UInt32.Parse(GetIntervalText(task.Watchdog.Time, task.Watchdog.TimeUnit));
                        }
                        catch { }
                        wt = Math.Max(wt, uiWatchdogtTimeUs * 10);
                        sb.AppendFormat("{0} dwWatchdogTime := {1},", GetPositionPragma(PositionInfo.TaskWatchdogTime), wt);
                    }
                    else
                        sb.AppendFormat("{0} dwWatchdogTime := {1},",
                                         GetPositionPragma(PositionInfo.TaskWatchdogTime), GetIntervalText(task.Watchdog.Time, task.Watchdog.TimeUnit));
                    // The sensitivity is written as the task stores it, without conversion.
                    sb.AppendFormat("{0} dwWatchdogSensitivity := {1},",
                                     GetPositionPragma(PositionInfo.TaskWatchdogSensitivity), task.Watchdog.Sensitivity);
                }
                else
                {
                    sb.AppendFormat("{0} dwWatchdogTime := 0,", GetPositionPragma(PositionInfo.TaskWatchdogTime));
                    sb.AppendFormat("{0} dwWatchdogSensitivity := 0,", GetPositionPragma(PositionInfo.TaskWatchdogSensitivity));
                }
                // Interval and jitter fields are set only when Common.HasKnownInterval accepts the
                // task. Otherwise all three are zero and the task takes no jitter slots.
                if (Common.HasKnownInterval(tco, task))
                {
                    sb.AppendFormat("{0} dwInterval := {1},", GetPositionPragma(PositionInfo.TaskInterval), GetIntervalText(task.Interval, task.IntervalUnit));
                    sb.AppendFormat("wNumOfJitterDistributions := {0},", NUM_OF_JITTER_DISTRIBUTIONS);
                    sb.AppendFormat("pJitterDistribution := ADR({0}[{1}])", JITTER_DISTRIBUTIONS_ARRAY, nNumOfJitterDistributions);
                    nNumOfJitterDistributions += NUM_OF_JITTER_DISTRIBUTIONS;
                }
                else
                {
                    sb.AppendFormat("{0} dwInterval := 0,", GetPositionPragma(PositionInfo.TaskInterval));
                    sb.Append("wNumOfJitterDistributions := 0,");
                    sb.Append("pJitterDistribution := 0");
                }
                // bWithinSPSTimeSlicing is added only for tasks implementing ITaskObject2. For
                // other tasks it is left out of the initializer.
                ITaskObject2 to2 = task as ITaskObject2;
                if (to2 != null)
                {
                    string stWithinSPS = "FALSE";
                    if (to2.WithinSPSTimeSlicing) stWithinSPS = "TRUE";
                    sb.AppendFormat(", {0} bWithinSPSTimeSlicing := {1}", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), stWithinSPS);
                }
                    
                // The core fields follow the same compiler-version ladder as dwVersion, and each
                // appended field starts with a comma.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                {
                    if (tco.UseTaskGroups)
                    {
                        //CDS V3.5.12 with task groups and multicore support (targetspecific)
                        int iCore = ((ITaskObject3)task).Core;
                        // A task whose group is found uses that group's core instead of its own.
                        ITaskGroup tg = tco.GetTaskGroup(task.TaskGroup);
                        if(tg != null)
                           iCore = tg.Core;
                        sb.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), iCore);
                        sb.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                        // Index of the first group whose name equals the task's group, or 0 when
                        // none matches. It addresses __Implicit_TaskGroupArray, which
                        // CreateTaskGroupArray fills in the order GetTaskGroups returns.
                        int iIndex = 0;
                        ITaskGroup[] tgs = tco.GetTaskGroups();
                        for (int iCounter = 0; iCounter < tgs.Length; iCounter ++)
                        {
                            if (tgs[iCounter].Groupname == task.TaskGroup)
                            {
                                iIndex = iCounter;
                                break;
                            }
                        }
                        sb.AppendFormat(", {0} pTaskGroup := ADR(__Implicit_TaskGroupArray[{1}])", GetPositionPragma(PositionInfo.Core), iIndex);
                    }
                }
                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
                {
                    //CDS V3.5.11 with multicore support (targetspecific)
                    if (tco.MultiCore)
                    {
                        ITaskObject3 to3 = task;
                        sb.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), to3.Core);
                        sb.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                    }
                }
                else
                {
                    //CDS V3.5.9 with multicore support (targetspecific)
                    ITaskObject3 to3 = task;
                    if (to3 != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0) && bByteSupport)
                    {
                        sb.AppendFormat(", {0} nCoreConfigured := {1}", GetPositionPragma(PositionInfo.TaskIsMeasuredTask), to3.Core);
                        sb.AppendFormat(", {0} nCoreCurrent := INT#-1", GetPositionPragma(PositionInfo.TaskIsMeasuredTask));
                    }
                }
                
                // Task variables are named __<task>. This list later feeds the ptasks pointer
                // array in the same order.
                string stVarName = "__" + task.Name;
                sbTasks.AppendFormat("{0}: _Implicit_Task_Info := \r\n({1});\r\n", stVarName, sb.ToString());
                alVariableNames.Add(stVarName);
            }
            return sbTasks.ToString();
        }


        /// <summary>
        /// Builds the task group array and one core-bit array per group, adding each group name to
        /// the string table. It returns null when task groups are not used, and
        /// CreateTaskConfigVariables then inserts nothing.
        /// </summary>
        public string CreateTaskGroupArray(TaskConfigObject tco, ArrayList alStringTable)
        {
            //Only create task group array, when tasks groups are supported by the target (tco.UseTaskGroups = true)
            if (tco.UseTaskGroups == false)
                return null;

            StringBuilder sbTaskGroups = new StringBuilder();
            sbTaskGroups.Append(GetMessageGuidPragma(tco.MetaObject.ObjectGuid));

            StringBuilder sbInit = new StringBuilder();
            ITaskGroup[] taskGroups = tco.GetTaskGroups();
            for (int i = 0; i < taskGroups.Length; i++)
            {
                ITaskGroup taskGroup = taskGroups[i];
                sbInit.Append("(");
                sbInit.AppendFormat("{0} dwVersion := 0", GetPositionPragma(PositionInfo.Core));

                alStringTable.Add("'" + taskGroup.Groupname + "'"); // ' are expected
                sbInit.AppendFormat(", {0} pszGroupName := ADR({1}[{2}])", GetPositionPragma(PositionInfo.Core), STRING_TABLE_NAME, alStringTable.Count - 1);

                uint uiTaskGroupOption = 0;
                uint[] aCoreBitValues = new uint[tco.CoreBitsArrayBound + 1];
                ICollection<Int32> cores = (tco.GetITargetTaskInfo() as ITargetTaskInfo10).MultiCoreCores;

                // The group's Core value either names a special group type or, in the default
                // case, a concrete core. Not usable maps to option 0 and core mask to 1. All cores
                // and a concrete core both map to 2.
                TaskGroupType tgt = (TaskGroupType)taskGroup.Core;
                switch (tgt)
                {
                    case TaskGroupType.TASK_GROUP_NOT_USABLE:
                    case TaskGroupType.TASK_GROUP_ALL_CORES:
                    case TaskGroupType.TASK_GROUP_CORE_MASK:

                        switch (tgt)
                        {
                            case TaskGroupType.TASK_GROUP_NOT_USABLE:
                                uiTaskGroupOption = 0;
                                break;
                            case TaskGroupType.TASK_GROUP_ALL_CORES:
                                uiTaskGroupOption = 2;
                                break;
                            case TaskGroupType.TASK_GROUP_CORE_MASK:
                                uiTaskGroupOption = 1;
                                break;
                            default:
                                Debug.Assert(false);
                                break;
                        }

                        foreach (Int32 core in cores)
                        {
                            if (core >= 0)
                            {
                                int arrayIndex = core / 32;
                                int bitNum = core - arrayIndex * 32;
                                BitHelper.SetBit(ref aCoreBitValues[arrayIndex], bitNum, true);
                            }
                        }
                        break;
                    default:
                        {
                            uiTaskGroupOption = 2;
                            int arrayIndex = taskGroup.Core / 32;
                            int bitNum = taskGroup.Core - arrayIndex * 32;
                            BitHelper.SetBit(ref aCoreBitValues[arrayIndex], bitNum, true);
                            break;
                        }
                }

                sbInit.AppendFormat(", {0} dwTaskGroupOptions := {1}", GetPositionPragma(PositionInfo.Core), uiTaskGroupOption);
                sbInit.AppendFormat(", {0} diMaxCores := {1}", GetPositionPragma(PositionInfo.Core), tco.MaxCores);
                // The core-bit array declaration is appended to sbTaskGroups while this group's
                // initializer is still being built. All bit arrays are thus declared before the
                // __Implicit_TaskGroupArray that references them.
                string stCoreBitGroupArrayName = AddCoreBitsArray(sbTaskGroups, tco, taskGroup, i);
                sbInit.AppendFormat(", {0} parrdwCoreBits := ADR({1})", GetPositionPragma(PositionInfo.Core), stCoreBitGroupArrayName);
                sbInit.Append(")");
                // Separator between group initializers, omitted after the last one.
                if (i < taskGroups.Length - 1)
                {
                    sbInit.Append(", ");
                }
            }
            // The array's bounds run from 0 to the group count minus one, and all initializers are
            // inserted as one list.
            sbTaskGroups.AppendFormat("\r\n__Implicit_TaskGroupArray: ARRAY[0..{0}] OF _Implicit_TaskGroup_Info := [{1}];\r\n", taskGroups.Length - 1, sbInit);
            return sbTaskGroups.ToString();
        }

        /// <summary>
        /// Declares __Implicit_TaskCoreBitsArray_&lt;index&gt; with CoreBitsArrayBound + 1 DWORDs
        /// and returns its name. Each core sets bit core % 32 of word core / 32, e.g. core 37 sets
        /// bit 5 of word 1. For the special group types, every non-negative core in the target's
        /// MultiCoreCores is set; otherwise only the group's own core is set. Cores 0, 1 and 33
        /// with a bound of 1 give [3, 2].
        /// </summary>
        private string AddCoreBitsArray(StringBuilder stb, TaskConfigObject tco, ITaskGroup taskGroup, int iGroupIndex)
        {
            int iARRAY_SIZE = tco.CoreBitsArrayBound + 1;
            uint[] aCoreBitValues = new uint[iARRAY_SIZE];
            ICollection<Int32> cores = (tco.GetITargetTaskInfo() as ITargetTaskInfo10).MultiCoreCores;
            TaskGroupType tgt = (TaskGroupType)taskGroup.Core;
            switch (tgt)
            {
                case TaskGroupType.TASK_GROUP_NOT_USABLE:
                case TaskGroupType.TASK_GROUP_ALL_CORES:
                case TaskGroupType.TASK_GROUP_CORE_MASK:

                    foreach (Int32 core in cores)
                    {
                        if (core >= 0)
                        {
                            int arrayIndex = core / 32;
                            int bitNum = core - arrayIndex * 32;
                            BitHelper.SetBit(ref aCoreBitValues[arrayIndex], bitNum, true);
                        }
                    }
                    break;
                default:
                    {
                        int arrayIndex = taskGroup.Core / 32;
                        int bitNum = taskGroup.Core - arrayIndex * 32;
                        BitHelper.SetBit(ref aCoreBitValues[arrayIndex], bitNum, true);
                        break;
                    }
            }
            
            // Values are joined with a comma and a space, e.g. 3, 2.
            string stValues = string.Empty;
            for (int i = 0; i < iARRAY_SIZE; i++)
            {
                stValues = stValues + aCoreBitValues[i].ToString();
                if (i < iARRAY_SIZE - 1)
                {
                    stValues = stValues + ", ";
                }
            }
            string stCoreBitGroupArrayName = "__Implicit_TaskCoreBitsArray_" + iGroupIndex.ToString();
            stb.AppendFormat("{0}: ARRAY[0..{1}] OF DWORD := [{2}];\r\n", stCoreBitGroupArrayName, aCoreBitValues.Length - 1, stValues);
            return stCoreBitGroupArrayName;
        }

        /// <summary>
        /// Assembles the global variable list in this order: string table, jitter array, optional
        /// task group arrays, task records, ptasks pointer array, the ig_task_config_info record,
        /// and one parent-task string per SoftMotionFastInterpolation task. Task groups are handled
        /// before tasks, so group names take the string table slots after the application name and
        /// task names follow. Each index is fixed when its entry is added.
        /// </summary>
        public string CreateTaskConfigVariables(TaskConfigObject tco, bool bProfilingSupported, bool bSimpleTaskConfig, bool bByteSupport, bool bSimulationMode)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(GetMessageGuidPragma(tco.MetaObject.ObjectGuid));
            sb.Append(@"{implicit on}
");

            ArrayList alVariableNames = new ArrayList();
            ArrayList alStringTable = new ArrayList();

            // Slot 0 is the application name that ig_task_config_info points at. It is stored
            // without quotes, so it enters the initializer as an expression rather than as a
            // literal.
            alStringTable.Add("__ApplicationName.__ApplicationName");

            int nNumOfJitterDistributions;
            String stTasks;

            string stTaskGroupArray = null;
            if (tco.UseTaskGroups)
            {
                stTaskGroupArray = CreateTaskGroupArray(tco, alStringTable);
            }
            stTasks = CreateTaskVariables(tco, alVariableNames, alStringTable,
            out nNumOfJitterDistributions, bProfilingSupported, bSimpleTaskConfig, bSimulationMode, bByteSupport);

            sb.Append("{attribute 'hide'}\r\n");
            if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                sb.Append(string.Format("{{attribute '{0}'}}\r\n", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS));
            }
            sb.Append("VAR_GLOBAL\r\n\t");
            
            // Elements are STRING(50) or WSTRING(50). The upper bound is the final table count
            // minus one, so every index handed out above lies inside the array.
            if(bByteSupport)
               sb.AppendFormat("{0}: ARRAY[0..{1}] OF STRING(50) := [", STRING_TABLE_NAME, alStringTable.Count - 1);
            else
               sb.AppendFormat("{0}: ARRAY[0..{1}] OF WSTRING(50) := [", STRING_TABLE_NAME, alStringTable.Count - 1);
            for (int i = 0; i < alStringTable.Count; i++)
            {
                string st = alStringTable[i] as string;
                // For WSTRING, the single quotes stored above become double quotes, the IEC
                // 61131-3 delimiter for wide-string literals. The unquoted application name entry
                // contains no quote and stays the same.
                if (bByteSupport == false)
                {
                    st = st.Replace('\'', '"');
                }
                if (i == alStringTable.Count - 1)
                    sb.AppendFormat("{0}", st);
                else
                    sb.AppendFormat("{0},", st);
            }
            sb.Append("];");

            // The upper bound equals the number of reserved slots, so the array has one element
            // more than is used. With no known interval it is still declared with one element.
            sb.AppendFormat("{0}: ARRAY[0..{1}] OF {2};",
                            JITTER_DISTRIBUTIONS_ARRAY,
                            nNumOfJitterDistributions,
                            JITTER_DISTRIBUTION_STRUCT_NAME);

            if (!string.IsNullOrEmpty(stTaskGroupArray))
                sb.Append(stTaskGroupArray);

            sb.Append(stTasks);

            // Pointer array in the order of alVariableNames, which follows
            // TasksNotExcludedFromBuild. The closing bracket is written together with the last
            // element.
            sb.AppendFormat("ptasks : ARRAY[0..{0}] OF POINTER TO _Implicit_Task_Info := [", tco.TasksNotExcludedFromBuild.Length - 1);
            for (int i = 0; i < alVariableNames.Count; i++)
            {
                string stVarName = alVariableNames[i] as string;
                if (i == alVariableNames.Count - 1)
                    sb.AppendFormat("ADR({0})];", stVarName);
                else
                    sb.AppendFormat("ADR({0}),", stVarName);
            }
            // nNumOfTasks is the full task count. The application name and task pointers are taken
            // from element 0 of their arrays.
            sb.Append("ig_task_config_info: _Implicit_Task_Config_Info := (");
            sb.AppendFormat("wVersion := 0, nNumOfTasks := {0}, pszApplicationName := ADR({1}[0]), ptasks := ADR(ptasks[0]));",
                tco.TasksNotExcludedFromBuild.Length, STRING_TABLE_NAME);

            foreach (ITaskObject task in tco.TasksNotExcludedFromBuild)
            {
                sb.AppendLine();
                if (task.KindOf == KindOfTask.SoftMotionFastInterpolation)
                {
                    if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,12,0))
                       sb.AppendFormat("__dummy__{0}: STRING({1}) := '{2}';", task.Name, (task as ITaskObject4).ParentSynchronTask.Length, (task as ITaskObject4).ParentSynchronTask);
                    else
                        sb.AppendFormat("__dummy__{0}: STRING(10) := '{1}';", task.Name, (task as ITaskObject4).ParentSynchronTask);
                    sb.AppendLine();
                }
            }

            sb.Append(@"END_VAR");

            return sb.ToString();
        }
        /// <summary>
        /// Body of the setup call. It passes the global config record, qualified by the global list
        /// name, to __sys__setup__tasks.
        /// </summary>
        public static string Get_Setup_Call_Body()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{implicit on}");
            sb.Append("__sys__setup__tasks(_Implicit_Task_Config_Variables.ig_task_config_info);");
            sb.Append("{implicit off}");
            return sb.ToString();
        }
        public static string GetMessageGuidPragma(ITaskObject task)
        {
            return "{messageguid '" + task.MetaObject.ObjectGuid.ToString() + "'}\r\n";
        }
        public static string GetMessageGuidPragma(Guid guid)
        {
            return "{messageguid '" + guid.ToString() + "'}\r\n";
        }

        /// <summary>
        /// Scanner and token shared by the static helpers. Each helper calls Initialize before
        /// reading, which drops any earlier scan position, so a helper called during another scan
        /// restarts the scanner on its own text.
        /// </summary>
        private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        private static IToken s_token;

        /// <summary>
        /// Accepts a single identifier or a dot-separated chain such as Task.Event, ending at EOF.
        /// A.B passes, while A+B, A. and an empty string fail. A leading operator or any other
        /// first token fails at once.
        /// </summary>
        public static bool IsIdentifier(string st)
        {
            s_scanner.Initialize(st);
            while (s_scanner.GetNext(out s_token) != TokenType.EOF)
            {
                TokenType type = s_token.Type;
                if (type == TokenType.Identifier)
                {
                    s_scanner.GetNext(out s_token);
                    if (s_token.Type == TokenType.EOF)
                        return true;
                    else if (s_token.Type == TokenType.Operator)
                    {
                        // Only a dot continues the chain; the loop's GetNext then reads the next
                        // segment, which must again be an identifier. Any other operator is
                        // rejected.
                        if (s_scanner.GetOperator(s_token) != Operator.Dot) return false;
                    }
                    else return false;
                }
                else return false;
            }
            return false;
        }
        /// <summary>
        /// Parses a signed integer by prefixing DINT# so the scanner reads a typed literal, e.g. -5
        /// becomes DINT#-5. The magnitude is negated when the sign flag is set. A scanner overflow,
        /// a value outside the DINT range, or a token after the literal makes it fail.
        /// </summary>
        public static bool ScanDINT(string st, out int n)
        {
            n = 0;
            st = st.Insert(0, "DINT#");
            s_scanner.Initialize(st);
            TokenType e = s_scanner.GetNext(out s_token);
            if (e == TokenType.IntegerLiteral)
            {
                bool bNeg = false, bOverflow = false;
                Operator op = default(Operator);
                ulong ui = 0;
                s_scanner.GetInteger(s_token, out ui, out bNeg, out op, out bOverflow);
                if (bOverflow) return false;
                Int64 l = (long)ui;
                if(bNeg)
                    l = (l*-1);
                if (l > 2147483647 || l < -2147483648) return false;
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                    return false;
                n = (int)l;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Parses an unsigned integer literal up to UInt32.MaxValue. A negative sign, an overflow
        /// or a token after the literal makes it fail and leaves ui at 0.
        /// </summary>
        public static bool ScanDWORD(string st, out uint ui)
        {
            ui = 0;
            s_scanner.Initialize(st);
            TokenType e = s_scanner.GetNext(out s_token);
            if (e == TokenType.IntegerLiteral)
            {
                bool bNeg = false, bOverflow = false;
                Operator op = default(Operator);
                ulong u = 0;
                s_scanner.GetInteger(s_token, out u, out bNeg, out op, out bOverflow);
                if (bNeg || bOverflow) return false;
                if (u > UInt32.MaxValue || u < 0) return false;
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                    return false;
                ui = (uint)u;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Parses a TIME literal into milliseconds, e.g. T#10ms gives 10; callers multiply by 1000
        /// to get microseconds. An overflow or a token after the literal makes it fail.
        /// </summary>
        public bool ScanDuration(string st, out uint uiDuration)
        {
            uiDuration = 0;
            s_scanner.Initialize(st);
            TokenType e = s_scanner.GetNext(out s_token);
            if (e == TokenType.TimeLiteral)
            {
                bool bOverflow = false;
                s_scanner.GetDuration(s_token, ref uiDuration, ref bOverflow);
                if (bOverflow) return false;
                if (s_scanner.GetNext(out s_token) != TokenType.EOF) return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns microseconds. A TIME value is multiplied by 1000 and must stay below 0xFFFFFFFF,
        /// so T#4294967ms (4294967000 µs) passes and T#4294968ms fails. Otherwise an LTIME literal
        /// is read in nanoseconds, as EvaluateTaskInterval also treats it, divided by 1000, and
        /// held to the same limit.
        /// </summary>
        public bool ScanDurationUs(string st, out uint uiDuration)
        {
            uiDuration = 0;
            //try to parse as "normal" time in ms
            if (ScanDuration(st, out uiDuration))
            {
                if (((ulong)uiDuration * 1000) >= 0xFFFFFFFF) return false;
                uiDuration = uiDuration * 1000; //convert to µs
                return true;
            }
            else
            {
                ulong ulDuration = 0;
                s_scanner.Initialize(st);
                TokenType e = s_scanner.GetNext(out s_token);
                if (e == TokenType.LtimeLiteral)
                {
                    bool bOverflow = false;
                    s_scanner.GetLDuration(s_token, ref ulDuration, ref bOverflow);
                    if (bOverflow) return false;
                    if (s_scanner.GetNext(out s_token) != TokenType.EOF) return false;
                    ulDuration = ulDuration / 1000;
                    if (ulDuration >= 0xFFFFFFFF) return false;
                    uiDuration = (uint)ulDuration;
                    return true;
                }
            }
            return false;
        }

        #region ITaskChecker6 Members

        /// <summary>
        /// Delegates to the shared known-interval rule for this configuration.
        /// </summary>
        public bool HasKnownInterval(ITaskObject to)
        {
            return Common.HasKnownInterval(_tco, to);
        }

        /// <summary>
        /// Converts the task's interval text into a TimeSpan and explains any failure in stError.
        /// TIME literals count milliseconds, and LTIME literals count nanoseconds that are turned
        /// into 100 ns ticks. Bare integers use the task's IntervalUnit. An identifier or dotted
        /// name is evaluated as a constant in the task's application and read as microseconds. Any
        /// token after the value makes it fail.
        /// </summary>
        public bool EvaluateTaskInterval(ITaskObject to, out TimeSpan tsInterval, out string stError)
        {
            stError = "";
            tsInterval = TimeSpan.FromTicks(0);

            if (to == null)
            {
                stError = "The task object reference is null";
                return false;
            }

            // The constructor makes the shared scanner return whitespace tokens. Without the trim,
            // surrounding spaces would fail the first-token switch or the EOF check.
            string stExpr = to.Interval.Trim();

            s_scanner.Initialize(stExpr);
            TokenType type = s_scanner.GetNext(out s_token);

            switch (type)
            {
                case TokenType.TimeLiteral:
                    uint msTime_DWORD = 0;
                    bool overflowTime = false;

                    s_scanner.GetDuration(s_token, ref msTime_DWORD, ref overflowTime);

                    if (overflowTime)
                    {
                        stError = "Overflow in TIME literal";
                        return false;
                    }

                    // TIME literals give milliseconds, e.g. T#20ms becomes 20 ms.
                    tsInterval = TimeSpan.FromMilliseconds(msTime_DWORD);
                    break;

                case TokenType.LtimeLiteral:
                    ulong nsTime_LWORD = 0;
                    bool overflowLTime = false;

                    s_scanner.GetLDuration(s_token, ref nsTime_LWORD, ref overflowLTime);
                    if (overflowLTime)
                    {
                        stError = "Overflow in LTIME literal";
                        return false;
                    }

                    const ulong TICKS_PER_1_NANOSEC = 1;
                    const ulong NSEC_PER_TICK = 100 * TICKS_PER_1_NANOSEC;
                    // LTIME#1ms is 1000000 ns, which gives 10000 ticks, i.e. 1 ms. Remainders
                    // below 100 ns are dropped.
                    tsInterval = TimeSpan.FromTicks((TIMESPAN)(nsTime_LWORD / NSEC_PER_TICK));
                    break;

                case TokenType.IntegerLiteral:
                    bool isNegative = false;
                    bool isOverflow = false;
                    Operator opType = default(Operator);
                    ulong integerValue_ULINT = 0;

                    s_scanner.GetInteger(s_token,
                        out integerValue_ULINT,
                        out isNegative,
                        out opType,
                        out isOverflow);

                    if (isOverflow)
                    {
                        stError = "Overflow in integer literal";
                        return false;
                    }

                    if (isNegative)
                    {
                        stError = "Negative integer literal";
                        return false;
                    }

                    // Bare integers take the task's unit, e.g. 20 with ms gives 20 ms, and 20 with
                    // µs gives 200 ticks.
                    if (!TimeSpanFromInteger(integerValue_ULINT, to.IntervalUnit, out tsInterval, out stError))
                       return false;

                    break;

                case TokenType.Identifier:

                    // IsIdentifier re-initializes the shared scanner with the same text and
                    // returns true only after reading up to EOF. The trailing-token check after
                    // the switch therefore reads from that finished state.
                    if (IsIdentifier(stExpr))
                    {
                        ILiteralValue lv;
                        if (!DetermineConstantValue(to.MetaObject, stExpr, out lv, out stError))
                            return false;

                        ulong ul;
                        if (!LiteralValueToUnsinged(lv, out ul))
                        {
                            stError = "Invalid literal, expected positive integer";
                            return false;
                        }
                        // Constant values are always read as microseconds, whatever IntervalUnit
                        // the task has.
                        if (!TimeSpanFromInteger(ul, "µs", out tsInterval, out stError))
                            return false;
                    }
                    else
                    {

                        stError = "Invalid expression";
                        return false;
                    }
                    break;

                default:
                    // Any other first token is rejected and named in the message.
                    stError = string.Format("Unexpected token: {0}", s_token);
                    return false;
            }

            // Runs for every branch that leaves the switch with break.
            if (s_scanner.GetNext(out s_token) != TokenType.EOF)
            {
                stError = "Unexpected trailing characters";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Evaluates a constant expression in the context of the application that contains the
        /// object, or with Guid.Empty when no application is found. Only
        /// LanguageModelUtilitiesException becomes a false result carrying its message; other
        /// exceptions propagate.
        /// </summary>
        static bool DetermineConstantValue(IMetaObject mo, string stExpression, out ILiteralValue lv, out string stError)
        {
            Guid appGuid = GetAppGuid(mo);
            IEvaluationContext ec = PCU.CreateContext(appGuid, Guid.Empty);
            IConstantEvaluator eval = PCU.CreateConstantEvaluator(ec);

            try
            {
                lv = eval.Evaluate(stExpression);
                stError = "";
                return true;
            }
            catch (LanguageModelUtilitiesException lme)
            {
                lv = null;
                stError = lme.Message;
                return false;
            }
        }

        /// <summary>
        /// Signed values pass only when non-negative, and unsigned values pass as they are. Every
        /// other literal kind fails with ul set to 0.
        /// </summary>
        static bool LiteralValueToUnsinged(ILiteralValue lv, out ulong ul)
        {
            switch (lv.KindOf)
            {
                case KindOfLiteral.Signed:
                    {
                        Int64 l = lv.SignedLong;
                        if (l >= 0)
                        {
                            ul = (ulong)l;
                            return true;
                        }
                        ul = 0;
                        return false;

                    }

                case KindOfLiteral.Unsigned:
                    {
                        ul = lv.UnsignedLong;
                        return true;
                    }

                default:
                    ul = 0;
                    return false;
            }
        }

        /// <summary>
        /// Converts an integer in µs or ms to a TimeSpan. One µs is 10 ticks, so 500 µs gives 5000
        /// ticks. Values too large for a TimeSpan in either unit end in the OverflowException
        /// handler. Units other than µs and ms fail with a message.
        /// </summary>
        static bool TimeSpanFromInteger(ulong ulInterval, string stIntervalUnit, out TimeSpan tsInterval, out string stError)
        {
            try
            {
                const TIMESPAN TICKS_1_US = 1000 / 100;

                if (stIntervalUnit == "µs")
                {
                    // checked also covers the cast from ulong to long, so values above
                    // Int64.MaxValue throw as well.
                    tsInterval = TimeSpan.FromTicks(checked((TIMESPAN)ulInterval * TICKS_1_US));
                    stError = "";
                    return true;
                }
                else if (stIntervalUnit == "ms")
                {
                    tsInterval = TimeSpan.FromMilliseconds(ulInterval);
                    stError = "";
                    return true;
                }
                tsInterval = TimeSpan.FromTicks(0);
                stError = string.Format("Invalid IntervalUnit: {0}, expected ms or µs", stIntervalUnit);
                return false;
            }
            catch (OverflowException)
            {
                tsInterval = TimeSpan.FromTicks(0);
                stError = "Interval too large (cannot be represented as a TimeSpan)";
                return false;
            }
        }

        /// <summary>
        /// Object GUID of the application that owns the object, or Guid.Empty when Common finds
        /// none.
        /// </summary>
        static Guid GetAppGuid(IMetaObject mo)
        {
            IApplicationObject appObject = Common.FindApplicationObject(mo.ObjectGuid);
            if (appObject == null) return Guid.Empty;
            return appObject.MetaObject.ObjectGuid;
        }

        /// <summary>
        /// Pre-compile utilities cast to IPreCompileUtilities5. The property reads them again from
        /// the environment on every access.
        /// </summary>
        static IPreCompileUtilities5 PCU { get { return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities5; } }
        #endregion

    }
}
