using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Pieces of the generated code that the generators share: method bodies, the pragmas that tie
    /// a compiler message to a field of an editor, and attributes.
    /// </summary>
    internal static class Utils
    {
        private static readonly EditorPositionCalculator s_editorPositionCalculator = new EditorPositionCalculator();

        internal static EditorPositionCalculator EditorPositionCalculator
        {
            get { return s_editorPositionCalculator; }
        }

        /// <summary>
        /// The body of a method in the language model; the code tables are handed on to keep the
        /// signature of all generators alike.
        /// </summary>
        internal static void AddMethodImplementation(string stImplementation, XmlWriter writer, List<List<string>> codeTables)
        {
            writer.WriteElementString("body", stImplementation);
        }

        /// <summary>
        /// The pragma that makes the compiler report the messages of the following code at the
        /// editor position.
        /// </summary>
        internal static string GetErrorPositionPragma(EditorPosition position)
        {
            return string.Format("{{errorposition {0}}}", (long)position);
        }

        /// <summary>
        /// The position of the alarm's cell in the given column of the alarm table of its group.
        /// </summary>
        internal static string GetErrorPositionPragma(IAlarm alarm, AlarmProperty column)
        {
            int nColumn = APEnvironment.AlarmTableColumns.GetColumnIndex(column);
            EditorPosition position = ((IEditorPositionCalculator)s_editorPositionCalculator).CalculateEditorPosition(
                EmbeddedSubelement.AlarmConfiguration_Alarms, alarm.ID == null ? 0 : alarm.ID.GetHashCode(), (byte)nColumn);
            return GetErrorPositionPragma(EditorPosition.ErrorPositionTypeCompiler | position);
        }

        /// <summary>An error the precompile check reports.</summary>
        internal static string GetPrecompileErrorPragma(string stMessage)
        {
            return string.Format("{{error '{0}'}}", MaskIecString(stMessage));
        }

        /// <summary>An error reported when the code is compiled.</summary>
        internal static string GetCompileErrorPragma(string stMessage)
        {
            return string.Format("{{error '{0}' show_compile}}", MaskIecString(stMessage));
        }

        /// <summary>A warning reported when the code is compiled.</summary>
        internal static string GetCompileWarningPragma(string stMessage)
        {
            return string.Format("{{warning '{0}' show_compile}}", MaskIecString(stMessage));
        }

        internal static string AttributeNoPrecompileChecks
        {
            get { return string.Format("{{attribute '{0}'}}\n", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS); }
        }

        /// <summary>
        /// Marks generated declarations from compiler version 3.5 SP4 on; earlier versions know no
        /// such attribute.
        /// </summary>
        internal static string AttributeGeneratedIfNecessary
        {
            get { return CompilerVersions.GE_V35_4 ? "{attribute 'generated'}\n" : string.Empty; }
        }

        /// <summary>
        /// The greatest number of latch variables of the alarms.
        /// </summary>
        internal static int GetCountLatchVariables(IAlarm[] alarms)
        {
            int nCount = 0;
            if (alarms != null)
            {
                foreach (IAlarm alarm in alarms)
                {
                    IAlarm3 alarm3 = alarm as IAlarm3;
                    int n = alarm3 != null ? alarm3.CountLatchVariables : 2;
                    if (n > nCount)
                        nCount = n;
                }
            }
            return nCount;
        }

        private static string MaskIecString(string st)
        {
            return (st ?? string.Empty).Replace("$", "$$").Replace("'", "$'");
        }
    }
}
