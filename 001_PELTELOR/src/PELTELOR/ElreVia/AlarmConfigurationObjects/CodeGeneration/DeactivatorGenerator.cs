/*
 * Produces, for one alarm group, the text of a deactivator block and its IsAlarmDeactivated
 * method. The method returns, for a given alarm ID, the value of that alarm's deactivation
 * expression. The CASE body is built from the group's alarms on first read and then cached, and
 * both ContainsCode and GenerateCode use that cache. This instance therefore never sees alarm
 * changes made after that first read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Generates a function block that tells, per alarm ID, whether the alarm's deactivation
    /// expression holds; alarms without one are never deactivated by it.
    /// </summary>
    internal sealed class DeactivatorGenerator : OriginalDataSourceTypeGenerator
    {
        private const string METHOD_IS_ALARM_DEACTIVATED = "IsAlarmDeactivated";

        private AlarmGroupObject _alarmGroupObject;
        private AlarmEnumGenerator _alarmEnumGenerator;
        private string _stMethodImplementation;

        internal DeactivatorGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;
        }

        internal bool ContainsCode
        {
            // Reading this builds and caches the method body the first time.
            get { return !string.IsNullOrEmpty(MethodImplementation); }
        }

        internal string DeactivatorFbName
        {
            // For a group named Motor this gives __Alm_Motor_Deactivator.
            get { return string.Format("{0}{1}_Deactivator", "__Alm_", _alarmGroupObject.MetaObject.Name); }
        }

        /// <summary>
        /// One CASE branch per alarm with a deactivation expression; empty when no alarm has one.
        /// </summary>
        private string MethodImplementation
        {
            get
            {
                // null means not built yet; an empty string is a valid cached result, so the test
                // is for null rather than for emptiness.
                if (_stMethodImplementation == null)
                {
                    StringBuilder sb = new StringBuilder();
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    // A null alarm list is treated like an empty one and gives an empty body.
                    if (alarms != null)
                    {
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            if (string.IsNullOrEmpty(alarms[i].Deactivation))
                                continue;
                            sb.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmID));
                            // The case label is the enum generator's type name and member name for
                            // this alarm's ID, followed by a colon.
                            sb.AppendLine(string.Format("{0}.{1} : ", _alarmEnumGenerator.EnumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                            // The expression is inserted as written and assigned to the method
                            // name, which in Structured Text sets the method's return value.
                            sb.AppendFormat("\t{0}\r\n\t{1} := {2};\r\n", _alarmGroupObject.MessageGuidPragma, METHOD_IS_ALARM_DEACTIVATED, alarms[i].Deactivation);
                        }
                    }
                    // With no branches no CASE is emitted at all, and the resulting empty string
                    // is what makes ContainsCode false.
                    _stMethodImplementation = sb.Length == 0 ? string.Empty : string.Format("CASE uiID OF\r\n{0}END_CASE;\r\n", sb);
                }
                return _stMethodImplementation;
            }
        }

        internal string GenerateCode(List<List<string>> codeTables)
        {
            // Checked first, so a group without any deactivation expression produces no XML.
            if (!ContainsCode)
                return string.Empty;
            System.IO.StringWriter sw = new System.IO.StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                writer.WriteAttributeString("name", DeactivatorFbName);
                writer.WriteStartElement("interface");
                // Written as escaped text ahead of the raw declaration; the attribute string comes
                // from the base class.
                writer.WriteString(DataSourceHiddenItemAttribute);
                writer.WriteString(Utils.AttributeNoPrecompileChecks);
                writer.WriteRaw(string.Format("{0}\r\n{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IDeactivator\r\n",
                    OriginalDataSourceTypeAttribute, _alarmGroupObject.MessageGuidPragma, DeactivatorFbName, "AlarmManager."));
                writer.WriteEndElement();
                writer.WriteElementString("body", string.Empty);
                writer.WriteEndElement();

                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodIsAlarmDeactivatedGuid.ToString());
                // Repeats the block's id, which attaches this method element to the block written
                // above it.
                writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                writer.WriteAttributeString("name", METHOD_IS_ALARM_DEACTIVATED);
                writer.WriteStartElement("interface");
                writer.WriteRaw(string.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tuiID\t: {2}ALARM_ID;\r\nEND_VAR\r\n",
                    _alarmGroupObject.MessageGuidPragma, METHOD_IS_ALARM_DEACTIVATED, "AlarmManager."));
                writer.WriteEndElement();
                // Passes codeTables on unchanged from the caller to AddMethodImplementation
                // together with the cached body.
                Utils.AddMethodImplementation(MethodImplementation, writer, codeTables);
                writer.WriteEndElement();
            }
            return sw.ToString();
        }
    }
}
