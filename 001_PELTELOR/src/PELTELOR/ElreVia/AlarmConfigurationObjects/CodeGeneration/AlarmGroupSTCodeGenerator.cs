/*
 * Generates the IEC 61131-3 Structured Text model of one alarm group: a function block
 * declaration, its short body and a set of methods, all written as XML `pou` and `method` elements
 * by GenerateLanguageModel. The constructor creates one enum generator and hands it to the
 * expression, change, deactivator and value provider generators, so every emitted CASE label and
 * alarm ID uses the same enum member names. Each property rebuilds its text from _alarmGroupObject
 * whenever it is read. GenerateLanguageModel reads the properties in a fixed order and passes
 * every method body through Utils.AddMethodImplementation together with the shared codeTables.
 * Much of the output is gated by CompilerVersions flags and by CodegenerationForDataSource.
 * FbDeclaration and GetAlarms both walk the same Alarms array, so the names and indices they emit
 * must stay in step.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.TextList;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers;



namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Sealed generator for a single alarm group. The base class receives the ST prefix,
    /// application path, alarm group object and DUT members. Apart from the generator instances
    /// made in the constructor it keeps no state, so repeated reads of a property produce the same
    /// text for an unchanged alarm group.
    /// </summary>
    sealed internal class AlarmGroupSTCodeGenerator : AbstractDataSourceLanguageModelProvider
    {
        #region Consts

        /// <summary>
        /// Method names used for the XML `name` attribute. Several are also used inside emitted
        /// bodies as the ST return variable, for example "IsDeactivated := ...". Other method names
        /// (GetAlarms, GetEvents, RaiseEvent, RaiseEvent2, SetActiveAlarm, GetValueProvider) are
        /// written literally in the templates, so changing a constant alone does not rename the
        /// emitted method.
        /// </summary>
        private const string METHOD_IS_DEACTIVATED = "IsDeactivated";
        private const string METHOD_GET_ALARMS = "GetAlarms";
        private const string METHOD_GET_EVENTS = "GetEvents";
        private const string METHOD_SET_ACTIVE_ALARM = "SetActiveAlarm";
        private const string METHOD_SET_ACTIVE_ALARM_COUNT = "SetActiveAlarmCount";
        private const string METHOD_GET_VALUE_PROVIDER = "GetValueProvider";
        private const string METHOD_GET_TEXTLIST_NAME = "GetTextListName";
        private const string METHOD_RAISE_EVENT = "RaiseEvent";
        private const string METHOD_RAISE_EVENT2 = "RaiseEvent2";
        private const string METHOD_GET_NAME = "GetName";
        private const string METHOD_GET_INTERNAL_ID = "GetInternalID";
        private const string METHOD_GET_STRING_ID = "GetStringID";
        private const string METHOD_GET_STRING_ID2 = "GetStringID2";
        private const string METHOD_FB_INIT = "FB_Init";
        private const string METHOD_FB_REINIT = "FB_Reinit";
        private const string METHOD_GET_TEXT_ID = "GetTextID";
        /// <summary>
        /// Name of the trailing BYTE member that FbDeclaration adds from 3.5.1 on. It is also the
        /// key passed to GetDutEntryMember to read that member's relative offset when generating
        /// for a data source.
        /// </summary>
        private const string EXACT_SIZE_ENSURING_MEMBER = "byExactSizeEnsuringByte";

        #endregion

        #region Fields

        private AlarmGroupObject _alarmGroupObject;
        private ExpressionEvaluatorGenerator _expressionEvaluatorGenerator;
        private ChangeEvaluatorGenerator _changeEvaluatorGenerator;
        private DeactivatorGenerator _deactivatorGenerator;
        private ValueProviderGenerator _valueProviderGenerator;
        /// <summary>
        /// Shared by the other generators and used here for EnumName and GetEnumMemberName, which
        /// build every "&lt;EnumName&gt;.&lt;member&gt;" CASE label and m_uiId value.
        /// </summary>
        private AlarmEnumGenerator _alarmEnumGenerator;
        private InhibitOnlineChangeGenerator _inhibitOnlineChangeGenerator;
        /// <summary>
        /// Supplies the library type names for observation types, latch value bundles and
        /// placeholder infos that appear in the declarations.
        /// </summary>
        private NamespacePrefixedLibraryIdentifiers _libraryIdentifiers;

        #endregion

        #region Constructor

        internal AlarmGroupSTCodeGenerator(
            AlarmGroupObject alarmGroupObject,
            string stPrefix,
            string stAppPath,
            ICollection<IDutEntryMember> dutMembers)
            : base(
                stPrefix,
                stAppPath,
                alarmGroupObject,
                dutMembers)
        {
            // The enum generator must exist before the four generators that take it as a
            // constructor argument, which is why it is created second.
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = new AlarmEnumGenerator(alarmGroupObject, stPrefix);
            _expressionEvaluatorGenerator = new ExpressionEvaluatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _changeEvaluatorGenerator = new ChangeEvaluatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _deactivatorGenerator = new DeactivatorGenerator(alarmGroupObject, _alarmEnumGenerator);
            _valueProviderGenerator = new ValueProviderGenerator(alarmGroupObject, _alarmEnumGenerator);
            // Its instance is declared in FbDeclaration only when not generating for a data
            // source. Its code is emitted by GenerateLanguageModel from 3.5.8 on.
            _inhibitOnlineChangeGenerator = new InhibitOnlineChangeGenerator(alarmGroupObject);
            _libraryIdentifiers = new NamespacePrefixedLibraryIdentifiers();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Builds the global instance name from the group name alone. For example, "Valves" gives
        /// "gen_Inst_Valves_AlarmGroup". No data source prefix is applied.
        /// </summary>
        internal static string GetAlarmGroupFbInstanceName(string stAlarmGroupName)
        {
            return string.Format("gen_Inst_{0}_AlarmGroup", stAlarmGroupName);
        }

        /// <summary>
        /// Concatenates prefix, "__Alm_", group name and "_AlarmGroup". With an empty prefix and
        /// group "Valves" the result is "__Alm_Valves_AlarmGroup". Static, so other generators can
        /// compute the same FB name.
        /// </summary>
        internal static string GetAlarmGroupFbName(string stAlarmGroupName, string stPrefixForDataSource)
        {
            return string.Format("{0}{1}{2}_AlarmGroup", stPrefixForDataSource, "__Alm_", stAlarmGroupName);
        }

        private string AlarmGroupFbName
        {
            // FB name of this group, used both in the FUNCTION_BLOCK header and in the `pou`
            // element's name attribute.
            get { return GetAlarmGroupFbName(_alarmGroupObject.MetaObject.Name, PrefixForDataSource); }
        }

        /// <summary>
        /// Counts entries whose observation type is set and is not Event. Entries with a null
        /// observation type are counted neither here nor in EventCount, so AlarmCount + EventCount
        /// can be smaller than Alarms.Length. The count is recomputed on every read; a null Alarms
        /// array gives 0.
        /// </summary>
        private int AlarmCount
        {
            get
            {
                int iCount = 0;
                if (_alarmGroupObject.Alarms != null)
                {
                    foreach (IAlarm alarm in _alarmGroupObject.Alarms)
                    {
                        IObservationType ot = alarm.ObservationType;
                        if (ot != null && ObservationType.Event != ot.Type)
                        {
                            iCount++;
                        }
                    }
                }
                return iCount;
            }
        }

        /// <summary>
        /// Mirror of AlarmCount that counts only entries whose observation type is Event. It sizes
        /// gen_ArrAllEvents and matches the event index counter used in GetAlarms, RaiseEvent and
        /// RaiseEvent2.
        /// </summary>
        private int EventCount
        {
            get
            {
                int iCount = 0;
                if (_alarmGroupObject.Alarms != null)
                {
                    foreach (IAlarm alarm in _alarmGroupObject.Alarms)
                    {
                        IObservationType ot = alarm.ObservationType;
                        if (ot != null && ObservationType.Event == ot.Type)
                        {
                            iCount++;
                        }
                    }
                }
                return iCount;
            }
        }

        /// <summary>
        /// Assembles the VAR block of the function block. Every optional part starts as an empty
        /// string, so a part that does not apply leaves only whitespace in the template. Example
        /// with three entries Analog, Event and Change: AlarmCount 2, EventCount 1 and iCountAll 3.
        /// This gives gen_ArrAllAlarms ARRAY[0..1], gen_ArrAllEvents ARRAY[0..0],
        /// gen_ArrAllAlarmsAndEvents ARRAY[0..2] and genp_ArrActiveAlarms ARRAY[0..2].
        /// </summary>
        private string FbDeclaration
        {
            get
            {
                int iCountAll = 0;
                if (_alarmGroupObject.Alarms != null)
                {
                    // iCountAll is the raw array length and includes entries without an
                    // observation type. It sizes both the all-entries pointer array and the
                    // active-alarm array.
                    iCountAll = _alarmGroupObject.Alarms.Length;
                }
                int iCountAlarms = AlarmCount;
                int iCountEvents = EventCount;

                string attributeIgnoreByDataSourceEditor = string.Empty;
                // From 3.5.1 each generated helper instance is preceded by the DataSourceIgnore
                // attribute. On older versions the string stays empty and the instance is declared
                // without it.
                if (CompilerVersions.GE_V35_1)
                {
                    attributeIgnoreByDataSourceEditor = "{attribute 'DataSourceIgnore'}";
                }

                string expressionEvaluatorDeclaration = string.Empty;
                // The same condition, not generating for a data source or compiler older than
                // 3.5.1, also gates the wiring in GetAlarms, several methods and the helper code
                // in GenerateLanguageModel. The declaration and every use of an instance must be
                // gated the same way.
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    // The instance is declared only when the expression evaluator generator
                    // actually produces a function block. Its type name comes from that generator.
                    if (_expressionEvaluatorGenerator.ContainsCode)
                    {
                        expressionEvaluatorDeclaration = string.Format(
@"{{implicit on}}
    {0}
	gen_exprEvaluator : {1};
	{{implicit off}}",
                            attributeIgnoreByDataSourceEditor,
                            _expressionEvaluatorGenerator.ExpressionEvaluatorFbName);
                    }
                }

                string changeEvaluatorDeclaration = string.Empty;
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    if (_changeEvaluatorGenerator.ContainsCode)
                    {
                        changeEvaluatorDeclaration = string.Format(
@"{{implicit on}}
    {0}
	gen_changeEvaluator : {1};
	{{implicit off}}",
                            attributeIgnoreByDataSourceEditor,
                            _changeEvaluatorGenerator.ChangeEvaluatorFbName);
                    }
                }

                string deactivatorDeclaration = string.Empty;
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    if (_deactivatorGenerator.ContainsCode)
                    {
                        deactivatorDeclaration = string.Format(
@"{{implicit on}}
    {0}
	gen_Deactivator : {1};
	{{implicit off}}",
                            attributeIgnoreByDataSourceEditor,
                            _deactivatorGenerator.DeactivatorFbName);
                    }
                }

                string valueProviderDeclaration = string.Empty;
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    if (_valueProviderGenerator.ContainsCode)
                    {
                        valueProviderDeclaration = string.Format(
@"{{implicit on}}
    {0}
	gen_ValueProvider : {1};
	{{implicit off}}",
                            attributeIgnoreByDataSourceEditor,
                            _valueProviderGenerator.ValueProviderFbName);
                    }
                }

                // Declares one observation type instance per entry whose type is expression based
                // (Analog, InRange, StaticDeviation, TrackingDeviation, Unequal) or Change. Each
                // is named by its 1-based position in the full Alarms array. For example, entries
                // Analog, Event, Change produce gen_ObservationType1 and gen_ObservationType3,
                // with no instance 2. GetAlarms uses the same i + 1 numbering.
                string observationTypeDeclaration = string.Empty;
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    if (0 < iCountAlarms)
                    {
                        IAlarm[] alarms = _alarmGroupObject.Alarms;
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            string stObservationTypeType = null;
                            IObservationType observationType = alarms[i].ObservationType;
                            if (observationType != null)
                            {
                                switch (observationType.Type)
                                {
                                    case ObservationType.Analog:
                                    case ObservationType.InRange:
                                    case ObservationType.StaticDeviation:
                                    case ObservationType.TrackingDeviation:
                                    case ObservationType.Unequal:
                                        stObservationTypeType = _libraryIdentifiers.ExpressionObservationType;
                                        break;
                                    case ObservationType.Change:
                                        stObservationTypeType = _libraryIdentifiers.ChangeObservationType;
                                        break;
                                } // End switch

                                if (!string.IsNullOrEmpty(stObservationTypeType))
                                {
                                    // Line breaks go only between entries, so the first
                                    // declaration has no leading blank line.
                                    if (0 < sb.Length)
                                    {
                                        sb.AppendLine();
                                    }
                                    sb.Append(attributeIgnoreByDataSourceEditor);
                                    sb.Append(string.Format("	gen_ObservationType{0} : {1};", i + 1, stObservationTypeType));
                                } // End if
                            } // End if
                        } // End for
                        observationTypeDeclaration = sb.ToString();
                    }
                }

                string codeTextListName = TextListNameAssignment;

                string arrAllAlarmsDeclaration = string.Empty;
                string arrAllEventsDeclaration = string.Empty;
                string arrAllAlarmsAndEventsDeclaration = string.Empty;
                // Upper bounds are count - 1 because the arrays are 0-based. An array is left out
                // entirely when its count is zero, and the matching GetAlarms or GetEvents body
                // then does not reference it.
                if (0 < iCountAlarms)
                {
                    arrAllAlarmsDeclaration = string.Format(
                        "gen_ArrAllAlarms : ARRAY[0..{0}] OF {1}Alarm;",
                        iCountAlarms - 1,
                        "AlarmManager.");
                }

                if (0 < iCountEvents)
                {
                    arrAllEventsDeclaration = string.Format(
                        "gen_ArrAllEvents : ARRAY[0..{0}] OF {1}Alarm;",
                        iCountEvents - 1,
                        "AlarmManager.");
                }

                if (0 < iCountAll)
                {
                    arrAllAlarmsAndEventsDeclaration = string.Format(
                        "gen_ArrAllAlarmsAndEvents : ARRAY[0..{0}] OF POINTER TO {1}Alarm;",
                        iCountAll - 1,
                        "AlarmManager.");
                }

                string exactSizeEnsuringByteDeclaration = string.Empty;
                if (CompilerVersions.GE_V35_1)
                {
                    if (CodegenerationForDataSource)
                    {
                        // For data source generation the byte gets a relative_offset attribute
                        // taken from the DUT member of the same name, if that member exists.
                        // Without the member it is declared with no offset attribute.
                        IDutEntryMember exactSizeEnsuringByte = GetDutEntryMember(EXACT_SIZE_ENSURING_MEMBER);
                        if (null != exactSizeEnsuringByte)
                        {                         
                            exactSizeEnsuringByteDeclaration =
                                string.Format("{{attribute 'relative_offset' := '{0}'}}\r\n", exactSizeEnsuringByte.GetOffset());
                        }
                    }
                    // Appended in every 3.5.1+ case, so the attribute, when present, sits directly
                    // above this declaration.
                    exactSizeEnsuringByteDeclaration += string.Format("{0} : BYTE;", EXACT_SIZE_ENSURING_MEMBER);
                }

                string stFbIAlarmGroupName = "IAlarmGroup";
                string stFbIAlarmGroup2Declaration = string.Empty;
                string stLatchVariablesDeclaration = string.Empty;
                string stMessagesDeclaration = string.Empty;
                string stInhibitOnlineChangeDeclaration = string.Empty;
                // From 3.5.8 the FB implements IAlarmGroup2 instead of IAlarmGroup. It also
                // declares per-entry latch variables, placeholder infos and the
                // inhibit-online-change instance.
                if (CompilerVersions.GE_V35_8)
                {
                    stFbIAlarmGroupName = "IAlarmGroup2";
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    if (0 < iCountAll)
                    {
                        StringBuilder sbLatchVariables = new StringBuilder();
                        StringBuilder sbMessages = new StringBuilder();
                        // Alarms is non-null here because iCountAll > 0. The loop passes the
                        // declaration delegates. GetAlarms repeats the same traversal with the
                        // implementation delegates and the same index i, so every variable it
                        // assigns is declared here.
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            ProcessLatchVariables(alarms[i], i, sbLatchVariables, SingleLatchVarDeclaration, LatchVarArrayDeclaration);
                            ProcessMessages(alarms[i], i, sbMessages, SingleMessageDeclaration, MessageArrayDeclaration);
                        }
                        stLatchVariablesDeclaration = sbLatchVariables.ToString();
                        stMessagesDeclaration = sbMessages.ToString();
                    }

                    if (!CodegenerationForDataSource)
                    {
                        // Precompile instance, so that change of AlarmGroup can be rejected (by _InhibitOnlineChange) later, 
                        // as this change can crash the application.
                        stInhibitOnlineChangeDeclaration = string.Format(@"
                            {{implicit on}}
                            {{attribute '{0}'}}
	                        gen_Instance_InhibitOnlineChange : {1};
	                        {{implicit off}}
                        ",
                            "DataSourceHiddenItem",
                            _inhibitOnlineChangeGenerator.InhibitOnlineChangeFbName);
                    }
                }


                // Template indices: {3} is the "AlarmManager." namespace prefix used for the base
                // class, the interface and the Alarm type, and {18} selects IAlarmGroup or
                // IAlarmGroup2. {6} is iCountAll - 1, so genp_ArrActiveAlarms has one slot per
                // entry. Optional parts {7} to {17} are concatenated with no separators.
                string declaration = string.Format(
@"
{{implicit on}}
{0}
{1}FUNCTION_BLOCK {2} EXTENDS {3}AlarmGroup IMPLEMENTS {3}{18}
{{implicit off}}
VAR
	bInitialized : BOOL := FALSE;
	{4}
	{5}
	genp_ArrActiveAlarms : ARRAY[0..{6}] OF POINTER TO {3}Alarm;
	iCountActiveAlarms : INT;
{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}{17}
END_VAR
",
                    AttributeDataSourceLanguageModelProvider,
					_alarmGroupObject.MessageGuidPragma,
					AlarmGroupFbName,
					"AlarmManager.",
					arrAllAlarmsDeclaration,
					arrAllEventsDeclaration,
					iCountAll - 1,
                    stLatchVariablesDeclaration,
                    stMessagesDeclaration,
                    expressionEvaluatorDeclaration,
                    observationTypeDeclaration,
                    deactivatorDeclaration,
                    changeEvaluatorDeclaration,
                    valueProviderDeclaration,
                    codeTextListName,
					arrAllAlarmsAndEventsDeclaration,
                    stInhibitOnlineChangeDeclaration,
                    exactSizeEnsuringByteDeclaration,
					stFbIAlarmGroupName);
                return declaration;
            }
        }

        private string FbImplementation
        {
            get
            {
                return string.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
            }
        }

        private string MethodFbReinitDeclaration
		{
			get
			{
				return string.Format(
					"{0}METHOD {1} : BOOL",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_FB_REINIT);
			}
		}

        /// <summary>
        /// Calls FB_Init with bInCopyCode TRUE, which through MethodFbInitImplementation clears
        /// bInitialized and iCountActiveAlarms. FB_Reinit is emitted only from 3.5.8 and FB_Init
        /// from 3.5.6, so whenever this body is generated FB_Init exists too.
        /// </summary>
        private string MethodFbReinitImplementation
        {
            get
            {
                return "FB_Init(FALSE, TRUE);";
            }
        }

        private string MethodIsDeactivatedDeclaration
        {
            get
            {
				return string.Format(
					"{0}METHOD {1} : BOOL\n",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_IS_DEACTIVATED);
            }
        }

        private string MethodIsDeactivatedImplementation
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                string stDeactivation = _alarmGroupObject.Deactivation;
                if (!string.IsNullOrEmpty(stDeactivation))
                {
					codeBuilder.AppendFormat(
						"{0} := {1}{2};", 
						METHOD_IS_DEACTIVATED,
						Utils.GetErrorPositionPragma(ErrorPositionDescriptor.Deactivation),
                        stDeactivation);
                }
                return codeBuilder.ToString();
            }
        }

        /// <summary>
        /// The return type is a pointer to a one-element array; callers walk further elements using
        /// iAlarmCount. From 3.5.9 the attribute named by
        /// CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS is placed before the method.
        /// </summary>
        private string MethodGetAlarmsDeclaration
        {
            get
            {
                string attributeNoCheckArrayBound = string.Empty;
                if (CompilerVersions.GE_V35_9)
                {
                    attributeNoCheckArrayBound = string.Format("{{attribute '{0}'}}", PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
                }

                string methodDeclaration = string.Format(
@"{0}{1}METHOD GetAlarms : POINTER TO ARRAY [0..0] OF {2}Alarm
VAR_OUTPUT
	iAlarmCount	: INT;
END_VAR
",
                    _alarmGroupObject.MessageGuidPragma,
					attributeNoCheckArrayBound,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Builds GetAlarms in two passes over Alarms. The first pass maps each alarm ID to its
        /// target array and index. The second emits the one-time wiring of every entry: ID, group
        /// back-reference, alarm class, minimum pending time, observation type, deactivator, higher
        /// priority alarm, latch variables and messages. All of this is wrapped in IF NOT
        /// bInitialized, so it runs again only after FB_Init resets the flag.
        /// </summary>
        private string MethodGetAlarmsImplementation
        {
            get
            {
                int iCount = 0;                
                string codeMethodImpl = string.Empty;

                StringBuilder sbErrorInfo = null;

                IAlarm[] alarms = _alarmGroupObject.Alarms;
                if (null != alarms)
                {
                    iCount = alarms.Length;

                    // Create dictionary for mapping the alarmIDs to an index and an array name
                    Dictionary<string, AlarmInfo> alarmInfoDict = new Dictionary<string, AlarmInfo>();
                    // Separate counters start at -1 and are pre-incremented, so the first alarm
                    // and the first event both get index 0. For example, Analog, Event, Analog map
                    // to gen_ArrAllAlarms[0], gen_ArrAllEvents[0] and gen_ArrAllAlarms[1]. This is
                    // the same order RaiseEvent uses for its event indices.
                    int iNextAlarmIndex = -1;
                    int iNextEventIndex = -1;
                    string stArrayName = null;
                    for (int i = 0; i < iCount; i++)
                    {
                        IObservationType observationType = alarms[i].ObservationType;

                        int iIndex = 0;
                        if (null != observationType)
                        {
                            if (ObservationType.Event == observationType.Type)
                            {
                                // alarms[i] is an event
                                ++iNextEventIndex;
                                iIndex = iNextEventIndex;
                                stArrayName = "gen_ArrAllEvents";
                            }
                            else
                            {
                                // alarms[i] is an alarm
                                ++iNextAlarmIndex;
                                iIndex = iNextAlarmIndex;
                                stArrayName = "gen_ArrAllAlarms";
                            }
                            // Dictionary.Add throws ArgumentException if two entries share an ID.
                            // Entries with a null observation type get no mapping, and the second
                            // loop skips them, so the lookup below never misses.
                            alarmInfoDict.Add(alarms[i].ID, new AlarmInfo(stArrayName, iIndex));
                        }
                    }

                    string stEnumDataType = _alarmEnumGenerator.EnumName;
                    sbErrorInfo = new StringBuilder();

                    for (int i = 0; i < iCount; i++)
                    {
                        IObservationType obstype = alarms[i].ObservationType;

                        if (null != obstype)
                        {
                            AlarmInfo info = alarmInfoDict[alarms[i].ID];

                            string stObservationTypeAssignment = null;
                            
                            // Create assignment of AlarmClass 
                            AlarmClassObject ac;
                            string codeSetAlarmClass = GetAlarmClassAssignment(alarms[i], info.ArrayName, info.Index, out ac);

                            // Create assignment of ObservationType
                            switch (obstype.Type)
                            {
                                case ObservationType.Analog:
                                case ObservationType.InRange:
                                case ObservationType.Unequal:
                                case ObservationType.StaticDeviation:
                                case ObservationType.TrackingDeviation:
                                    stObservationTypeAssignment = "m_expressionEvaluator := gen_exprEvaluator";
                                    break;
                                case ObservationType.Change:
                                    stObservationTypeAssignment = "m_itfChangeEvaluator := gen_changeEvaluator";
                                    break;
                                case ObservationType.Event:
                                    if (CompilerVersions.GE_V35_12)
                                    {
                                        if (null != ac && AcknowledgeMethod.NoACK != ac.AcknowledgeMethod
                                            && AcknowledgeMethod.AutomaticACK != ac.AcknowledgeMethod)
                                        {
                                            sbErrorInfo.Append(_alarmGroupObject.MessageGuidPragma);
                                            sbErrorInfo.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmClass));
                                            sbErrorInfo.AppendLine(Utils.GetPrecompileErrorPragma(Strings.EventNoACKorREP_Error));
                                        }
                                    }
									else
									{
										if (null != ac && AcknowledgeMethod.NoACK != ac.AcknowledgeMethod)
										{
											sbErrorInfo.Append(_alarmGroupObject.MessageGuidPragma);
											sbErrorInfo.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmClass));
											sbErrorInfo.AppendLine(Utils.GetPrecompileErrorPragma(Strings.EventNoACK_Error));
										}
									}
									break;
                            }

                            if (0 < sbErrorInfo.Length)
                            {
                                sbErrorInfo.AppendLine();
                            }

                            // The minimum pending time code receives the entry's index within its
                            // own array, not its position i in Alarms.
                            string codeMinPendingTime = GetMinPendingTimeAssignment(alarms[i], info.Index);

                            // Builds the enum literal "<EnumName>.<member>" for this alarm ID. It
                            // is used both for m_uiId and for the observation type's m_uiID.
                            string stId = stEnumDataType + "." + _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID);

							// m_uiId gets the enum value and m_udiId the numeric InternalID. The
							// entry's address is stored in gen_ArrAllAlarmsAndEvents at position
							// i, which is the slot the latch and message helpers later dereference
							// with the same i.
							sbErrorInfo.AppendFormat(
@"{0}[{1}].m_uiId := {2};
	{0}[{1}].m_udiId := {5};
	{0}[{1}].SetAlarmGroup(THIS^);
	{3}
	{4}
	gen_ArrAllAlarmsAndEvents[{6}] := ADR({0}[{1}]);",
								info.ArrayName,
								info.Index,
								stId,
								codeSetAlarmClass,
								codeMinPendingTime,
								alarms[i].InternalID,
								i);

							if (!string.IsNullOrEmpty(stObservationTypeAssignment))
							{
								// Same gate as the gen_ObservationType declarations in
								// FbDeclaration. Both name the instance with i + 1, so the names
								// match.
								if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
								{
									sbErrorInfo.AppendFormat(@"gen_ObservationType{0}.m_uiID := {1};
	gen_ObservationType{0}.{2};
	{3}[{4}].SetObservationType(gen_ObservationType{0});",
										i + 1,
										stId,
										stObservationTypeAssignment,
										info.ArrayName,
									    info.Index);
								}
							}

                            // Only entries with their own Deactivation expression get the single
                            // shared gen_Deactivator instance attached.
                            if (!string.IsNullOrEmpty(alarms[i].Deactivation))
                            {
								if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
								{
									sbErrorInfo.AppendFormat(
										@"
	{0}[{1}].SetDeactivator(gen_Deactivator);",
										info.ArrayName,
										info.Index);
								}
                            }

                            if (!string.IsNullOrEmpty(alarms[i].HigherPrioAlarm))
                            {
								if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
								{
									AlarmInfo hpaInfo = null;
									// The higher priority alarm is looked up by ID. If the ID is
									// unknown, or belongs to an entry without an observation type,
									// no SetHigherPrioAlarm call is emitted and no error is
									// reported.
									if (alarmInfoDict.TryGetValue(alarms[i].HigherPrioAlarm, out hpaInfo))
									{
										sbErrorInfo.AppendFormat(@"
	{0}[{1}].SetHigherPrioAlarm({2}[{3}]);",
											info.ArrayName,
											info.Index,
											hpaInfo.ArrayName,
											hpaInfo.Index);
									}
								}
                            }
                        }

                        // This block sits outside the null check, but latch and message pointers
                        // are wired only for entries whose slot in gen_ArrAllAlarmsAndEvents was
                        // assigned above. It uses i, matching the declarations produced in FbDeclaration.
                        if (CompilerVersions.GE_V35_8 && null != obstype)
                        {
                            ProcessLatchVariables(alarms[i], i, sbErrorInfo, SingleLatchVarImplementation, LatchVarArrayImplementation);
                            ProcessMessages(alarms[i], i, sbErrorInfo, SingleMessageImplementation, MessageArrayImplementation);
                        }
                    }
                    codeMethodImpl = sbErrorInfo.ToString();
                }

                // Link every Alarm and Event also into one Array (gen_ArrAllAlarmsAndEvents)
                // (needed in method GetAlarms and later in GetEvents)
                string arrAllAlarmsAndEvents = string.Empty;
                // iCount includes entries without an observation type, matching the iCountAll
                // condition under which gen_ArrAllAlarmsAndEvents is declared. With no entries,
                // m_papAlarms is not assigned.
                if (0 < iCount)
                {
                    arrAllAlarmsAndEvents = "m_papAlarms := ADR(gen_ArrAllAlarmsAndEvents);";
                }

                // A fresh builder is used for the final body; the wiring text is already held in
                // codeMethodImpl. m_iCountAlarms receives the total entry count, events included.
                sbErrorInfo = new StringBuilder();
                sbErrorInfo.Append(
                    string.Format(
@"{0}IF NOT bInitialized THEN
	{1}
	{2}
	m_iCountAlarms := {3};
	bInitialized := TRUE;
END_IF
",
					_alarmGroupObject.MessageGuidPragma,
					codeMethodImpl, 
					arrAllAlarmsAndEvents, 
					iCount));

                // AlarmCount is recomputed here. When the group has no non-event alarms, the
                // return value and iAlarmCount are left unassigned.
                if (0 < AlarmCount)
                {
                    // Second part (of body) is only necessary if the AlarmGroup contains Alarms
                    sbErrorInfo.Append(
                        string.Format(
@"{0}GetAlarms := ADR(gen_ArrAllAlarms);
iAlarmCount := {1};",
							_alarmGroupObject.MessageGuidPragma,
							AlarmCount));
                }

                return sbErrorInfo.ToString();
            }
        }

        private string MethodGetEventsDeclaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD GetEvents : POINTER TO ARRAY [0..0] OF {1}Alarm
VAR_OUTPUT
	iEventCount	: INT;
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Returns the event array and its count only when events exist; otherwise the body is
        /// empty. The event entries themselves are wired inside GetAlarms' one-time initialization
        /// block.
        /// </summary>
        private string MethodGetEventsImplementation
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                if (0 < EventCount)
                {
					codeBuilder.Append(
						string.Format(
@"{0}GetEvents := ADR(gen_ArrAllEvents);
iEventCount := {1};", 
							_alarmGroupObject.MessageGuidPragma,
							EventCount));
                }
                return codeBuilder.ToString();
            }
        }

        private string MethodSetActiveAlarmDeclaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD SetActiveAlarm
VAR_INPUT
	iIndex : INT;
	pAlarm : POINTER TO {1}Alarm;
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Stores the pointer at the caller's index without a generated range check. The index must
        /// stay within 0..Alarms.Length - 1, the bounds of genp_ArrActiveAlarms.
        /// </summary>
        private string MethodSetActiveAlarmImplementation
        {
            get
            {
				return string.Format(@"{0}genp_ArrActiveAlarms[iIndex] := pAlarm;",
					_alarmGroupObject.MessageGuidPragma);
            }
        }

        private string MethodSetActiveAlarmCountDeclaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD SetActiveAlarmCount
VAR_INPUT
	iCount	: INT;
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Overwrites the active counter with the caller's value. RaiseEvent's default logic and
        /// FB_Init also modify iCountActiveAlarms.
        /// </summary>
        private string MethodSetActiveAlarmCountImplementation
        {
            get
            {
				return string.Format(@"{0}iCountActiveAlarms := iCount;", _alarmGroupObject.MessageGuidPragma);
            }
        }

        private string MethodFbInitDeclaration
        {
            get
            {
				// Uses the standard FB_Init input pair. MethodFbInitImplementation reads only
				// bInCopyCode.
				return string.Format(
					@"{0}METHOD {1} : BOOL
VAR_INPUT
	bInitRetains : BOOL;
	bInCopyCode : BOOL;
END_VAR", 
					_alarmGroupObject.MessageGuidPragma,
					METHOD_FB_INIT);
            }
        }

        /// <summary>
        /// If bInCopyCode == TRUE, reset the global values of the Alarm Group. This is to assure a defined
        ///  initial state if changes are downloaded.
        /// 
        /// The flag bInitialized is set to FALSE, so that in method "GetAlarms" the 
        /// initialization assignments for the alarms will be done again after the next PLC cycle.
        /// </summary>
        private string MethodFbInitImplementation
        {
            get
            {
                return "IF bInCopyCode THEN bInitialized := FALSE; iCountActiveAlarms := 0; END_IF";
            }
        }

        private string MethodGetValueProviderDeclaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD GetValueProvider : {1}IValueProvider
",
					_alarmGroupObject.MessageGuidPragma,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Returns gen_ValueProvider only when that generator has code, which is also the only case
        /// in which gen_ValueProvider is declared. Otherwise the body is a single empty statement.
        /// </summary>
        private string MethodGetValueProviderImplementation
        {
            get
            {
                if (_valueProviderGenerator.ContainsCode)
                {
                    return "GetValueProvider := gen_ValueProvider;";
                }
                else
                {
                    return ";";
                }
            }
        }

        private string MethodGetTextListNameDeclaration
        {
            get
            {
				return string.Format("{0}METHOD {1} : POINTER TO STRING\n", 
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_TEXTLIST_NAME);
            }
        }

        /// <summary>
        /// Returns the address of stTextList, the string declared in the FB by
        /// TextListNameAssignment.
        /// </summary>
        private string MethodGetTextListNameImplementation
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                codeBuilder.AppendFormat("{0} := ADR(stTextList);", METHOD_GET_TEXTLIST_NAME);
                return codeBuilder.ToString();
            }
        }

        private string MethodRaiseEventDeclaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD {1} : BOOL
VAR_INPUT
	event : {2}AlarmEvent;
END_VAR
VAR
	pAlarm : POINTER TO {2}Alarm;
	valueProvider : {2}IValueProvider;
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_RAISE_EVENT,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// From 3.5.12 RaiseEvent just forwards to RaiseEvent2. Both are then emitted only when not
        /// generating for a data source, because 3.5.12 excludes the LT_V35_1 branch of
        /// RaiseEvent's gate. Otherwise the body is a CASE over event IDs followed by raise logic.
        /// </summary>
        private string MethodRaiseEventImplementation
        {
            get
            {
                if (CompilerVersions.GE_V35_12)
                {
                    return @"RaiseEvent := RaiseEvent2(event);";
                }
				StringBuilder codeBuilder = new StringBuilder();
				IAlarm[] alarms = _alarmGroupObject.Alarms;
				if (null != alarms)
				{
					// The event counter starts at -1 and uses the same filter and order as
					// GetAlarms, so the n-th event in Alarms maps to gen_ArrAllEvents[n - 1]. With
					// entries Analog, Event, Event the labels point at gen_ArrAllEvents[0] and
					// [1].
					int iCountEvents = -1;
					string stEnumDataType = _alarmEnumGenerator.EnumName;
					for (int i = 0, iCount = alarms.Length; i < iCount; i++)
					{
						IObservationType obstype = alarms[i].ObservationType;
						if ((null != obstype) && (ObservationType.Event == obstype.Type))
						{
							// CASE is opened only at the first event. A group without events gets
							// an empty body, and no raise logic follows.
							if (0 == codeBuilder.Length)
							{
								// First event
								codeBuilder.AppendLine("CASE event.uiAlarmID OF");
							}

							++iCountEvents;
                            codeBuilder.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Identifier));
							codeBuilder.AppendLine(string.Format(
                                "{0}.{1} : ",
								stEnumDataType,
								_alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
							codeBuilder.AppendLine(string.Format(
								"\tpAlarm := ADR(gen_ArrAllEvents[{0}]);",
								iCountEvents));
						}
					}
					if (0 < codeBuilder.Length)
					{
						codeBuilder.AppendLine("END_CASE;");
						// Fallback logic used when the library has no RaiseOrUpdateEvent. For a
						// known, non-deactivated alarm it appends the alarm to
						// genp_ArrActiveAlarms, increments the count, returns TRUE, sets state and
						// timestamp to Active/Activate and reads both latch values from the value
						// provider. An ID not found in the CASE leaves pAlarm NULL and the result
						// FALSE.
						string stDefaultAlarmLogic = string.Format(
@"IF pAlarm <> {0}AlarmConstants.NULL THEN
	IF NOT pAlarm^.IsDeactivated() THEN
		genp_ArrActiveAlarms[iCountActiveAlarms] := pAlarm;
		iCountActiveAlarms := iCountActiveAlarms + 1;
		RaiseEvent := TRUE;
		pAlarm^.SetState({0}AlarmState.Active, {0}AlarmStateTransition.Activate);
		pAlarm^.SetTimestamp(event.liPutIntoEventQueueAt, {0}AlarmState.Active, {0}AlarmStateTransition.Activate);
		valueProvider := GetValueProvider();
		pAlarm^.RetrieveLatchVar1Value(valueProvider);
		pAlarm^.RetrieveLatchVar2Value(valueProvider);
	END_IF
END_IF",
							"AlarmManager.");

						if (CompilerVersions.GE_V35_5)
						{
							// If project has a lib containing the new AlarmManager (>= 3.5.5.0), use the more sophisticated
							// RaiseOrUpdateEvent of AlarmManager
							codeBuilder.AppendLine("{IF defined(pou:AlarmManager.RaiseOrUpdateEvent)}");
	                        // Total entry count, events included, passed as iCountAlarmsAndEvents.
	                        int alarmCount = 0;
						    if (_alarmGroupObject.Alarms != null)
						    {
						        alarmCount = _alarmGroupObject.Alarms.Length;
						    }
							// Don't use keyword "THIS", because method RaiseEvent can also be called from within FBs (eg. AlarmForce)
							// that have not extended the AlarmGroup.
							codeBuilder.AppendLine(
								string.Format(@"RaiseEvent := AlarmManager.RaiseOrUpdateEvent(
                                pAlarm                  := pAlarm,
                                liPutIntoEventQueueAt   := event.liPutIntoEventQueueAt,
                                papActiveAlarms         := ADR(genp_ArrActiveAlarms),
                                iCountAlarmsAndEvents   := {0},
                                itfValueProvider        := GetValueProvider(),
                                iCountActiveAlarms      := iCountActiveAlarms
                            );",
                                alarmCount));

							// Else use default logic for raising events
							codeBuilder.AppendLine("{ELSE}");
							codeBuilder.AppendLine(stDefaultAlarmLogic);
							codeBuilder.AppendLine("{END_IF}");
						}
						else
						{
							// Always use default logic for raising events
							codeBuilder.Append(stDefaultAlarmLogic);
						}
					}
				}
				return codeBuilder.ToString();
            }
        }

        private string MethodRaiseEvent2Declaration
        {
            get
            {
                string methodDeclaration = string.Format(
@"{0}METHOD {1} : BOOL
VAR_INPUT
	event : {2}AlarmEvent;
END_VAR
VAR_OUTPUT
	itfAlarm	: {2}IAlarm;
END_VAR

VAR
	pAlarm : POINTER TO {2}Alarm;
	valueProvider : {2}IValueProvider;
END_VAR
",
				    _alarmGroupObject.MessageGuidPragma,
					METHOD_RAISE_EVENT2,
					"AlarmManager.");
                return methodDeclaration;
            }
        }

        /// <summary>
        /// Same structure as the pre-3.5.12 RaiseEvent, with the return variable RaiseEvent2. It
        /// also exposes the found alarm through the output itfAlarm. It is emitted only from 3.5.12
        /// and only when not generating for a data source.
        /// </summary>
        private string MethodRaiseEvent2Implementation
        {
            get
			{                
                StringBuilder codeBuilder = new StringBuilder();
                IAlarm[] alarms = _alarmGroupObject.Alarms;
                if (null != alarms)
                {
                    // Uses the same pre-incremented event counter as RaiseEvent and GetAlarms, so
                    // the CASE labels address the same gen_ArrAllEvents slots.
                    int iCountEvents = -1;
                    string stEnumDataType = _alarmEnumGenerator.EnumName;
                    for (int i = 0, iCount = alarms.Length; i < iCount; i++)
                    {
                        IObservationType obstype = alarms[i].ObservationType;
                        if ((null != obstype) && (ObservationType.Event == obstype.Type))
                        {
                            if (0 == codeBuilder.Length)
                            {
                                // First event
                                codeBuilder.AppendLine("CASE event.uiAlarmID OF");
                            }

                            ++iCountEvents;
                            codeBuilder.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Identifier));
                            codeBuilder.AppendLine(string.Format(
                                "{0}.{1} : ",
                                stEnumDataType,
                                _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                            codeBuilder.AppendLine(string.Format(
                                "\tpAlarm := ADR(gen_ArrAllEvents[{0}]);",
                                iCountEvents));
                        }
                    }
                    if (0 < codeBuilder.Length)
                    {
                        codeBuilder.AppendLine("END_CASE;");
						string stDefaultAlarmLogic = string.Format(
@"IF pAlarm <> {0}AlarmConstants.NULL THEN
	IF NOT pAlarm^.IsDeactivated() THEN
		genp_ArrActiveAlarms[iCountActiveAlarms] := pAlarm;
		iCountActiveAlarms := iCountActiveAlarms + 1;
		RaiseEvent2 := TRUE;
		pAlarm^.SetState({0}AlarmState.Active, {0}AlarmStateTransition.Activate);
		pAlarm^.SetTimestamp(event.liPutIntoEventQueueAt, {0}AlarmState.Active, {0}AlarmStateTransition.Activate);
		valueProvider := GetValueProvider();
		pAlarm^.RetrieveLatchVar1Value(valueProvider);
		pAlarm^.RetrieveLatchVar2Value(valueProvider);
	END_IF
END_IF",
							"AlarmManager.");

                        // itfAlarm is assigned before any raise logic, only when pAlarm is set.
                        codeBuilder.AppendLine(@"IF pAlarm <> AlarmManager.AlarmConstants.NULL THEN itfAlarm := pAlarm^; END_IF");

						if (CompilerVersions.GE_V35_5)
						{
							// If project has a lib containing the new AlarmManager (>= 3.5.5.0), use the more sophisticated
							// RaiseOrUpdateEvent of AlarmManager
							codeBuilder.AppendLine("{IF defined(pou:AlarmManager.RaiseOrUpdateEvent)}");
						    int alarmCount = 0;
						    if (_alarmGroupObject.Alarms != null)
						    {
						        alarmCount = _alarmGroupObject.Alarms.Length;
						    }
							// Don't use keyword "THIS", because method RaiseEvent can also be called from within FBs (eg. AlarmForce)
							// that have not extended the AlarmGroup.
							codeBuilder.AppendLine(
								string.Format(@"RaiseEvent2 := AlarmManager.RaiseOrUpdateEvent(
                                pAlarm                  := pAlarm,
                                liPutIntoEventQueueAt   := event.liPutIntoEventQueueAt,
                                papActiveAlarms         := ADR(genp_ArrActiveAlarms),
                                iCountAlarmsAndEvents   := {0},
                                itfValueProvider        := GetValueProvider(),
                                iCountActiveAlarms      := iCountActiveAlarms
                            );",
                                alarmCount));

							// Else use default logic for raising events
							codeBuilder.AppendLine("{ELSE}");
							codeBuilder.AppendLine(stDefaultAlarmLogic);
							codeBuilder.AppendLine("{END_IF}");
						}
						else
						{
							// Always use default logic for raising events
							codeBuilder.Append(stDefaultAlarmLogic);
						}
                    }
                }
                return codeBuilder.ToString();
            }
        }

        private string MethodGetNameDeclaration
        {
            get
            {
				return string.Format(
					"{0}METHOD {1} : STRING",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_NAME);
            }
        }

        /// <summary>
        /// The group name is embedded between single quotes as an ST string literal returned by
        /// GetName.
        /// </summary>
        private string MethodGetNameImplementation
        {
            get
            {
                return string.Format(
					"{0}{1} := '{2}';", 
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_NAME,
                    _alarmGroupObject.MetaObject.Name);
            }
        }

        private string MethodGetInternalIDDeclaration
        {
            get
            {
				return string.Format(
					"{0}METHOD {1} : UDINT\n", 
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_INTERNAL_ID);
            }
        }

        private string MethodGetInternalIDImplementation
        {
            get
            {                
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                codeBuilder.AppendLine(Utils.GetErrorPositionPragma(ErrorPositionDescriptor.Deactivation));
				codeBuilder.AppendFormat(
					"{0} := {1};", 
					METHOD_GET_INTERNAL_ID,
                    _alarmGroupObject.InternalID);
                return codeBuilder.ToString();
            }
        }

        private string MethodGetStringIDDeclaration
        {
            get
            {
				return string.Format(@"{0}METHOD {1} : STRING
VAR_INPUT
	uiID : {2}{3};
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_STRING_ID,
                    "AlarmManager.", 
					"ALARM_ID");
            }
        }

        /// <summary>
        /// Maps every entry's enum value, including entries without an observation type, to its ID
        /// text. With no alarms, the CASE has no labels and the return value stays empty.
        /// </summary>
        private string MethodGetStringIDImplementation
        {
            get
            {                
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                codeBuilder.AppendLine("CASE uiID OF");

                IAlarm[] alarms = _alarmGroupObject.Alarms;
                if (null != alarms)
                {
                    string stEnumDataType = _alarmEnumGenerator.EnumName;
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        codeBuilder.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Identifier));
                        codeBuilder.AppendLine(string.Format(
                            "{0}.{1} : {2} := '{3}'; ",
                            stEnumDataType,
                            _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID),
                            METHOD_GET_STRING_ID,
                            // Alarm ID is constant string, no language dependent text!!!
                            alarms[i].ID));
                    }
                }
                codeBuilder.AppendLine("END_CASE;");
                return codeBuilder.ToString();
            }
        }

        private string MethodGetTextIDDeclaration
        {
            get
            {
                return string.Format(
@"{0}METHOD {1} : STRING
VAR_INPUT
	uiID : {2}{3};
    iWhichMessage : INT;
END_VAR
",
					_alarmGroupObject.MessageGuidPragma,
					METHOD_GET_TEXT_ID,
					"AlarmManager.",
					"ALARM_ID");
            }
        }

        /// <summary>
        /// Covers only IAlarm3 entries with more than one message. Message numbers 2..CountMessages
        /// with a non-empty ID become inner CASE labels; message 1 is never handled here. For
        /// example, CountMessages 3 with message 2 empty yields a single label 3. Entries that
        /// produce no inner label get no outer label.
        /// </summary>
        private string MethodGetTextIDImplementation
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);
                codeBuilder.AppendLine("CASE uiID OF");

                IAlarm[] alarms = _alarmGroupObject.Alarms;
                if (null != alarms)
                {
                    string stEnumDataType = _alarmEnumGenerator.EnumName;
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        IAlarm3 alarm3 = alarms[i] as IAlarm3;
                        if (null != alarm3 && 1 < alarm3.CountMessages)
                        {
                            StringBuilder sbCaseOfMessageID = new StringBuilder();

                            for (int j = 2; j <= alarm3.CountMessages; j++)
                            {
                                string stMessage = alarm3.GetMessageID(j);
                                if (!string.IsNullOrEmpty(stMessage))
                                {
                                    sbCaseOfMessageID.AppendFormat(@"{0} : GetTextID := '{1}';", j, stMessage);
                                }
                            }
                            string stCaseOfMessageID = sbCaseOfMessageID.ToString();

                            if (!string.IsNullOrEmpty(stCaseOfMessageID))
                            {
                                codeBuilder.AppendFormat(
@"{0}.{1}:
		                                CASE iWhichMessage OF
			                                {2}
		                                END_CASE;",
                                    stEnumDataType,
                                    _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID),
                                    stCaseOfMessageID);
                            }
                        }
                    }
                }
                codeBuilder.AppendLine("END_CASE;");
                return codeBuilder.ToString();
            }
        }

        private string MethodGetStringID2Declaration
        {
            get
            {
                return string.Format(
@"{0}METHOD {1} : STRING
VAR_INPUT
	udiAlarmID      : UDINT;
	iWhichMessage   : INT;
END_VAR
VAR_OUTPUT
	sTextID			: STRING;
END_VAR",
                    _alarmGroupObject.MessageGuidPragma,
                    METHOD_GET_STRING_ID2);
            }
        }

        /// <summary>
        /// Keyed by numeric InternalID instead of the enum. The first CASE returns the alarm ID.
        /// The second fills sTextID: message 1 gives the alarm ID, and messages 2..N give
        /// GetMessageID(k), where N is read from the first alarm's CountMessages. Entries that are
        /// not IAlarm3 get no labels for k &gt;= 2.
        /// </summary>
        private string MethodGetStringID2Implementation
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                codeBuilder.AppendLine(_alarmGroupObject.MessageGuidPragma);

                IAlarm[] alarms = _alarmGroupObject.Alarms;
                if (null != alarms)
                {
                    codeBuilder.AppendLine("CASE udiAlarmID OF");
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        codeBuilder.AppendLine(string.Format(
                            @"{0} : {1} := '{2}';",
                            alarms[i].InternalID,
                            METHOD_GET_STRING_ID2,
                            // Alarm ID is constant string, no language dependent text!!!
                            alarms[i].ID));
                    }
                    codeBuilder.AppendLine("END_CASE;");

                    codeBuilder.AppendLine("CASE iWhichMessage OF");
                    codeBuilder.AppendLine("1 : CASE udiAlarmID OF");
                    for (int j = 0; j < alarms.Length; j++)
                    {
                        codeBuilder.AppendLine(string.Format(
                            @"{0} : sTextID := '{1}';",
                            alarms[j].InternalID,
                            alarms[j].ID));
                    }
                    codeBuilder.AppendLine("    END_CASE;");
                    // The length check avoids reading alarms[0] on an empty array. An empty group
                    // still gets a CASE with only the message 1 branch and no alarm labels.
                    if (0 != alarms.Length)
                    {
                        IAlarm3 ial = alarms[0] as IAlarm3;
                        if (ial != null)
                        {
                            int iCountMessages = ial.CountMessages;
                            if (1 < iCountMessages)
                            {
                                for (int k = 2; k <= iCountMessages; ++k)
                                {
                                    codeBuilder.AppendLine(string.Format(
                                        "{0} : CASE udiAlarmID OF",
                                        k));
                                    for (int l = 0; l < alarms.Length; l++)
                                    {
                                        ial = alarms[l] as IAlarm3;
                                        if (ial != null)
                                        {
                                            codeBuilder.AppendLine(string.Format(
                                                @"{0} : sTextID := '{1}';",
                                                alarms[l].InternalID,
                                                ial.GetMessageID(k)));
                                        }
                                    }
                                    codeBuilder.AppendLine("    END_CASE;");
                                }  
                            }                      
                        }
                    }
                    codeBuilder.AppendLine("END_CASE;");
                }
                return codeBuilder.ToString();
            }
        }

        #endregion

        #region Private functions

        private string GetAlarmClassAssignment(IAlarm alarm, string stArrayToInitialize, int i, out AlarmClassObject alarmClass)
        {
            alarmClass = null;
            StringBuilder sbCodeSetAlarmClassBuilder = new StringBuilder();
            try
            {
                alarmClass = alarm.GetAlarmClass(_alarmGroupObject.MetaObject.ProjectHandle) as AlarmClassObject;
                if (null == alarmClass)
                {
                    // Alarm has no AlarmClass set
                    sbCodeSetAlarmClassBuilder.Append(_alarmGroupObject.MessageGuidPragma);
                    sbCodeSetAlarmClassBuilder.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.AlarmClass));
                    sbCodeSetAlarmClassBuilder.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoAlarmClassSelected_Error));
                }
            }
            catch (AlarmClassNotFoundException)
            {
                sbCodeSetAlarmClassBuilder.Append(_alarmGroupObject.MessageGuidPragma);
                sbCodeSetAlarmClassBuilder.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.AlarmClass));
                sbCodeSetAlarmClassBuilder.AppendLine(Utils.GetPrecompileErrorPragma(Strings.AlarmClassNotFound_Error));
            }

            if (null != alarmClass)
            {
                sbCodeSetAlarmClassBuilder.AppendLine("{implicit on}");
                sbCodeSetAlarmClassBuilder.AppendFormat(
                    @"{0}[{1}].SetAlarmClass({2}{3}.g_Inst.{4});",
                    stArrayToInitialize,
                    i,
                    ApplicationPathForDataServer,
                    AlarmConfigurationSTCodeGenerator.AlarmConfigurationGvlName,
                    AlarmConfigurationSTCodeGenerator.GetAlarmClassInstanceName(alarmClass));
                sbCodeSetAlarmClassBuilder.AppendLine("{implicit off}");
            }

            return sbCodeSetAlarmClassBuilder.ToString();
        }

        private string TextListNameAssignment
        {
            get
            {
                StringBuilder codeBuilder = new StringBuilder();
                
                // Create string with size 1 by default, because string gets too long otherwise.
                string value = string.Empty;
                int size = 1;

                try
                {
                    ITextListObject tl = _alarmGroupObject.TextList;
                    if (null != tl)
                    {
                        // Set string to size of textlist name.
                        value = tl.MetaObject.Name;
                        size = value.Length;
                    }
                }
                catch (TextListNotFoundException ex)
                {
                    string errorMessage = string.Format(Strings.TextListNotFound_Error, ex.TextListName);
                    codeBuilder.AppendLine(Utils.GetPrecompileErrorPragma(errorMessage));
                }
				codeBuilder.AppendFormat("stTextList : STRING({0}) := '{1}';", size, value);
                return codeBuilder.ToString();
            }
        }

        private string GetMinPendingTimeAssignment(IAlarm alarm, int i)
        {
            StringBuilder sbCodeMinPendingTimeBuilder = new StringBuilder();
            {
                string minPendingTime = alarm.MinPendingTime;
                if (!string.IsNullOrEmpty(minPendingTime))
                {
                    // Check if minPendingTime is valid IEC duration string
                    try
                    {
                        // The converted duration is discarded; the call only checks that the text
                        // parses. The original text is then inserted unchanged as the
                        // SetMinPendingTime argument.
                        APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetDuration(minPendingTime);

                        // The call is emitted on gen_ArrAllAlarms at the index passed in. An empty
                        // MinPendingTime produces no code.
                        sbCodeMinPendingTimeBuilder.AppendFormat(
                            "gen_ArrAllAlarms[{0}].SetMinPendingTime({1});",
                            i,
                            minPendingTime);
                    }
                    catch (FormatException ex)
                    {
                        // On FormatException the parser's message becomes a precompile error at
                        // the MinPendingTime property. Single quotes are removed from the message
                        // first. Exceptions of other types propagate.
                        sbCodeMinPendingTimeBuilder.Append(_alarmGroupObject.MessageGuidPragma);
                        sbCodeMinPendingTimeBuilder.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.MinPendingTime));
                        sbCodeMinPendingTimeBuilder.AppendLine(Utils.GetPrecompileErrorPragma(ex.Message.Replace("'", string.Empty)));
                    }
                }
            }
            string stCodeMinPendingTime = sbCodeMinPendingTimeBuilder.ToString();
            return stCodeMinPendingTime;
        }

        /// <summary>
        /// Declares one latch value bundle per used latch slot, named by entry position and 1-based
        /// slot, for example m_LatchVariable2_1.
        /// </summary>
        private void SingleLatchVarDeclaration(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            sb.AppendFormat("m_LatchVariable{0}_{1} : {2};", iAlarmIndex, iLatchVarIndex, _libraryIdentifiers.ValueTypeBundle);
        }

        /// <summary>
        /// Stores the bundle's address in the entry's pointer array at the same slot number.
        /// </summary>
        private void SingleLatchVarImplementation(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            sb.AppendFormat(@"m_apLatchVariables{0}[{1}] := ADR(m_LatchVariable{0}_{1});", iAlarmIndex, iLatchVarIndex);
        }

        /// <summary>
        /// Declares a 1-based pointer array up to the highest used slot. Unused lower slots still
        /// exist in the array.
        /// </summary>
        private void LatchVarArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat("m_apLatchVariables{0} : ARRAY [1..{1}] OF POINTER TO {2};", iAlarmIndex, iMaxArrayIndex, _libraryIdentifiers.ValueTypeBundle);
        }

        private void LatchVarArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            // Links the pointer array and its length into the alarm through
            // gen_ArrAllAlarmsAndEvents, so iAlarmIndex must be the position in the full Alarms
            // array.
            sb.AppendFormat(@"
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_paLatchVariables := ADR(m_apLatchVariables{0});
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountLatchVariables := {1};", iAlarmIndex, iMaxArrayIndex);
        }

        /// <summary>
        /// The two delegate pairs let ProcessLatchVariables and ProcessMessages run one traversal
        /// that yields either declarations (FbDeclaration) or assignments (GetAlarms).
        /// </summary>
        private delegate void SingleLatchVarDelegate(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb);

        private delegate void LatchVarArrayDelegate(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// Emits one single-variable callback per non-empty latch variable and then one array
        /// callback sized to the highest used slot. Plain IAlarm checks LatchVariable1 and
        /// LatchVariable2. IAlarm3 scans CountLatchVariables down to 1, so the first hit is the
        /// maximum. For example, slots 1 and 3 set gives variables _3 and _1 and an array [1..3].
        /// When no latch variable is set, nothing at all is emitted.
        /// </summary>
        private void ProcessLatchVariables(IAlarm alarm, int iAlarmIndex, StringBuilder sb,
            SingleLatchVarDelegate singleLatchVarDelegate, LatchVarArrayDelegate latchVarArrayDelegate)
        {
            int iMaxArrayIndex = 0;

            IAlarm3 alarm3 = alarm as IAlarm3;
            if (null == alarm3)
            {
                if (!string.IsNullOrEmpty(alarm.LatchVariable1))
                {
                    iMaxArrayIndex = 1;
                    singleLatchVarDelegate(iAlarmIndex, iMaxArrayIndex, sb);
                }
                if (!string.IsNullOrEmpty(alarm.LatchVariable2))
                {
                    iMaxArrayIndex = 2;
                    singleLatchVarDelegate(iAlarmIndex, iMaxArrayIndex, sb);
                }
            }
            else
            {
                int iLatchVars = alarm3.CountLatchVariables;
                bool maxArrayIndexFound = false;
                for(int j = iLatchVars; 1 <= j; j--)
                {
                    if (!string.IsNullOrEmpty(alarm3.GetLatchVariable(j)))
                    {
                        singleLatchVarDelegate(iAlarmIndex, j, sb);
                        if (!maxArrayIndexFound)
                        {
                            maxArrayIndexFound = true;
                            iMaxArrayIndex = j;
                        }
                    }
                }
            }

            if(0 < iMaxArrayIndex)
            {
                latchVarArrayDelegate(iAlarmIndex, iMaxArrayIndex, sb);
            }
        }

        private void SingleMessageDeclaration(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            sb.AppendFormat("m_PlaceholderInfo{0}_{1} : {2};", iAlarmIndex, iMessageIndex, _libraryIdentifiers.PlaceholderInfo);
        }

        private void SingleMessageImplementation(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            sb.AppendFormat(@"m_apPlaceholderInfos{0}[{1}] := ADR(m_PlaceholderInfo{0}_{1});", iAlarmIndex, iMessageIndex);
        }

        private void MessageArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat("m_apPlaceholderInfos{0} : ARRAY [1..{1}] OF POINTER TO {2};", iAlarmIndex, iMaxArrayIndex, _libraryIdentifiers.PlaceholderInfo);
        }

        private void MessageArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat(@"
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_paPlaceholderInfo := ADR(m_apPlaceholderInfos{0});
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountMessages := {1};", iAlarmIndex, iMaxArrayIndex);
        }

        private delegate void SingleMessageDelegate(int iAlarmIndex, int iMessageIndex, StringBuilder sb);

        private delegate void MessageArrayDelegate(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// Message 1 is emitted for every entry, so the placeholder array always exists with at
        /// least bound 1. For IAlarm3, messages CountMessages down to 2 with a non-empty ID are
        /// added, and the highest becomes the bound. For example, 4 messages with only message 3
        /// set gives placeholders 1 and 3 and an array [1..3].
        /// </summary>
        private void ProcessMessages(IAlarm alarm, int iAlarmIndex, StringBuilder sb,
            SingleMessageDelegate singleMessageDelegate, MessageArrayDelegate messageArrayDelegate)
        {
            int iMaxArrayIndex = 1;
            singleMessageDelegate(iAlarmIndex, iMaxArrayIndex, sb);

            IAlarm3 alarm3 = alarm as IAlarm3;
            if (null != alarm3)
            {
                int iMessages = alarm3.CountMessages;
                bool maxArrayIndexFound = false;
                for (int j = iMessages; 2 <= j; j--)
                {
                    if (!string.IsNullOrEmpty(alarm3.GetMessageID(j)))
                    {
                        singleMessageDelegate(iAlarmIndex, j, sb);
                        if (!maxArrayIndexFound)
                        {
                            maxArrayIndexFound = true;
                            iMaxArrayIndex = j;
                        }
                    }
                }
            }

            messageArrayDelegate(iAlarmIndex, iMaxArrayIndex, sb);
        }

        #endregion

        #region Overrides

        protected override string GenerateLanguageModel(List<List<string>> codeTables)
        {
			StringWriter writer = null;
            XmlTextWriter xmlSerializer = null;

            try
			{
				// create some C# XML writer
				writer = new StringWriter();
				xmlSerializer = new XmlTextWriter(writer);

				// start POU
				xmlSerializer.WriteStartElement("pou");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", AlarmGroupFbName);

				// interface
				xmlSerializer.WriteStartElement("interface");
                // These three attribute strings come before the FB declaration inside the
                // interface element, so they apply to the FUNCTION_BLOCK.
                xmlSerializer.WriteString(DataSourceHiddenItemAttribute);
                xmlSerializer.WriteString(AttributeDataSourceIgnoreParent);
                xmlSerializer.WriteString(Utils.AttributeNoPrecompileChecks);
				xmlSerializer.WriteRaw(FbDeclaration);
				xmlSerializer.WriteEndElement();

				// body
				xmlSerializer.WriteStartElement("body");
				xmlSerializer.WriteRaw(FbImplementation);
				xmlSerializer.WriteEndElement();

				xmlSerializer.WriteEndElement();

                // IsDeactivated is emitted under the same data source gate as the helper
                // instances. Its method GUID is chosen by compiler version.
                if(!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    // Creating another method guid than it existed before V3.5 SP1: 
                    //  Due to V35SP1 MethodIsDeactivated method begun to depend on the CurrentDate, when the Expression was a FB call to TimeFormat or CurrentDateTime functions.
                    Guid guidIsDeactivatedImpl = Guid.Empty;
                    if(CompilerVersions.GE_V35_1)
                    {
                        guidIsDeactivatedImpl = _alarmGroupObject.LanguageModelData.MethodIsDeactivatedGuid_GE_3_5_1_0;
                    }
                    else
                    {
                        guidIsDeactivatedImpl = _alarmGroupObject.LanguageModelData.MethodIsDeactivatedGuid_LT_3_5_1_0;
                    }
				    xmlSerializer.WriteAttributeString("id", guidIsDeactivatedImpl.ToString());
				    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				    xmlSerializer.WriteAttributeString("name", METHOD_IS_DEACTIVATED);
				    // ---- method interface ----
				    xmlSerializer.WriteStartElement("interface");
				    xmlSerializer.WriteRaw(MethodIsDeactivatedDeclaration);
				    xmlSerializer.WriteEndElement();
				    // ---- method body ----
                    Utils.AddMethodImplementation(MethodIsDeactivatedImplementation, xmlSerializer, codeTables);
				    // ---- method (end) ----
				    xmlSerializer.WriteEndElement();
                }

                // ---- method ----
				xmlSerializer.WriteStartElement("method");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetAlarmsGuid.ToString());
				xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", METHOD_GET_ALARMS);
				// ---- method interface ----
				xmlSerializer.WriteStartElement("interface");
				xmlSerializer.WriteRaw(MethodGetAlarmsDeclaration);
				xmlSerializer.WriteEndElement();
				// ---- method body ----
                Utils.AddMethodImplementation(MethodGetAlarmsImplementation, xmlSerializer, codeTables);
				// ---- method (end) ----
				xmlSerializer.WriteEndElement();

				// ---- method ----
                xmlSerializer.WriteStartElement("method");
                xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetEventsGuid.ToString());
                xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                xmlSerializer.WriteAttributeString("name", METHOD_GET_EVENTS);
                // ---- method interface ----
                xmlSerializer.WriteStartElement("interface");
                xmlSerializer.WriteRaw(MethodGetEventsDeclaration);
                xmlSerializer.WriteEndElement();
                // ---- method body ----
                Utils.AddMethodImplementation(MethodGetEventsImplementation, xmlSerializer, codeTables);
                // ---- method (end) ----
                xmlSerializer.WriteEndElement();

				// These three methods use members (genp_ArrActiveAlarms wiring, gen_ValueProvider)
				// whose emission is tied to the same gate. They are left out for 3.5.1+ data
				// source generation.
				if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
				{
					// ---- method ----
					xmlSerializer.WriteStartElement("method");
					xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmGuid.ToString());
					xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlSerializer.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM);
					// ---- method interface ----
					xmlSerializer.WriteStartElement("interface");
					xmlSerializer.WriteRaw(MethodSetActiveAlarmDeclaration);
					xmlSerializer.WriteEndElement();
					// ---- method body ----
                    Utils.AddMethodImplementation(MethodSetActiveAlarmImplementation, xmlSerializer, codeTables);
					// ---- method (end) ----
					xmlSerializer.WriteEndElement();

					// ---- method ----
					xmlSerializer.WriteStartElement("method");
					xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmCountGuid.ToString());
					xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlSerializer.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM_COUNT);
					// ---- method interface ----
					xmlSerializer.WriteStartElement("interface");
					xmlSerializer.WriteRaw(MethodSetActiveAlarmCountDeclaration);
					xmlSerializer.WriteEndElement();
					// ---- method body ----
                    Utils.AddMethodImplementation(MethodSetActiveAlarmCountImplementation, xmlSerializer, codeTables);
					// ---- method (end) ----
					xmlSerializer.WriteEndElement();

					// ---- method ----
					xmlSerializer.WriteStartElement("method");
					xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetValueProviderGuid.ToString());
					xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlSerializer.WriteAttributeString("name", METHOD_GET_VALUE_PROVIDER);
					// ---- method interface ----
					xmlSerializer.WriteStartElement("interface");
					xmlSerializer.WriteRaw(MethodGetValueProviderDeclaration);
					xmlSerializer.WriteEndElement();
					// ---- method body ----
                    Utils.AddMethodImplementation(MethodGetValueProviderImplementation, xmlSerializer, codeTables);
					// ---- method (end) ----
					xmlSerializer.WriteEndElement();
				}

				// ---- method ----
				xmlSerializer.WriteStartElement("method");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextListNameGuid.ToString());
				xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", METHOD_GET_TEXTLIST_NAME);
				// ---- method interface ----
				xmlSerializer.WriteStartElement("interface");
				xmlSerializer.WriteRaw(MethodGetTextListNameDeclaration);
				xmlSerializer.WriteEndElement();
				// ---- method body ----
                Utils.AddMethodImplementation(MethodGetTextListNameImplementation, xmlSerializer, codeTables);
				// ---- method (end) ----
				xmlSerializer.WriteEndElement();

				if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
				{
					// ---- method ----
					xmlSerializer.WriteStartElement("method");
					xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEventGuid.ToString());
					xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlSerializer.WriteAttributeString("name", METHOD_RAISE_EVENT);
					// ---- method interface ----
					xmlSerializer.WriteStartElement("interface");
					xmlSerializer.WriteRaw(MethodRaiseEventDeclaration);
					xmlSerializer.WriteEndElement();
                    
                    Utils.AddMethodImplementation(MethodRaiseEventImplementation, xmlSerializer, codeTables);

					// ---- method (end) ----
					xmlSerializer.WriteEndElement();
				}

                // RaiseEvent2 needs 3.5.12 and non-data-source generation, matching RaiseEvent's
                // forwarding call.
                if (!CodegenerationForDataSource && CompilerVersions.GE_V35_12)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEvent2Guid.ToString());
                    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlSerializer.WriteAttributeString("name", METHOD_RAISE_EVENT2);
                    // ---- method interface ----
                    xmlSerializer.WriteStartElement("interface");
                    xmlSerializer.WriteRaw(MethodRaiseEvent2Declaration);
                    xmlSerializer.WriteEndElement();

                    Utils.AddMethodImplementation(MethodRaiseEvent2Implementation, xmlSerializer, codeTables);

                    // ---- method (end) ----
                    xmlSerializer.WriteEndElement();
                }

				// ---- method ----
				xmlSerializer.WriteStartElement("method");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetNameGuid.ToString());
				xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", METHOD_GET_NAME);
				// ---- method interface ----
				xmlSerializer.WriteStartElement("interface");
				xmlSerializer.WriteRaw(MethodGetNameDeclaration);
				xmlSerializer.WriteEndElement();
				// ---- method body ----
                Utils.AddMethodImplementation(MethodGetNameImplementation, xmlSerializer, codeTables);
				// ---- method (end) ----
				xmlSerializer.WriteEndElement();

				// ---- method ----
				xmlSerializer.WriteStartElement("method");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetInternalIDGuid.ToString());
				xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", METHOD_GET_INTERNAL_ID);
				// ---- method interface ----
				xmlSerializer.WriteStartElement("interface");
				xmlSerializer.WriteRaw(MethodGetInternalIDDeclaration);
				xmlSerializer.WriteEndElement();
				// ---- method body ----
                Utils.AddMethodImplementation(MethodGetInternalIDImplementation, xmlSerializer, codeTables);
				// ---- method (end) ----
				xmlSerializer.WriteEndElement();

				// ---- method ----
				xmlSerializer.WriteStartElement("method");
				xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringIDGuid.ToString());
				xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlSerializer.WriteAttributeString("name", METHOD_GET_STRING_ID);
				// ---- method interface ----
				xmlSerializer.WriteStartElement("interface");
				xmlSerializer.WriteRaw(MethodGetStringIDDeclaration);
				xmlSerializer.WriteEndElement();
				// ---- method body ----
                Utils.AddMethodImplementation(MethodGetStringIDImplementation, xmlSerializer, codeTables);
				// ---- method (end) ----
				xmlSerializer.WriteEndElement();

                // Version gates: GetTextID from 3.5.8, GetStringID2 from 3.5.10, FB_Init from
                // 3.5.6, FB_Reinit from 3.5.8.
                if (CompilerVersions.GE_V35_8)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextIDGuid.ToString());
                    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlSerializer.WriteAttributeString("name", METHOD_GET_TEXT_ID);
                    // ---- method interface ----
                    xmlSerializer.WriteStartElement("interface");
                    xmlSerializer.WriteRaw(MethodGetTextIDDeclaration);
                    xmlSerializer.WriteEndElement();
                    // ---- method body ----
                    Utils.AddMethodImplementation(MethodGetTextIDImplementation, xmlSerializer, codeTables);
                    // ---- method (end) ----
                    xmlSerializer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_10)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringID2Guid.ToString());
                    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlSerializer.WriteAttributeString("name", METHOD_GET_STRING_ID2);
                    // ---- method interface ----
                    xmlSerializer.WriteStartElement("interface");
                    xmlSerializer.WriteRaw(MethodGetStringID2Declaration);
                    xmlSerializer.WriteEndElement();
                    // ---- method body ----
                    Utils.AddMethodImplementation(MethodGetStringID2Implementation, xmlSerializer, codeTables);
                    // ---- method (end) ----
                    xmlSerializer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_6)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodFB_InitGuid.ToString());
                    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlSerializer.WriteAttributeString("name", METHOD_FB_INIT);
                    // ---- method interface ----
                    xmlSerializer.WriteStartElement("interface");
                    xmlSerializer.WriteRaw(MethodFbInitDeclaration);
                    xmlSerializer.WriteEndElement();
                    // ---- method body ----
                    Utils.AddMethodImplementation(MethodFbInitImplementation, xmlSerializer, codeTables);
                    // ---- method (end) ----
                    xmlSerializer.WriteEndElement();
                }

                if (CompilerVersions.GE_V35_8)
                {
                    // ---- method ----
                    xmlSerializer.WriteStartElement("method");
                    xmlSerializer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
                    xmlSerializer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlSerializer.WriteAttributeString("name", METHOD_FB_REINIT);
                    // ---- method interface ----
                    xmlSerializer.WriteStartElement("interface");
                    xmlSerializer.WriteRaw(MethodFbReinitDeclaration);
                    xmlSerializer.WriteEndElement();
                    // ---- method body ----
                    Utils.AddMethodImplementation(MethodFbReinitImplementation, xmlSerializer, codeTables);
                    // ---- method (end) ----
                    xmlSerializer.WriteEndElement();
                }

                // Helper generator code is emitted under the same gate as the instances
                // FbDeclaration declares for them, so no instance refers to a missing type.
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    xmlSerializer.WriteRaw(_expressionEvaluatorGenerator.GenerateCode(codeTables));
                    xmlSerializer.WriteRaw(_changeEvaluatorGenerator.GenerateCode(codeTables));
                    xmlSerializer.WriteRaw(_deactivatorGenerator.GenerateCode(codeTables));
                    xmlSerializer.WriteRaw(_valueProviderGenerator.GenerateCode(codeTables));
                }
				// From 3.5.8 the alarm enum is emitted only for a non-empty group; older versions
				// always emit it.
				bool alarmsAllowed = true;
				if(CompilerVersions.GE_V35_8)
				{
                	IAlarm[] alarms = _alarmGroupObject.Alarms;
				    alarmsAllowed = null != alarms && 0 != alarms.Length;
				}
				if(alarmsAllowed)
				{
				    xmlSerializer.WriteRaw(_alarmEnumGenerator.GenerateCode(codeTables));
				}
                if (CompilerVersions.GE_V35_8)
                {
                    // The inhibit-online-change code is emitted for every 3.5.8+ build, including
                    // data source generation, where FbDeclaration declares no instance of it.
                    xmlSerializer.WriteRaw(_inhibitOnlineChangeGenerator.GenerateCode(codeTables));
                }
				
			}
			finally
			{
			    // Closing the XmlTextWriter flushes pending output into the StringWriter before
			    // the text is read.
			    if (xmlSerializer != null)
			    {
			        xmlSerializer.Close();
			    }

			    if (writer != null)
			    {
			        writer.Close();
			    }
			}

			// StringWriter keeps its buffer after Close, so ToString still returns the generated
			// XML. If an exception escapes the try block, this line is not reached and the
			// exception propagates.
			return writer.ToString();
        }

        #endregion

        #region Helper classes

        /// <summary>
        /// Immutable pair of target array name and 0-based index for one alarm ID. GetAlarms uses
        /// it for an entry's own wiring and to resolve SetHigherPrioAlarm references.
        /// </summary>
        private class AlarmInfo
        {
            private string _stArrayName;
            private int _iIndex;

            internal AlarmInfo(string stArrayName, int iIndex)
            {
                _stArrayName = stArrayName;
                _iIndex = iIndex;
            }
            
            internal string ArrayName
            {
                get
                {
                    return _stArrayName;
                }
            }

            internal int Index
            {
                get
                {
                    return _iIndex;
                }
            }
        }                

        #endregion
    }
}
