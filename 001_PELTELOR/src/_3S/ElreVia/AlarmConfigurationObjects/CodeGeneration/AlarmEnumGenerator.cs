/*
 * Generates a Structured Text enum with one UINT member per alarm of an alarm group. The enum is
 * wrapped in a data-type XML element whose id is the group's AlarmIDEnumGuid. EnumName derives the
 * type name, and EnumDeclaration builds the TYPE text around the member lines. GenerateCode writes
 * that text raw into an interface element, after Utils.AttributeNoPrecompileChecks.
 * GetEnumMemberName is internal so that other code can form the same "ID_" member names.
 */
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    sealed class AlarmEnumGenerator : AbstractEnumGenerator
    {
        private AlarmGroupObject _alarmGroupObject;

		internal AlarmEnumGenerator(AlarmGroupObject alarmGroupObject, string stPrefix)
			: base(alarmGroupObject, stPrefix)
		{
			_alarmGroupObject = alarmGroupObject;
		}

		internal string EnumName
		{
			get
			{
				IMetaObject metaObject = _alarmGroupObject.MetaObject;
				string stEnumName = string.Format("{0}{1}_Alarm_IDs", "Alm_",
					metaObject.Name);

				// Without data-source generation, a group named Efficiency yields
				// Alm_Efficiency_Alarm_IDs.
				if (CompilerVersions.GE_V35_1 && CodegenerationForDataSource)
				{
					// result name, e.g.
					//	Alm_SimpleApp_Application_PLC_Logik_10_Efficiency_Alarm_IDs
					stEnumName = string.Format("{0}{1}_{2}_Alarm_IDs", "Alm_",
						FullyQualifiedApplicationName, metaObject.Name);
				}

				return stEnumName;
			}
		}

        internal string GetEnumMemberName(string stAlarmID)
        {
            return string.Format("ID_{0}", stAlarmID);
        }

		private string EnumDeclaration
		{
			get
			{
                StringBuilder builder = new StringBuilder();
				if (CompilerVersions.GE_V35_1 && CodegenerationForDataSource)
				{
					// disable implicit qualification to avoid so called 'interface naming conflicts'
					// (names in the enums are unqualified to calling POU)
					builder.AppendLine("{implicit on}");
				}
				builder.AppendLine(string.Format("{0}{{attribute 'qualified_only'}}\r\n{2}\r\nTYPE {1}:\r\n(",
					_alarmGroupObject.MessageGuidPragma, EnumName, GetEnumIdentifyingAttribute("43FE0B64-671E-4699-A719-A163A9383E89")));

				IAlarm[] alarms = _alarmGroupObject.Alarms;
				// With a null or empty Alarms array, only the header and the closing END_TYPE
				// lines are written.
				if (alarms != null)
				{
					for (int i = 0; i < alarms.Length; i++)
					{
						if (i > 0)
							builder.Append(",");	// no new line before comma (in case last line might be commented out)

						builder.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.ID));

						// For an alarm with ID Overheat the member line is ID_Overheat; each
						// member after the first starts with a comma.
						builder.AppendLine(GetEnumMemberName(alarms[i].ID));
					}
				}
				builder.AppendLine("\r\n) UINT;\r\nEND_TYPE");
				if (CompilerVersions.GE_V35_1 && CodegenerationForDataSource)
				{
					builder.AppendLine("{implicit off}");
				}

				return builder.ToString();
			}
		}

		/// <summary>
		/// GenerateCode closes the writer and the string writer before their content is read back
		/// as the XML fragment.
		/// </summary>
		internal string GenerateCode(List<List<string>> codeTables)
		{
			StringWriter output = null;
			XmlTextWriter writer = null;
			try
			{
				output = new StringWriter();
				writer = new XmlTextWriter(output);

				writer.WriteStartElement("data-type");
				writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.AlarmIDEnumGuid.ToString());
				writer.WriteAttributeString("name", EnumName);
				writer.WriteStartElement("interface");
				writer.WriteString(Utils.AttributeNoPrecompileChecks);
				writer.WriteRaw(EnumDeclaration);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			finally
			{
				if (writer != null)
					writer.Close();
				if (output != null)
					output.Close();
			}

			return output.ToString();
		}
    }
}
