/*
 * Generates the ST function block that reports value changes for an alarm group's Change-observed
 * alarms, as an XML fragment holding a pou and its HasChanged method. Alarms whose observation
 * type is Change are numbered 1..N in array order, and the declaration, body and HasChanged text
 * all use that numbering for bInitializedN and prevValN. HasChanged switches on the alarm ID enum
 * member. On an alarm's first evaluation it only marks the alarm initialized; afterwards it
 * compares the stored previous value with the current Details expression, then stores the current
 * value. The HasChanged text is built once and cached, and whether it is empty decides if any code
 * is emitted.
 */
using System;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class ChangeEvaluatorGenerator : OriginalDataSourceTypeGenerator
	{
		private const string METHOD_HAS_CHANGED = "HasChanged";

        /// <summary>
        /// These are the types the hastype check accepts for a watched expression.
        /// </summary>
        private static readonly string[] SUPPORTED_TYPES
            = new string[] { "LREAL", "REAL", "LINT", "DINT", "INT", "SINT", "ULINT", "UDINT", "UINT", "USINT", "TIME", "LWORD", "DWORD", "WORD", "BYTE", "BOOL", "DATE_AND_TIME", "DATE", "TIME_OF_DAY" };
        /// <summary>
        /// Built only for compilers from 3.5.11. It holds a {0} placeholder in every hastype term
        /// for the watched expression, and doubled braces that string.Format later turns into
        /// single ones.
        /// </summary>
        private string _stTypeCheckPragma;

		private AlarmGroupObject _alarmGroupObject;
		private AlarmEnumGenerator _alarmEnumGenerator;

		private string _stMethodHasChangedImplementation;

		internal ChangeEvaluatorGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
		{
			_alarmGroupObject = alarmGroupObject;
			_alarmEnumGenerator = alarmEnumGenerator;
            if (CompilerVersions.GE_V35_11)
            {
                StringBuilder sb = new StringBuilder();
                // For an expression "GVL.rTemp" the formatted result begins {IF NOT((hastype
                // (variable: GVL.rTemp, LREAL)) OR (hastype (variable: GVL.rTemp, REAL)) OR and
                // ends with )}.
                sb.Append("{{IF NOT(");
                for (int i=0;i<SUPPORTED_TYPES.Length;i++)
                {
                    if (0 < i)
                    {
                        sb.Append(" OR ");
                    }
                    sb.Append("(hastype (variable: {0}, ").Append(SUPPORTED_TYPES[i]).Append("))");
                }
                sb.Append(")}}");
                _stTypeCheckPragma = sb.ToString();
            }
		}
		
		/// <summary>
		/// True even when no alarm is observed by Change, since the CASE/END_CASE frame alone is
		/// non-empty; false only when the group has no alarm array.
		/// </summary>
		internal bool ContainsCode
		{
			get { return !String.IsNullOrEmpty(MethodHasChangedImplementation); }
		}

		/// <summary>
		/// For a group named "Motor" this gives "__Alm_Motor_ChangeEvaluator"; unlike the alarm
		/// class name, it has no data-source prefix.
		/// </summary>
		internal string ChangeEvaluatorFbName
		{
			get { return String.Format("{0}{1}_ChangeEvaluator", "__Alm_", _alarmGroupObject.MetaObject.Name); }
		}

		/// <summary>
		/// Declares one BOOL flag and one previous-value variable per Change alarm in VAR_STAT.
		/// With two such alarms it declares bInitialized1 and bInitialized2 first, then prevVal1
		/// and prevVal2.
		/// </summary>
		private string ChangeEvaluatorFbDeclaration
		{
			get
			{
				string sVariablesInitialized = String.Empty;
				string sVariablesPreviousValue = String.Empty;

				StringBuilder sbVariablesInitialized = new StringBuilder();
				StringBuilder sbVariablesPreviousValue = new StringBuilder();
				IAlarm[] alarms = _alarmGroupObject.Alarms;
				int iAlarm = 0;
				if (alarms != null)
				{
					for (int j = 0; j < alarms.Length; j++)
					{
                        IObservationType observationType = alarms[j].ObservationType;
						if (observationType != null && ObservationType.Change == observationType.Type)
						{
							// The counter is incremented before use, so numbering starts at 1. It
							// must follow the same filter as the body and HasChanged.
							iAlarm++;
							sbVariablesInitialized.AppendFormat("\tbInitialized{0} : BOOL;\n", iAlarm);
							sbVariablesPreviousValue.AppendFormat("\tprevVal{0} : __LAZY;\n", iAlarm);
						}
					}
				}
				sVariablesInitialized = sbVariablesInitialized.ToString();
				sVariablesPreviousValue = sbVariablesPreviousValue.ToString();

				string sChangeEvaluatorFbDeclaration
					= String.Format("{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IChangeEvaluator\r\n{{implicit off}}\r\nVAR_STAT\r\n\t{4}\r\n\t{5}\r\nEND_VAR\r\n",
									OriginalDataSourceTypeAttribute,
									_alarmGroupObject.MessageGuidPragma,
									ChangeEvaluatorFbName,
									"AlarmManager.",
									sVariablesInitialized,
									sVariablesPreviousValue);
				return sChangeEvaluatorFbDeclaration;
			}
		}

		private string ChangeEvaluatorFbImplementation
		{
			get
			{
				string sComplementingImplementation = String.Empty;
				StringBuilder sbComplementingImplementation = new StringBuilder();
				IAlarm[] alarms = _alarmGroupObject.Alarms;
				int iAlarm = 0;
				if (alarms != null)
				{
					for (int i = 0; i < alarms.Length; i++)
					{
                        IObservationType observationType = alarms[i].ObservationType;
						if (observationType != null && ObservationType.Change == observationType.Type)
						{
							iAlarm++;
							string sPositionPragma = GetErrorPositionPragma(alarms[i]);
							try
							{
								sbComplementingImplementation.AppendFormat("{0}\r\nprevVal{2} := {1}{3};\r\n",
								                                           _alarmGroupObject.MessageGuidPragma,
								                                           sPositionPragma,
								                                           iAlarm,
								                                           ((IConfigurable)observationType).Details);
							}
							catch (IncompleteConfigurationException)
							{
								sbComplementingImplementation.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
							}
						}
					}
				}

				sComplementingImplementation = sbComplementingImplementation.ToString();

				string sChangeEvaluatorFbImplementation
					= String.Format("{0}{1}\n", 
					                _alarmGroupObject.MessageGuidPragma,
					                sComplementingImplementation);

				return sChangeEvaluatorFbImplementation;
			}
		}
		
		private string MethodHasChangedDeclaration
		{
			get
			{
				string sMethodHasChangedDeclaration
					= String.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tuiID\t: {2}{3};\r\nEND_VAR\r\n",
					                _alarmGroupObject.MessageGuidPragma,
                                    METHOD_HAS_CHANGED,
					                "AlarmManager.",
					                "ALARM_ID");

				return sMethodHasChangedDeclaration;
			}
		}

		private string MethodHasChangedImplementation
		{
			get
			{
				// Computed on first read only; later changes to the group's alarms are not
				// reflected by this instance.
				if (_stMethodHasChangedImplementation == null)
				{
					StringBuilder sbMethodHasChangedImplementation = new StringBuilder();
					IAlarm[] alarms = _alarmGroupObject.Alarms;
					if (alarms != null)
					{
						string sEnumName = _alarmEnumGenerator.EnumName;
						sbMethodHasChangedImplementation.AppendLine("CASE uiID OF");
						int iAlarm = 0;
						for (int i = 0; i < alarms.Length; i++)
						{
                            IObservationType observationType = alarms[i].ObservationType;
							if (observationType != null && ObservationType.Change == observationType.Type)
							{
								sbMethodHasChangedImplementation.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmID));
								sbMethodHasChangedImplementation.AppendLine(String.Format("{0}.{1} : ", sEnumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
								string sPositionPragma = GetErrorPositionPragma(alarms[i]);
								string sTypeCheckPragma = string.Empty;
								try
								{
									// Incremented before Details can throw, so the numbering
									// matches the declaration.
									iAlarm++;
                                    // The hastype check is added only when alarm storage is
                                    // configured. The same version test that builds
                                    // _stTypeCheckPragma guards this use, so the format string is
                                    // set here.
                                    if (CompilerVersions.GE_V35_11 && _alarmGroupObject.IsAlarmStorageConfigured())
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        sb.AppendLine(string.Format(_stTypeCheckPragma, ((IConfigurable)observationType).Details));
                                        sb.AppendLine(Utils.GetCompileWarningPragma(string.Format(Strings.InvalidChangeVarType_Error, ((IConfigurable)observationType).Details)));
                                        sb.AppendLine("{END_IF}");
                                        sTypeCheckPragma = sb.ToString();
                                    }
									// For alarm 1 this reads IF bInitialized1 THEN HasChanged :=
									// prevVal1 <> expr ELSE bInitialized1 := TRUE END_IF, then
									// prevVal1 := expr. The first call for an alarm therefore
									// leaves HasChanged unassigned, and later calls compare
									// against the value stored by the previous call.
									sbMethodHasChangedImplementation.AppendFormat("IF bInitialized{0} THEN\r\n\t\t{1}\r\n" +
									                                              "\t\tHasChanged := prevVal{0} <> {2}{3};\r\n" + 
									                                              "\tELSE\r\n" +
									                                              "\t\tbInitialized{0} := TRUE;\r\n" +
									                                              "\tEND_IF\r\n" +
									                                              "\t{1}\r\n" +
                                                                                  "\tprevVal{0} := {2}{3};\r\n" +
                                                                                  "    {4}\r\n",
									                                              iAlarm,
									                                              _alarmGroupObject.MessageGuidPragma,
									                                              sPositionPragma,
									                                              ((IConfigurable)observationType).Details,
                                                                                  sTypeCheckPragma);
								}
								catch (IncompleteConfigurationException iccEx)
								{
									sbMethodHasChangedImplementation.Append(_alarmGroupObject.MessageGuidPragma);
									if (iccEx.EditorPosition != 0)
									{
										sbMethodHasChangedImplementation.Append(Utils.GetErrorPositionPragma(iccEx.EditorPosition));
									}
									sbMethodHasChangedImplementation.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
								}
							}
						}
						sbMethodHasChangedImplementation.AppendLine("END_CASE;");
					}
					_stMethodHasChangedImplementation = sbMethodHasChangedImplementation.ToString();
				}
				return _stMethodHasChangedImplementation;
			}
		}

		/// <summary>
		/// Points errors at the Details column of the alarm's row, using the hash of the alarm ID
		/// as the row argument, and ORs in the compiler error-position type.
		/// </summary>
		private string GetErrorPositionPragma(IAlarm alarm)
		{
			EditorPositionCalculator epc = new EditorPositionCalculator();
			int columnIdx = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Details);
			EditorPosition defaultPosition = ((IEditorPositionCalculator)epc).CalculateEditorPosition(EmbeddedSubelement.AlarmDetails, alarm.ID.GetHashCode(), (byte)columnIdx);
			return Utils.GetErrorPositionPragma(EditorPosition.ErrorPositionTypeCompiler | defaultPosition);
		}
		
		internal string GenerateCode(System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables)
		{
			// Returns an empty string, writing no XML, when the group has no alarm array.
			if (String.IsNullOrEmpty(MethodHasChangedImplementation))
			{
				return String.Empty;
			}

			System.IO.StringWriter sw = null;
			XmlTextWriter xmlTextWriter = null;
			try
			{
				sw = new System.IO.StringWriter();
				xmlTextWriter = new XmlTextWriter(sw);

				xmlTextWriter.WriteStartElement("pou");
				// Both the pou and the method take their GUIDs from the group's language model
				// data, and pou-id ties HasChanged to the function block.
				xmlTextWriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.ChangeEvaluatorGuid.ToString());
				xmlTextWriter.WriteAttributeString("name", ChangeEvaluatorFbName);

				xmlTextWriter.WriteStartElement("interface");
				xmlTextWriter.WriteString(DataSourceHiddenItemAttribute);
                xmlTextWriter.WriteString(Utils.AttributeNoPrecompileChecks);
				xmlTextWriter.WriteRaw(ChangeEvaluatorFbDeclaration);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("body");
				xmlTextWriter.WriteRaw(ChangeEvaluatorFbImplementation);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("method");
				xmlTextWriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodHasChangedGuid.ToString());
				xmlTextWriter.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.ChangeEvaluatorGuid.ToString());
				xmlTextWriter.WriteAttributeString("name", METHOD_HAS_CHANGED);

				xmlTextWriter.WriteStartElement("interface");
				xmlTextWriter.WriteRaw(MethodHasChangedDeclaration);
				xmlTextWriter.WriteEndElement();

				Utils.AddMethodImplementation(MethodHasChangedImplementation, xmlTextWriter, codeTables);

				xmlTextWriter.WriteEndElement();
			}
			finally
			{
				// Closing the XML writer first flushes it into the StringWriter, whose text is
				// read after both are closed.
				if (xmlTextWriter != null)
				{
					xmlTextWriter.Close();
				}
				if (sw != null)
				{
					sw.Close();
				}
			}
			return sw.ToString();
		}
	}
}
