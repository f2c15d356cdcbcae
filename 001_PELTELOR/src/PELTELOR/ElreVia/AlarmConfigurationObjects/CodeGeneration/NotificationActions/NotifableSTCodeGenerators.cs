using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>
    /// Generates the function block of a notification action of an alarm class: it implements the
    /// library's alarm notifiable and does the action in its method Notify. The identifiers of the
    /// block and method are derived from the class name and the action's unique ID, so they stay the
    /// same from one code generation to the next.
    /// </summary>
    internal abstract class NotifableSTCodeGenerator : IAlarmNotifableSTCodeGenerator
    {
        /// <summary>
        /// Input to both name-based GUIDs made in GenerateCode, together with a parent ID and a
        /// name.
        /// </summary>
        private static readonly Guid GUID_NAMESPACE = new Guid("{1F6B3A8D-5C2E-4E90-B7A1-D4C8E2F05B36}");
        private const string METHOD_NOTIFY = "Notify";

        private readonly string _stMessageGuidPragma;
        private readonly string _stUniqueID;
        private readonly string _stAlarmClassName;

        protected NotifableSTCodeGenerator(IAlarmNotificationAction action, int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
        {
            _stMessageGuidPragma = stMessageGuidPragma;
            _stUniqueID = stUniqueID;
            _stAlarmClassName = stAlarmClassName;
        }

        public string FbName
        {
            // Joins the prefix, class name, "_Notifiable" and unique ID with no separators: class
            // "Cls" with ID "7" gives the prefix followed by "Cls_Notifiable7".
            get { return string.Format("{0}{1}_Notifiable{2}", Constants.GEN_IDENTIFIER_PREFIX, _stAlarmClassName, _stUniqueID); }
        }

        public string GetInstanceName(int iIndex)
        {
            // Depends only on the index, not on the block: index 3 gives "gen_Notifiable3", so
            // instances declared in one scope need different indexes.
            return string.Format("gen_Notifiable{0}", iIndex);
        }

        /// <summary>The statements of Notify.</summary>
        protected abstract string NotifyImplementation { get; }

        public string GenerateCode(List<List<string>> codeTables)
        {
            // The block's ID comes from the namespace GUID with an empty parent and FbName. The
            // Notify ID below uses this ID as its parent, which ties the method to its block.
            Guid pouGuid = GuidHelper.CreateNameBasedGuid(GUID_NAMESPACE, Guid.Empty, FbName);
            System.IO.StringWriter sw = new System.IO.StringWriter();
            // Disposing the writer at the end of the using block flushes everything into sw, so sw
            // is read only afterwards; StringWriter.ToString still works once the writer is
            // closed.
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id", pouGuid.ToString());
                writer.WriteAttributeString("name", FbName);
                writer.WriteStartElement("interface");
                // WriteString escapes XML special characters, but WriteRaw below writes the
                // declaration unescaped, so that text must already be valid inside the element.
                writer.WriteString(Utils.AttributeNoPrecompileChecks);
                writer.WriteRaw(string.Format("{0}FUNCTION_BLOCK {1} IMPLEMENTS {2}IAlarmNotifiable\r\n", _stMessageGuidPragma, FbName, Constants.NAMESPACE));
                writer.WriteEndElement();
                writer.WriteElementString("body", string.Empty);
                writer.WriteEndElement();

                // Written as a sibling of pou rather than nested in it; pou-id links the method
                // back to the block.
                writer.WriteStartElement("method");
                writer.WriteAttributeString("id", GuidHelper.CreateNameBasedGuid(GUID_NAMESPACE, pouGuid, METHOD_NOTIFY).ToString());
                writer.WriteAttributeString("pou-id", pouGuid.ToString());
                writer.WriteAttributeString("name", METHOD_NOTIFY);
                writer.WriteStartElement("interface");
                writer.WriteRaw(string.Format("{0}METHOD {1}\r\nVAR_INPUT\r\n\titfAlarm : {2}IAlarm;\r\nEND_VAR\r\n", _stMessageGuidPragma, METHOD_NOTIFY, Constants.NAMESPACE));
                writer.WriteEndElement();
                // Runs while the method element is still open, so whatever it writes through
                // writer lands inside it.
                Utils.AddMethodImplementation(_stMessageGuidPragma + NotifyImplementation, writer, codeTables);
                writer.WriteEndElement();
            }
            return sw.ToString();
        }
    }

    internal sealed class VariableNotifableSTCodeGenerator : NotifableSTCodeGenerator
    {
        private readonly VariableNotifiable _notifiable;

        internal VariableNotifableSTCodeGenerator(VariableNotifiable notifiable, IAlarmNotificationAction action, int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
            : base(action, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _notifiable = notifiable;
        }

        protected override string NotifyImplementation
        {
            get { return string.Format("{0} := TRUE;", _notifiable.Variable); }
        }
    }

    internal sealed class CallNotifableSTCodeGenerator : NotifableSTCodeGenerator
    {
        private readonly CallNotifiable _notifiable;

        internal CallNotifableSTCodeGenerator(CallNotifiable notifiable, IAlarmNotificationAction action, int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
            : base(action, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _notifiable = notifiable;
        }

        protected override string NotifyImplementation
        {
            // Passes the alarm on under the same input name itfAlarm, so the called block needs an
            // input of that name.
            get { return string.Format("{0}(itfAlarm := itfAlarm);", _notifiable.Call); }
        }
    }

    internal sealed class ExecuteNotifableSTCodeGenerator : NotifableSTCodeGenerator
    {
        private readonly ExecuteNotifiable _notifiable;

        internal ExecuteNotifableSTCodeGenerator(ExecuteNotifiable notifiable, IAlarmNotificationAction action, int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
            : base(action, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName)
        {
            _notifiable = notifiable;
        }

        protected override string NotifyImplementation
        {
            // Escapes the command for a single-quoted IEC string literal: "$" becomes "$$" first,
            // then "'" becomes "$'", so the dollar added by the second step is not doubled. The
            // command it's $5 gives ExecuteCommand('it$'s $$5').
            get { return string.Format("{0}ExecuteCommand('{1}');", Constants.NAMESPACE, _notifiable.Command.Replace("$", "$$").Replace("'", "$'")); }
        }
    }
}
