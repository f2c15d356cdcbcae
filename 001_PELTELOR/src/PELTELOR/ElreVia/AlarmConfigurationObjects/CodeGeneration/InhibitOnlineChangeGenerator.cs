/*
 * Emits the XML "pou" element for a function block named after one alarm group. The element is
 * marked inhibit-online-change="true" and carries the group's InhibitOnlineChangeGuid as its id.
 * GenerateCode writes the interface first: the hidden-item and no-precompile attributes, then the
 * raw Structured Text from InhibitOnlineChangeFbDeclaration. An empty body follows. The
 * declaration's only input holds the group's latch variable count, which it reads from the group's
 * Alarms.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class InhibitOnlineChangeGenerator : OriginalDataSourceTypeGenerator
    {
        private AlarmGroupObject _alarmGroupObject;

        internal InhibitOnlineChangeGenerator(AlarmGroupObject alarmGroupObject)
        {
            _alarmGroupObject = alarmGroupObject;
        }

        /// <summary>
        /// A group named "Motor" gives "__Alm_Motor_InhibitOnlineChange".
        /// </summary>
        internal string InhibitOnlineChangeFbName
        {
            get
            {
                return String.Format("{0}{1}_InhibitOnlineChange", "__Alm_", _alarmGroupObject.MetaObject.Name);
            }
        }

        private string InhibitOnlineChangeFbDeclaration
        {
            get
            {
                // The count is narrowed to byte. In the default unchecked context a value above
                // 255 keeps only its low eight bits, so 300 becomes 44.
                byte byNumberOfLatchVariables = (byte)Utils.GetCountLatchVariables(_alarmGroupObject.Alarms);

                return String.Format(
@"
{{implicit on}}
{0}
{1}FUNCTION_BLOCK {2}
{{implicit off}}
VAR_INPUT
	m_byNumberOfLatchVariables : BYTE := {3};
END_VAR
",
                        OriginalDataSourceTypeAttribute,
                        _alarmGroupObject.MessageGuidPragma,
                        InhibitOnlineChangeFbName,
                        byNumberOfLatchVariables);

            }
        }


        /// <summary>
        /// Generates XML code for the function block that inhibits online changes of the alarm group.
        /// </summary>
        /// <param name="codeTables">the text lists</param>
        /// <returns>The generated XML code as string.</returns>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            StringWriter stringWriter = null;
            XmlTextWriter textWriter = null;

            try
            {
                stringWriter = new StringWriter();
                textWriter = new XmlTextWriter(stringWriter);
                textWriter.WriteStartElement("pou");
                textWriter.WriteAttributeString("inhibit-online-change", System.Xml.XmlConvert.ToString(true));
                textWriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.InhibitOnlineChangeGuid.ToString());
                textWriter.WriteAttributeString("name", InhibitOnlineChangeFbName);

                textWriter.WriteStartElement("interface");
                // WriteString escapes these attribute strings for XML, whereas WriteRaw below
                // inserts the declaration verbatim.
                textWriter.WriteString(DataSourceHiddenItemAttribute);
                textWriter.WriteString(Utils.AttributeNoPrecompileChecks);
                textWriter.WriteRaw(InhibitOnlineChangeFbDeclaration);
                textWriter.WriteEndElement();

                // An empty start/end pair produces an empty body element after the interface.
                textWriter.WriteStartElement("body");
                textWriter.WriteEndElement();

                textWriter.WriteEndElement();
            }
            finally
            {
                if (textWriter != null)
                    textWriter.Close();

                if (stringWriter != null)
                    stringWriter.Close();
            }

            return stringWriter.ToString();
        }
    }
}
