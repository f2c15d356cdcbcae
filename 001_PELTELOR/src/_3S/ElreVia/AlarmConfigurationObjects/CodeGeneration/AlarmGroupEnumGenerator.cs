/*
 * Generates a Structured Text enum with one USINT member per alarm group of an alarm
 * configuration. The enum is wrapped in a data-type XML element whose id is the configuration's
 * AlarmgroupIDEnumGuid. Members are "ID_" plus each group's object name, in array order.
 * Data-source naming and the implicit on/off wrapping follow the same rules as AlarmEnumGenerator.
 * From 3.5.1 on, a placeholder member keeps the enum from being empty.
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
    sealed class AlarmGroupEnumGenerator : AbstractEnumGenerator
    {
        private AlarmConfigurationObject _alarmConfigurationObject;
        private AlarmGroupObject[] _alarmGroups;


        internal AlarmGroupEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, AlarmGroupObject[] alarmGroups, string stPrefix)
			: base(alarmConfigurationObject, stPrefix)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmGroups = alarmGroups;
        }

		internal string EnumName
		{
			get
			{
				// Outside data-source generation the name is this constant; only the data-source
				// form varies with the device and application names.
				string stEnumName = "Alm_AlarmConfiguration_Alarmgroup_IDs";
				if (CompilerVersions.GE_V35_1 && CodegenerationForDataSource)
				{
					// result name, e.g.
					//Alm_Application_PLC_Logik_10_AlarmConfiguration_Alarmgroup_IDs
					stEnumName = string.Format("Alm_{0}_AlarmConfiguration_Alarmgroup_IDs", FullyQualifiedApplicationName);
				}
				return stEnumName;
			}
		}

        internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
        {
            return string.Format("ID_{0}", alarmGroup.MetaObject.Name);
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
				builder.AppendLine(string.Format("{0}{{attribute 'qualified_only'}}{3}\r\n{2}\r\nTYPE {1}:\r\n(", _alarmConfigurationObject.MessageGuidPragma, EnumName,
					GetEnumIdentifyingAttribute("BE10C9AB-C8D2-477E-840E-881BB4FC7A45"), Utils.AttributeGeneratedIfNecessary));

				// This flag stays false when _alarmGroups is null or empty. Then, from 3.5.1 on,
				// ID_NoAlarmGroups becomes the only member; before 3.5.1 the parentheses hold
				// nothing.
				bool bAddNothingDefined = false;	// avoid empty ENUM
				if (_alarmGroups != null)
				{
					for (int i = 0; i < _alarmGroups.Length; i++)
					{
						if (i > 0)
							builder.Append(",");	// no new line before comma (in case last line might be commented out)

						// Example: groups Pumps and Valves produce the lines ID_Pumps and
						// ,ID_Valves.
						builder.AppendLine(GetEnumMemberName(_alarmGroups[i]));
						bAddNothingDefined = true;
					}
				}
				if (CompilerVersions.GE_V35_1 && !bAddNothingDefined)
				{
					builder.AppendLine("ID_NoAlarmGroups");
				}

				builder.AppendLine("\r\n) USINT;\r\nEND_TYPE");
				if (CompilerVersions.GE_V35_1 && CodegenerationForDataSource)
				{
					builder.AppendLine("{implicit off}");
				}

				return builder.ToString();
			}
		}

		/// <summary>
		/// Unlike the alarm enum, nothing is written into the interface element before the raw
		/// declaration.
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
				writer.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmgroupIDEnumGuid.ToString());
				writer.WriteAttributeString("name", EnumName);
				writer.WriteStartElement("interface");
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
