/*
 * Produces, for one alarm group, an expression evaluator block with two methods, Evaluate and
 * EvaluateWithHysteresis, each a CASE over alarm IDs. Only alarms whose observation is an
 * AreaObservation get a branch. The two bodies are built lazily and cached separately.
 * ContainsCode checks only the Evaluate body, which is enough because both bodies get branches for
 * exactly the same alarms. GenerateCode writes the block and then both methods, each linked to the
 * block through its pou-id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Generates a function block that evaluates, per alarm ID, the condition of an alarm whose
    /// observation is a range observation: Evaluate gives the plain condition, EvaluateWithHysteresis
    /// the condition widened by the hysteresis where one is set.
    /// </summary>
    internal sealed class ExpressionEvaluatorGenerator : OriginalDataSourceTypeGenerator
    {
        private const string METHOD_EVALUATE = "Evaluate";
        private const string METHOD_EVALUATE_WITH_HYSTERESIS = "EvaluateWithHysteresis";

        private AlarmGroupObject _alarmGroupObject;
        private AlarmEnumGenerator _alarmEnumGenerator;
        private string _stMethodEvaluateImplementation;
        private string _stMethodEvaluateWithHysteresisImplementation;

        internal ExpressionEvaluatorGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;
        }

        internal bool ContainsCode
        {
            get { return !string.IsNullOrEmpty(MethodEvaluateImplementation); }
        }

        internal string ExpressionEvaluatorFbName
        {
            // For a group named Motor this gives __Alm_Motor_ExpressionEvaluator.
            get { return string.Format("{0}{1}_ExpressionEvaluator", "__Alm_", _alarmGroupObject.MetaObject.Name); }
        }

        private string MethodEvaluateImplementation
        {
            get
            {
                // null means not built yet; an empty string is also cached, so the body is built
                // at most once.
                if (_stMethodEvaluateImplementation == null)
                    _stMethodEvaluateImplementation = BuildImplementation(METHOD_EVALUATE, false);
                return _stMethodEvaluateImplementation;
            }
        }

        private string MethodEvaluateWithHysteresisImplementation
        {
            get
            {
                if (_stMethodEvaluateWithHysteresisImplementation == null)
                    _stMethodEvaluateWithHysteresisImplementation = BuildImplementation(METHOD_EVALUATE_WITH_HYSTERESIS, true);
                return _stMethodEvaluateWithHysteresisImplementation;
            }
        }

        /// <summary>
        /// One CASE branch per alarm with a range observation; an incomplete observation gives a
        /// precompile error at its missing field instead. Empty when no alarm has one.
        /// </summary>
        private string BuildImplementation(string stMethodName, bool bWithHysteresis)
        {
            IAlarm[] alarms = _alarmGroupObject.Alarms;
            StringBuilder sb = new StringBuilder();
            if (alarms != null)
            {
                for (int i = 0; i < alarms.Length; i++)
                {
                    // The as cast turns every other observation type into null, so those alarms
                    // are skipped without an exception.
                    AreaObservation observation = alarms[i].ObservationType as AreaObservation;
                    if (observation == null)
                        continue;
                    // Points at the alarm's Details cell: the row key is the hash code of the
                    // alarm ID, and the column is the index of Details cast to byte.
                    EditorPosition tablePosition = ((IEditorPositionCalculator)Utils.EditorPositionCalculator).CalculateEditorPosition(
                        EmbeddedSubelement.AlarmConfiguration_Alarms, alarms[i].ID.GetHashCode(), (byte)APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Details));
                    sb.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.AlarmID));
                    sb.AppendLine(string.Format("{0}.{1} : ", _alarmEnumGenerator.EnumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                    try
                    {
                        string stCondition = null;
                        // The hysteresis expression is tried first; a null result falls back to
                        // the plain expression, so without a hysteresis both methods get the same
                        // condition.
                        if (bWithHysteresis)
                            stCondition = observation.GetHysteresisConsideringExpression(_alarmGroupObject.MessageGuidPragma, tablePosition);
                        if (stCondition == null)
                            stCondition = observation.GetLanguageModelContribution(_alarmGroupObject.MessageGuidPragma, tablePosition);
                        sb.AppendFormat("\t{0} := {1};\r\n", stMethodName, stCondition);
                    }
                    catch (IncompleteConfigurationException iccEx)
                    {
                        sb.Append(_alarmGroupObject.MessageGuidPragma);
                        // Combines with | the compiler error type, the Details cell position and
                        // the position inside the observation that the exception carries.
                        sb.Append(Utils.GetErrorPositionPragma(EditorPosition.ErrorPositionTypeCompiler | tablePosition | iccEx.EditorPosition));
                        sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
                    }
                }
            }
            // No area observation in the group gives an empty body and no CASE statement.
            if (sb.Length == 0)
                return string.Empty;
            return string.Format("CASE uiID OF\r\n{0}END_CASE;\r\n", sb);
        }

        private string FbDeclaration
        {
            get
            {
                return string.Format("{0}\r\n{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IExpressionEvaluator\r\n",
                    OriginalDataSourceTypeAttribute, _alarmGroupObject.MessageGuidPragma, ExpressionEvaluatorFbName, "AlarmManager.");
            }
        }

        private string GetMethodDeclaration(string stMethodName)
        {
            // Both methods share this declaration: a BOOL result and one input uiID of type
            // AlarmManager.ALARM_ID, which the CASE bodies switch on.
            return string.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tuiID\t: {2}ALARM_ID;\r\nEND_VAR\r\n",
                _alarmGroupObject.MessageGuidPragma, stMethodName, "AlarmManager.");
        }

        /// <summary>
        /// The block and its two methods as sibling elements of the language model, empty when no
        /// alarm has a range observation.
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            if (!ContainsCode)
                return string.Empty;
            System.IO.StringWriter sw = new System.IO.StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.ExpressionEvaluatorGuid.ToString());
                writer.WriteAttributeString("name", ExpressionEvaluatorFbName);
                writer.WriteStartElement("interface");
                writer.WriteString(DataSourceHiddenItemAttribute);
                writer.WriteString(Utils.AttributeNoPrecompileChecks);
                writer.WriteRaw(FbDeclaration);
                writer.WriteEndElement();
                writer.WriteElementString("body", string.Empty);
                writer.WriteEndElement();

                // The Evaluate body was already built by ContainsCode; the hysteresis body is
                // built on its first read in the next line.
                WriteMethod(writer, _alarmGroupObject.LanguageModelData.MethodEvaluateGuid, METHOD_EVALUATE, MethodEvaluateImplementation, codeTables);
                WriteMethod(writer, _alarmGroupObject.LanguageModelData.MethodEvaluateWithHysteresisGuid, METHOD_EVALUATE_WITH_HYSTERESIS, MethodEvaluateWithHysteresisImplementation, codeTables);
            }
            return sw.ToString();
        }

        /// <summary>
        /// Writes one method element after the block, with a pou-id that repeats the evaluator's id
        /// to attach it to that block.
        /// </summary>
        private void WriteMethod(XmlTextWriter writer, Guid methodGuid, string stMethodName, string stImplementation, List<List<string>> codeTables)
        {
            writer.WriteStartElement("method");
            writer.WriteAttributeString("id", methodGuid.ToString());
            writer.WriteAttributeString("pou-id", _alarmGroupObject.LanguageModelData.ExpressionEvaluatorGuid.ToString());
            writer.WriteAttributeString("name", stMethodName);
            writer.WriteStartElement("interface");
            writer.WriteRaw(GetMethodDeclaration(stMethodName));
            writer.WriteEndElement();
            Utils.AddMethodImplementation(stImplementation, writer, codeTables);
            writer.WriteEndElement();
        }
    }
}
