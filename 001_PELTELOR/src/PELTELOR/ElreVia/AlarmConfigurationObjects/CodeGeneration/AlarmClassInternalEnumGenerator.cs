/*
 * Builds the XML "data-type" element that declares an enumeration mapping each alarm class name to
 * its internal ID as a UDINT value. GenerateCode opens the element, stamps it with the
 * configuration's class enum GUID and EnumName, and copies the text from EnumDeclaration unchanged
 * into an "interface" child. EnumDeclaration in turn builds on EnumName and GetEnumMemberName.
 * Because both GenerateCode and the declaration read EnumName, the element's name attribute and
 * the TYPE name agree. Both follow the inherited CodegenerationForDataSource flag.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class AlarmClassInternalEnumGenerator : AbstractEnumGenerator
    {
        private AlarmConfigurationObject _alarmConfigurationObject;
        /// <summary>
        /// Source of the enum members. It may be null, and entries that are not IAlarmClassObject2
        /// contribute nothing.
        /// </summary>
        private IAlarmClassObject[] _alarmClasses;

        internal AlarmClassInternalEnumGenerator(AlarmConfigurationObject alarmConfigurationObject, IAlarmClassObject[] alarmClasses, string stPrefix)
            : base(alarmConfigurationObject, stPrefix)
        {
            _alarmConfigurationObject = alarmConfigurationObject;
            _alarmClasses = alarmClasses;
        }

        /// <summary>
        /// With CodegenerationForDataSource set, the application name is embedded: "App1" gives
        /// "Alm_App1_AlarmConfiguration_Alarmclass_InternalIDs". Otherwise the fixed name is
        /// returned.
        /// </summary>
        internal string EnumName
        {
            get
            {
                string stEnumName = "Alm_AlarmConfiguration_Alarmclass_InternalIDs";

                if (true == CodegenerationForDataSource)
                {
                    stEnumName = String.Format("Alm_{0}_AlarmConfiguration_Alarmclass_InternalIDs", FullyQualifiedApplicationName);
                }

                return stEnumName;
            }
        }


        /// <summary>
        /// A class object named "Warning" becomes "ID_Warning". The input assistant provider for
        /// this enum strips the same "ID_" prefix again.
        /// </summary>
        internal string GetEnumMemberName(IAlarmClassObject alarmClass)
        {
            return String.Format("ID_{0}", alarmClass.MetaObject.Name);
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

                sbDeclarations.AppendLine(
                    String.Format(
@"{0}{{attribute 'qualified_only'}}{3}
{2}
TYPE {1}:
(",
            _alarmConfigurationObject.MessageGuidPragma,
            EnumName,
            GetEnumIdentifyingAttribute("57FD3019-C8EE-47A1-8E78-A63528DEB35F"),
            Utils.AttributeGeneratedIfNecessary));

                bool bHasMembers = false;

                if (null != _alarmClasses)
                {
                    // Used as a set of IDs already emitted. Only the first class with a given
                    // InternalID becomes a member, so two classes sharing ID 5 yield one entry
                    // named after the earlier one.
                    Dictionary<UInt32, object> dicKnownIDs = new Dictionary<UInt32, object>();

                    for (int nIndex = 0; nIndex < _alarmClasses.Length; nIndex++)
                    {
                        IAlarmClassObject2 alarmClass = _alarmClasses[nIndex] as IAlarmClassObject2;

                        if ((null != alarmClass) && (!dicKnownIDs.ContainsKey(alarmClass.InternalID)))
                        {
                            dicKnownIDs.Add(alarmClass.InternalID, null);

                            // The comma depends on whether a member was already written, so skipped
                            // classes do not cause a comma before the first member.
                            if (bHasMembers)
                            {
                                sbDeclarations.Append(",");
                            }

                            sbDeclarations.AppendLine(String.Format("{0} := {1}", GetEnumMemberName(_alarmClasses[nIndex]), alarmClass.InternalID));

                            bHasMembers = true;
                        }
                    }
                }

                // A null array, an empty one, or one with no usable classes gets the single
                // placeholder member. This keeps the TYPE from having an empty value list.
                if (!bHasMembers)
                {
                    sbDeclarations.AppendLine("ID_NoAlarmClasses");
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
        /// Generates XML code for the enum type that contains the alarmclass internal IDs.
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
                // Closing this writer in the finally block flushes the XML into the StringWriter's
                // buffer, which ToString still returns after Close.
                textWriter = new XmlTextWriter(stringWriter);
                textWriter.WriteStartElement("data-type");
                textWriter.WriteAttributeString("id", _alarmConfigurationObject.LanguageModelData.AlarmclassInternalIDEnumGuid.ToString());
                textWriter.WriteAttributeString("name", EnumName);

                textWriter.WriteStartElement("interface");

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
