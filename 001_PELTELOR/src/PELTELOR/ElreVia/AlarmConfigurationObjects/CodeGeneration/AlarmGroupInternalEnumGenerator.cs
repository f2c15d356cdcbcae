using System;
using PELTELOR.ElreVia.Core;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class AlarmGroupInternalEnumGenerator : AbstractEnumGenerator
    {
        private AlarmConfigurationObject _alarmConfigurationObject;
        /// <summary>
        /// Source of the enum members, which may be null. Unlike the class generator, every entry
        /// is used directly, without a type filter.
        /// </summary>
        private AlarmGroupObject[] _alarmGroups;

        internal AlarmGroupInternalEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, AlarmGroupObject[] alarmGroups, string stPrefix)
            : base(alarmConfigurationObject, stPrefix)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmGroups = alarmGroups;
        }

        internal string EnumName
        {
            get
            {
                string stEnumName = "Alm_AlarmConfiguration_Alarmgroup_InternalIDs";

                if (true == CodegenerationForDataSource)
                {
                    stEnumName = String.Format("Alm_{0}_AlarmConfiguration_Alarmgroup_InternalIDs", FullyQualifiedApplicationName);
                }

                return stEnumName;
            }
        }

        /// <summary>
        /// A group named "Motors" gives "ID_Motors". The group input assistant provider strips the
        /// same "ID_" prefix.
        /// </summary>
        internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
        {
            return String.Format("ID_{0}", alarmGroup.MetaObject.Name);
        }

        private string EnumDeclaration
        {
            get
            {
                StringBuilder sbDeclarations = new StringBuilder();

                if (true == CodegenerationForDataSource)
                {
                    sbDeclarations.AppendLine("{implicit on}");
                }

                // The GUID string passed here is the same one as the TypeGuid on
                // AlarmGroupInternalEnumInputAssistantItemProvider.
                sbDeclarations.AppendLine(
                    String.Format(
@"{0}{{attribute 'qualified_only'}}{3}
{2}
TYPE {1}:
(",
            _alarmConfigurationObject.MessageGuidPragma,
            EnumName,
            GetEnumIdentifyingAttribute("0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6"),
            Utils.AttributeGeneratedIfNecessary));

                bool bHasMembers = false;

                if (null != _alarmGroups)
                {
                    // Set of IDs already written. A later group with an already seen InternalID is
                    // skipped, so the first group with each ID names the member.
                    Dictionary<UInt32, object> dicKnownIDs = new Dictionary<UInt32, object>();

                    for (int nIndex = 0; nIndex < _alarmGroups.Length; nIndex++)
                    {
                        if (!dicKnownIDs.ContainsKey(_alarmGroups[nIndex].InternalID))
                        {
                            dicKnownIDs.Add(_alarmGroups[nIndex].InternalID, null);

                            // Index 0 is always written because the set is still empty, so any
                            // later member that is written follows it and needs a leading comma.
                            // For IDs [2, 2, 9], index 1 is skipped and the text reads "ID_A := 2"
                            // then ",ID_C := 9".
                            if (0 < nIndex)
                            {
                                sbDeclarations.Append(",");
                            }

                            sbDeclarations.AppendLine(String.Format("{0} := {1}", GetEnumMemberName(_alarmGroups[nIndex]), _alarmGroups[nIndex].InternalID));

                            bHasMembers = true;
                        }
                    }
                }

                // A null or empty group array gets a placeholder member so the value list is never
                // empty.
                if (!bHasMembers)
                {
                    sbDeclarations.AppendLine("ID_NoAlarmGroups");
                }

                sbDeclarations.AppendLine(
@"
) UDINT;
END_TYPE"
                );

                if (true == CodegenerationForDataSource)
                {
                    sbDeclarations.AppendLine("{implicit off}");
                }

                return sbDeclarations.ToString();
            }
        }

        /// <summary>
        /// Generates XML code for the enum type that contains the alarmgroup internal IDs.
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
                // Closing the XmlTextWriter in finally flushes into the StringWriter, whose buffer
                // ToString still returns after Close.
                textWriter = new XmlTextWriter(stringWriter);
                textWriter.WriteStartElement("data-type");
                textWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmgroupInternalIDEnumGuid.ToString());
                textWriter.WriteAttributeString("name", EnumName);

                textWriter.WriteStartElement("interface");

                // The declaration is inserted unescaped, so the Structured Text keeps its braces
                // and assignments as written.
                textWriter.WriteRaw(EnumDeclaration);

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
