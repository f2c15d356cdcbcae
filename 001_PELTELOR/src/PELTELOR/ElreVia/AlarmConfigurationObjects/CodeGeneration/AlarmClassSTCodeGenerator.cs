/*
 * Builds the Structured Text language model for one alarm class as an XML fragment. The fragment
 * holds a function block extending AlarmManager.AlarmClass, its FB_Init, optional FB_Reinit,
 * SetAlarmNotifiables and SetDisplayOptions methods, and then the code of each notifiable
 * generator. GenerateLanguageModel drives everything and must call GetAlarmClassFbDeclaration
 * first, because that step creates the notifiable generators through its out parameter, which
 * later steps reuse. Declarations and method bodies are built from the same loops over
 * notification actions and alarm states, so the variable names declared in the VAR block match
 * those assigned later. Compiler-version and data-source flags decide which calls and methods
 * appear.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Xml;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// This class keeps no state besides the alarm class, so every property rebuilds its text from
    /// that object each time it is read.
    /// </summary>
    internal sealed class AlarmClassSTCodeGenerator : AbstractDataSourceLanguageModelProvider
	{
		/// <summary>
		/// FB_Init's body calls SetAlarmNotifiables and SetDisplayOptions, and FB_Reinit's body
		/// calls FB_Init, all as literal text, so those strings must stay equal to these names.
		/// </summary>
		private const string METHOD_SET_ALARM_NOTIFIABLES = "SetAlarmNotifiables";
		private const string METHOD_SET_DISPLAY_OPTIONS = "SetDisplayOptions";
		private const string METHOD_FB_INIT = "FB_Init";
        private const string METHOD_FB_REINIT = "FB_Reinit";

		private AlarmClassObject _alarmClassObject;

		internal AlarmClassSTCodeGenerator(AlarmClassObject alarmClassObject, string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers)
			: base(stPrefix, stAppPath, alarmClassObject, dutMembers)
		{
			_alarmClassObject = alarmClassObject;
		}

		/// <summary>
		/// With prefix "DS_" and an alarm class named "Warn" this gives "DS___Alm_Warn_AlarmClass",
		/// which is also written as the pou name.
		/// </summary>
		internal string AlarmClassFbName
		{
			get { return String.Format("{0}{1}{2}_AlarmClass", PrefixForDataSource, "__Alm_", _alarmClassObject.MetaObject.Name); }
		}

        private void AppendDataSourceIgnoreAttribute(StringBuilder sb)
        {
            if (CompilerVersions.GE_V35_1)
            {
                sb.AppendLine("{attribute 'DataSourceIgnore'}");
            }
        }

        /// <summary>
        /// Returns the FB declaration text and, via the out parameter, the notifiable generators in
        /// the order their instances are declared. The out value stays null when there are no
        /// notification actions or the factory returns null for all of them.
        /// </summary>
        private string GetAlarmClassFbDeclaration(LocalUniqueIdGenerator notificationActionIdGenerator, out IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
		{
            alarmNotifableSTCodeGenerators = null;
            string sAlarmNotifableDeclarations = string.Empty;
            StringBuilder sbAlarmNotifables = null;
			IAlarmNotificationAction[] alarmNotificationActions = _alarmClassObject.NotificationActions;
			if (alarmNotificationActions != null)
			{
                List<IAlarmNotifableSTCodeGenerator> notifables = new List<IAlarmNotifableSTCodeGenerator>();
				for (int i = 0; i < alarmNotificationActions.Length; i++)
				{
					// An ID is drawn for every action, including those for which the factory
					// returns no generator.
					string sNextUniqueNotificationActionId = notificationActionIdGenerator.GetNext(true).ToString();
					IAlarmNotifableSTCodeGenerator generator = AlarmNotifableSTCodeGeneratorFactory.Instance.GetAlarmNotifableSTCodeGenerator(alarmNotificationActions[i], i, _alarmClassObject.MessageGuidPragma, sNextUniqueNotificationActionId,_alarmClassObject.MetaObject.Name);
                    if (generator != null)
                    {
                        notifables.Add(generator);
                    }
				}
                // Only a non-empty list produces declarations, so the array bound below is at
                // least 0; for example, three generators give instances 0..2 and ARRAY[0..2].
                if (0 < notifables.Count)
                {
                    alarmNotifableSTCodeGenerators = notifables.ToArray();
                    sbAlarmNotifables = new StringBuilder();
                    for (int i = 0; i < alarmNotifableSTCodeGenerators.Length; i++)
                    {
                        // Instance names come from the position in the filtered list.
                        // SetAlarmNotifiables uses the same index, so each declared instance is
                        // the one later stored in gen_Notifiables.
                        sbAlarmNotifables.AppendFormat("\t{0} : {1};\r\n", alarmNotifableSTCodeGenerators[i].GetInstanceName(i), alarmNotifableSTCodeGenerators[i].FbName);
                    }
                    AppendDataSourceIgnoreAttribute(sbAlarmNotifables);
                    sbAlarmNotifables.AppendFormat("\tgen_Notifiables : ARRAY[0..{0}] OF {1}IAlarmNotifiable;\r\n", alarmNotifableSTCodeGenerators.Length - 1, "AlarmManager.");
                    sAlarmNotifableDeclarations = sbAlarmNotifables.ToString();
                }
			}

            string sDisplayOptionObjects = string.Empty;
            // The builder variable is reused, freshly created, for the display option
            // declarations.
            sbAlarmNotifables = new StringBuilder();
			// GetMethodSetDisplayOptionsImplementation walks the same three states, in the same
			// order and with the same null test, and assigns the variables declared here; for
			// example, state Coming yields gen_DisplayOptionsComing.
			foreach (AlarmState state in new AlarmState[] { AlarmState.Ready, AlarmState.Coming, AlarmState.Going })
			{
                IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(state);
				if (displayOptions != null)
				{
                    AppendDataSourceIgnoreAttribute(sbAlarmNotifables);
					sbAlarmNotifables.AppendFormat("\tgen_DisplayOptions{0} : {1}DisplayOptions;\r\n", state, "AlarmManager.");
				}
			}
            AppendDataSourceIgnoreAttribute(sbAlarmNotifables);
			// The pointer array is declared in every case, indexed from the numeric value of Ready
			// to that of Going. This lets SetDisplayOptions store each state's address at index
			// (int)state even when some states have no options.
			sbAlarmNotifables.AppendFormat("\tgen_DisplayOptions : ARRAY[{0}..{1}] OF POINTER TO {2}DisplayOptions;\r\n", (int)AlarmState.Ready, (int)AlarmState.Going, "AlarmManager.");
            sDisplayOptionObjects = sbAlarmNotifables.ToString();

			string sAlarmClassFbDeclaration
				= String.Format("{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2} EXTENDS {3}AlarmClass\r\n" +
								"VAR\r\n{4}\r\n{5}\r\n" +
								"END_VAR\r\n" +
								"{{implicit off}}\r\n",
								AttributeDataSourceLanguageModelProvider,
								_alarmClassObject.MessageGuidPragma,
								AlarmClassFbName,
								"AlarmManager.",
								sAlarmNotifableDeclarations,
								sDisplayOptionObjects);
			return sAlarmClassFbDeclaration;
		}

		private string AlarmClassFbImplementation
		{
			get
			{
				return String.Format("{0};\n", _alarmClassObject.MessageGuidPragma);
			}
		}

		private string MethodSetAlarmNotifiablesDeclaration
		{
			get
			{
				return String.Format("{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_ALARM_NOTIFIABLES);
			}
		}

        /// <summary>
        /// Produces an empty string when there are no generators. For two generators it emits the
        /// gen_Notifiables[0] and [1] assignments, then stores the array address in
        /// m_paitfAlarmNotifiables and sets m_iCountNotifiables := 2.
        /// </summary>
        private string GetMethodSetAlarmNotifiablesImplementation(IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
		{
			string sMethodSetAlarmNotifiablesImplementation = String.Empty;

			if (alarmNotifableSTCodeGenerators != null)
			{
				int iNumAlarmNotifiables = alarmNotifableSTCodeGenerators.Length;
				StringBuilder sbImplementation = new StringBuilder();
				for (int i = 0; i < iNumAlarmNotifiables; i++)
				{
                    sbImplementation.AppendFormat("gen_Notifiables[{0}] := {1};\r\n", i, alarmNotifableSTCodeGenerators[i].GetInstanceName(i));
				}
				string sComplementingImplementation = sbImplementation.ToString();
			
				sMethodSetAlarmNotifiablesImplementation 
					= String.Format("{0}\r\nm_paitfAlarmNotifiables := ADR(gen_Notifiables);\r\nm_iCountNotifiables := {1};\r\n",
					                sComplementingImplementation,
					                iNumAlarmNotifiables);
			}

			return sMethodSetAlarmNotifiablesImplementation;
		}

		private string MethodSetDisplayOptionsDeclaration
		{
			get
			{
				return String.Format("{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_DISPLAY_OPTIONS);
			}
		}

		/// <summary>
		/// Fills gen_DisplayOptions with the address of each declared per-state instance and sets
		/// font, background and bitmap fields only where the options define them. It finishes by
		/// storing the array address in m_papDisplayOptions, which is written even when no state
		/// has options.
		/// </summary>
		private string GetMethodSetDisplayOptionsImplementation()
		{
			StringBuilder sbImplementation = new StringBuilder();
			foreach (AlarmState state in new AlarmState[] { AlarmState.Ready, AlarmState.Coming, AlarmState.Going })
			{
                IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(state);
				if (displayOptions != null)
				{
					string sDisplayOptionsName = string.Format("gen_DisplayOptions{0}", state);
					sbImplementation.AppendFormat("\tgen_DisplayOptions[{0}] := ADR({1});\r\n", (int)state, sDisplayOptionsName);
                    // Font fields are written only when a font name is set. Colors are ToArgb
                    // values reinterpreted as unsigned, so opaque red, -65536, becomes 4294901760.
                    if (!string.IsNullOrEmpty(displayOptions.FontName))
                    {
                        bool GE_V35_10 = CompilerVersions.GE_V35_10;
                        if (GE_V35_10)
                        {

                            // From compiler 3.5.10 a color whose ARGB value is 0 is replaced by
                            // opaque black, written as 4278190080; older compilers receive the 0
                            // unchanged.
                            int iColor = displayOptions.FontColor.ToArgb() != 0
                                ? displayOptions.FontColor.ToArgb()
                                : Color.Black.ToArgb();
                            sbImplementation.AppendFormat("\t{0}.Font.sName := '{1}';\r\n\t{0}.Font.iHeight := {2};\r\n\t{0}.Font.dwFlags := {3};\r\n\t{0}.Font.dwColor := {4};\r\n",
                                    sDisplayOptionsName,
                                    displayOptions.FontName,
                                    (int)displayOptions.FontSize,
                                    (int)displayOptions.Style,
                                    (uint)iColor);
                        }
                        else
                        {
                            sbImplementation.AppendFormat("\t{0}.Font.sName := '{1}';\r\n\t{0}.Font.iHeight := {2};\r\n\t{0}.Font.dwFlags := {3};\r\n\t{0}.Font.dwColor := {4};\r\n", 
                                    sDisplayOptionsName,
                                    displayOptions.FontName,
                                    (int)displayOptions.FontSize,
                                    (int)displayOptions.Style,
                                    (uint)displayOptions.FontColor.ToArgb());
                        }
                    }
                    if (displayOptions.BackgroundColor != null)
                    {
                        sbImplementation.AppendFormat("\t{0}.dwBackgroundColor := {1};\r\n", sDisplayOptionsName, (uint)displayOptions.BackgroundColor.Color.ToArgb());
                    }
					if (!string.IsNullOrEmpty(displayOptions.BitmapID))
					{
                        // xTransparent receives the C# bool's text, True or False.
                        sbImplementation.AppendFormat("\t{0}.sBitmapID := '{1}';\r\n\t{0}.xTransparent := {2};\r\n", sDisplayOptionsName, displayOptions.BitmapID, displayOptions.Transparent);
						if (displayOptions.Transparent)
						{
                            if (displayOptions.TransparentColor == null)
							{
								int iColumnIndex = APEnvironment.DisplayOptionsTableColumns.GetColumnIndex(DisplayOptionsProperty.TransparentColor);
								// If the column is not found, the position falls back to the first
								// column.
								if (iColumnIndex < 0)
								{
									iColumnIndex = 0;
								}
                                EditorPosition defaultPosition = ((IEditorPositionCalculator)Utils.EditorPositionCalculator).CalculateEditorPosition(EmbeddedSubelement.DisplayOptions, (int)state, (byte)iColumnIndex);
								sbImplementation.Append(_alarmClassObject.MessageGuidPragma);
								sbImplementation.AppendLine(Utils.GetErrorPositionPragma(defaultPosition));
								sbImplementation.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoTransparentColor_Error));
							}
							else
							{
                                sbImplementation.AppendFormat("\t{0}.dwTransparentColor := {1};\r\n", sDisplayOptionsName, (uint)displayOptions.TransparentColor.Color.ToArgb());
							}
						}
					}
				}
			}
            sbImplementation.AppendLine("\tm_papDisplayOptions := ADR(gen_DisplayOptions);");

			return sbImplementation.ToString();
		}

		private string MethodFbInitDeclaration
		{
			get
			{
				// FB_Init gets the bInitRetains and bInCopyCode inputs; the body built in
				// MethodFbInitImplementation does not read them.
				return String.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tbInitRetains : BOOL;\r\n\tbInCopyCode : BOOL;\r\nEND_VAR", 
				                     _alarmClassObject.MessageGuidPragma,
				                     METHOD_FB_INIT);
			}
		}

		private string MethodFbInitImplementation
		{
			get
			{
                // True when not generating for a data source or when the compiler is older than
                // 3.5.1. GenerateLanguageModel tests the same condition before emitting the
                // SetAlarmNotifiables method, so FB_Init only calls it when it exists.
                bool implementForDatasource = !CodegenerationForDataSource || CompilerVersions.LT_V35_1;
				string sSetArchiving = string.Empty;
                if (implementForDatasource)
                {
				    sSetArchiving = string.Format("\t\tSetArchiving({0});", _alarmClassObject.Archiving);
                }
				
                string sAcknowledgement = String.Empty;
                if (implementForDatasource)
                {
                    sAcknowledgement = String.Format("\tSetAcknowledgeMethod({0}AcknowledgeMethod.{1});\r\n" +
												                "\tSetAcknowledgeSeparately({2});\r\n",
					                                            "AlarmManager.",
					                                            _alarmClassObject.AcknowledgeMethod,
					                                            _alarmClassObject.AcknowledgeSeparately);
                }

                string setNotifiables = String.Empty;
                if (implementForDatasource)
                {
                    setNotifiables = "\t\tSetAlarmNotifiables();";
                }

				// Skipped parts leave empty lines. Priority, name, display options and internal ID
				// are set in every case, and the name is quoted as an ST string literal.
				string sMethodFbInitImplementation
					= String.Format("\t\tSetPriority({0});\t\r\n{1}\r\n{2}\r\n\tSetName('{3}');\r\n{4}\r\n\tSetDisplayOptions();\r\n\tSetInternalID({5});",
					                _alarmClassObject.Priority,
					                sSetArchiving,
					                sAcknowledgement,
					                _alarmClassObject.MetaObject.Name,
					                setNotifiables,
					                _alarmClassObject.InternalID);
				return sMethodFbInitImplementation;
			}
		}

        private string MethodFbReinitDeclaration
        {
            get
            {
                return String.Format("{0}METHOD {1} : BOOL",
                                     _alarmClassObject.MessageGuidPragma,
                                     METHOD_FB_REINIT);
            }
        }

        private string MethodFbReinitImplementation
        {
            get
            {
                // Reinitialisation reruns FB_Init with both inputs FALSE.
                return @"FB_Init(FALSE, FALSE);";
            }
        }

        /// <summary>
        /// Writes elements in a fixed order: the pou with interface and body, then FB_Init, then
        /// FB_Reinit from compiler 3.5.6, then SetAlarmNotifiables under the data-source condition,
        /// then SetDisplayOptions, then the notifiable code. Each method points back to the pou
        /// through pou-id, and the result is a sequence of sibling elements rather than one rooted
        /// XML document.
        /// </summary>
        protected override string GenerateLanguageModel(List<List<string>> codeTables)
		{
			// A new ID generator is created for each call and shared only with the declaration
			// step.
			LocalUniqueIdGenerator notificationActionIdGenerator = new LocalUniqueIdGenerator();

			StringWriter sw = null;
			XmlTextWriter xmlTextWriter = null;
			try
			{
                IAlarmNotifableSTCodeGenerator[] notifables = null;
				sw = new StringWriter();
				xmlTextWriter = new XmlTextWriter(sw);

				xmlTextWriter.WriteStartElement("pou");
				xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlTextWriter.WriteAttributeString("name", AlarmClassFbName);

				xmlTextWriter.WriteStartElement("interface");
				// WriteString escapes XML-special characters in these attribute texts, while
				// WriteRaw inserts the generated ST unchanged.
				xmlTextWriter.WriteString(DataSourceHiddenItemAttribute);
				xmlTextWriter.WriteString(AttributeDataSourceIgnoreParent);
                xmlTextWriter.WriteString(Utils.AttributeNoPrecompileChecks);
				// This call assigns notifables, so it must come before every use of that variable
				// below.
				xmlTextWriter.WriteRaw(GetAlarmClassFbDeclaration(notificationActionIdGenerator, out notifables));
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("body");
				xmlTextWriter.WriteRaw(AlarmClassFbImplementation);
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement("method");
				xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_InitGuid.ToString());
				xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlTextWriter.WriteAttributeString("name", METHOD_FB_INIT);

				xmlTextWriter.WriteStartElement("interface");
				xmlTextWriter.WriteRaw(MethodFbInitDeclaration);
				xmlTextWriter.WriteEndElement();

				Utils.AddMethodImplementation(MethodFbInitImplementation, xmlTextWriter, codeTables);

				xmlTextWriter.WriteEndElement();

                if (CompilerVersions.GE_V35_6)
                {
                    xmlTextWriter.WriteStartElement("method");
                    xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
                    xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlTextWriter.WriteAttributeString("name", METHOD_FB_REINIT);

                    xmlTextWriter.WriteStartElement("interface");
                    xmlTextWriter.WriteRaw(MethodFbReinitDeclaration);
                    xmlTextWriter.WriteEndElement();

                    Utils.AddMethodImplementation(MethodFbReinitImplementation, xmlTextWriter, codeTables);

                    xmlTextWriter.WriteEndElement();
                }

                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    xmlTextWriter.WriteStartElement("method");
                    xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetAlarmNotifiablesGuid.ToString());
                    xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
                    xmlTextWriter.WriteAttributeString("name", METHOD_SET_ALARM_NOTIFIABLES);

                    xmlTextWriter.WriteStartElement("interface");
                    xmlTextWriter.WriteRaw(MethodSetAlarmNotifiablesDeclaration);
                    xmlTextWriter.WriteEndElement();

                    // With notifables null the method is still emitted, with an empty body.
                    Utils.AddMethodImplementation(GetMethodSetAlarmNotifiablesImplementation(notifables), xmlTextWriter, codeTables);
                    xmlTextWriter.WriteEndElement();
                }

                xmlTextWriter.WriteStartElement("method");
                xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetDisplayOptionsGuid.ToString());
                xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
                xmlTextWriter.WriteAttributeString("name", METHOD_SET_DISPLAY_OPTIONS);

                xmlTextWriter.WriteStartElement("interface");
                xmlTextWriter.WriteRaw(MethodSetDisplayOptionsDeclaration);
                xmlTextWriter.WriteEndElement();

                Utils.AddMethodImplementation(GetMethodSetDisplayOptionsImplementation(), xmlTextWriter, codeTables);
                xmlTextWriter.WriteEndElement();

                // Each notifiable generator writes its own XML, appended after all methods of the
                // class.
                if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
                {
                    if (notifables != null)
                    {
                        for (int i = 0; i < notifables.Length; i++)
                        {
                            xmlTextWriter.WriteRaw(notifables[i].GenerateCode(codeTables));
                        }
                    }
                }
            }
			finally
			{
				// Closing the XML writer first flushes its buffered output into the StringWriter.
				if (xmlTextWriter != null)
				{
					xmlTextWriter.Close();
				}

				if (sw != null)
				{
					sw.Close();
				}
			}

			// A StringWriter's text stays readable after Close, so the result is taken here, once
			// both writers are closed.
			return sw.ToString();
		}
	}
}
