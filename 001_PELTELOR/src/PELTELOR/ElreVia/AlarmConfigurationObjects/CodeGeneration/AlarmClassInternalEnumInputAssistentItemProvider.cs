/*
 * Supplies the input assistant with icons and HTML help for the generated alarm class internal ID
 * enumeration. Its TypeGuid is the same string the enum generator passes to
 * GetEnumIdentifyingAttribute. GetHtmlDocumentation describes the type as a whole and ignores
 * stItem, while the embedded-item methods describe single members.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    [TypeGuid("{57FD3019-C8EE-47A1-8E78-A63528DEB35F}")]
    internal sealed class AlarmClassInternalEnumInputAssistantItemProvider : PELTELOR.ElreVia.InputAssistant.IGeneratedCodeInputAssistantItemProvider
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
                + Strings.AlarmClassInternalEnumInputAssistantItemProviderHtmlDocu_Text
                + "<br><br>\r\n</font>\r\n</body>\r\n</html>\r\n";
        }

        public string Provider { get { return Strings.AlarmConfigurationProvider; } }

        #endregion

        #region IInputAssistantItemProvider Members

        public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassSmall.ico");
        }

        /// <summary>
        /// Only items starting with "ID_" get help. "ID_Warning" passes "Warning" as argument {0}
        /// to String.Format over the resource text, and any other item returns null. The
        /// placeholder "ID_NoAlarmClasses" is handled the same way and yields "NoAlarmClasses".
        /// </summary>
        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            const string stPrefix = "ID_";
            string stDescription = null;

            if (stItem.StartsWith(stPrefix))
            {
                string stAlarmClassName = stItem.Substring(stPrefix.Length);

                stDescription = String.Format("<html><body><font face='Tahoma, Arial' size='-1'>" 
                                              + Strings.AlarmClassInternalEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text 
                                              + "</font></body></html>", stAlarmClassName);
            }

            return stDescription;
        }

        #endregion
    }
}
