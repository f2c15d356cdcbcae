/*
 * Builds the language model text of an alarm configuration. It writes one function block with an
 * instance per alarm class and per alarm group, and a global list that holds one instance of that
 * block. GenerateCode first collects the VAR lines. It then writes both elements through an
 * XmlTextWriter into a string, and the ids come from the configuration's language model data.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Generates the block of an alarm configuration that holds an instance of each alarm class and
    /// alarm group, and the global list with its one instance, through which the groups reach the
    /// classes (AlarmConfigurationGvlName.g_Inst.instance).
    /// </summary>
    internal sealed class AlarmConfigurationSTCodeGenerator
    {
        internal const string AlarmConfigurationGvlName = "__AlarmConfiguration";
        private const string FB_NAME = "__Alm_AlarmConfiguration";

        private readonly AlarmConfigurationObject _alarmConfigurationObject;
        private readonly AlarmClassObject[] _alarmClasses;
        private readonly AlarmGroupObject[] _alarmGroups;

        internal AlarmConfigurationSTCodeGenerator(AlarmConfigurationObject alarmConfigurationObject, AlarmClassObject[] alarmClasses, AlarmGroupObject[] alarmGroups)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmClasses = alarmClasses;
            _alarmGroups = alarmGroups;
        }

        internal static string GetAlarmClassInstanceName(AlarmClassObject alarmClass)
        {
            // For a class named Warning this gives gen_Inst_Warning_AlarmClass.
            return string.Format("gen_Inst_{0}_AlarmClass", alarmClass.MetaObject.Name);
        }

        internal string GenerateCode()
        {
            StringBuilder sbInstances = new StringBuilder();
            foreach (AlarmClassObject alarmClass in _alarmClasses)
                sbInstances.AppendFormat("\t{0} : {1}{2}_AlarmClass;\r\n", GetAlarmClassInstanceName(alarmClass), Constants.GEN_IDENTIFIER_PREFIX, alarmClass.MetaObject.Name);
            foreach (AlarmGroupObject alarmGroup in _alarmGroups)
                sbInstances.AppendFormat("\t{0} : {1};\r\n", AlarmGroupSTCodeGenerator.GetAlarmGroupFbInstanceName(alarmGroup.MetaObject.Name), AlarmGroupSTCodeGenerator.GetAlarmGroupFbName(alarmGroup.MetaObject.Name, string.Empty));

            string stPragma = _alarmConfigurationObject.MessageGuidPragma;
            StringWriter sw = new StringWriter();
            // Writes two top-level elements one after the other, so the result is an XML fragment
            // without a single root element.
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.FbInstanceGuid.ToString());
                writer.WriteAttributeString("name", FB_NAME);
                writer.WriteStartElement("interface");
                // WriteString escapes this attribute text, while the WriteRaw that follows inserts
                // the declaration unescaped.
                writer.WriteString(Utils.AttributeNoPrecompileChecks);
                writer.WriteRaw(string.Format("{0}FUNCTION_BLOCK {1}\r\nVAR\r\n{2}END_VAR\r\n", stPragma, FB_NAME, sbInstances));
                writer.WriteEndElement();
                // The block gets an empty body because it only declares instances.
                writer.WriteElementString("body", string.Empty);
                writer.WriteEndElement();

                writer.WriteStartElement("global-interface");
                writer.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.GVLGuid.ToString());
                writer.WriteAttributeString("name", AlarmConfigurationGvlName);
                writer.WriteStartElement("interface");
                // The doubled braces are string.Format escapes for literal braces, giving
                // {attribute 'qualified_only'}, so the single instance is reached as
                // __AlarmConfiguration.g_Inst.
                writer.WriteString(string.Format("{0}{{attribute 'qualified_only'}}\r\nVAR_GLOBAL\r\n\tg_Inst : {1};\r\nEND_VAR\r\n", stPragma, FB_NAME));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return sw.ToString();
        }
    }
}
