/*
 * Supplies the input assistant with icons and HTML help for the generated alarm group internal ID
 * enumeration. Its TypeGuid is the same string the group enum generator passes to
 * GetEnumIdentifyingAttribute. GetHtmlDocumentation wraps one resource text for the whole type and
 * ignores stItem, while the embedded-item methods describe single members.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    [TypeGuid("{0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6}")]
    internal sealed class AlarmGroupInternalEnumInputAssistantItemProvider : PELTELOR.ElreVia.InputAssistant.IGeneratedCodeInputAssistantItemProvider
    {
        #region IGeneratedCodeInputAssistantItemProvider Members

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
            }
        }

        public string GetHtmlDocumentation(string stItem)
        {
            return "<html>\r\n<body>\r\n<font face='Tahoma, Arial' size='-1'>\r\n"
                + Strings.AlarmGroupInternalEnumInputAssistantItemProviderHtmlDocu_Text
                + "<br><br>\r\n</font>\r\n</body>\r\n</html>\r\n";
        }

        public string Provider { get { return Strings.AlarmConfigurationProvider; } }

        #endregion

        #region IInputAssistantItemProvider Members

        public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
        }

        /// <summary>
        /// Items starting with "ID_" have the prefix removed: "ID_Motors" passes "Motors" as
        /// argument {0} to String.Format over the resource text. Items without the prefix return
        /// null. "ID_NoAlarmGroups" is treated like any other member and yields "NoAlarmGroups".
        /// </summary>
        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            const string stPrefix = "ID_";
            string stDescription = null;

            if (stItem.StartsWith(stPrefix))
            {
                string stAlarmGroupName = stItem.Substring(stPrefix.Length);

                stDescription = String.Format("<html><body><font face='Tahoma, Arial' size='-1'>"
                                              + Strings.AlarmGroupInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text
                                              + "</font></body></html>", stAlarmGroupName);
            }

            return stDescription;
        }

        #endregion
    }
}
