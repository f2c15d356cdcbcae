/*
 * Supplies the icon, provider name and HTML help for the input assistant entries of the generated
 * alarm group ID enum. Help for the enum itself is the same fixed localized page whatever item is
 * asked for. Help for a member is built only for items starting with "ID_", with the rest of the
 * name placed into the localized text; any other item gets null.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Class to provide Input Assistant functionality for Alarm Enum IdString generated enums.
	/// </summary>
    [TypeGuid("{BE10C9AB-C8D2-477E-840E-881BB4FC7A45}")]
    sealed class AlarmGroupEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider
    {
        #region IGeneratedCodeInputAssistantItemProvider Members

        public Icon SmallIcon
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(
                    this.GetType(), "_3S.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico");
            }
        }

        public string GetHtmlDocumentation(string stItem)
        {
			// The page does not depend on stItem, so every enum this provider serves shows
			// identical text.
			return @"<html>
<body>
<font face='Tahoma, Arial' size='-1'>
" + Strings.AlarmGroupEnumInputAssistantItemProviderHtmlDocu_Text + @"<br><br>
</font>
<span style=""font-family: monospace;"">AlarmManager.g_AlarmHandler.RaiseEvent<br><br>
</span>

<font face='Tahoma, Arial' size='-1'>
" + Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text + @"<br><br>
</font>
</body>
</html>
";
        }

        #endregion

        #region IEmbeddedItemProvider Members

        public string Provider
        {
            get { return Strings.AlarmConfigurationProvider; }
        }

        public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(
                this.GetType(), "_3S.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
        }

        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            string stHtmlDocumentation = null;
			// with prefix "ID_" it's an alarmgroup
            if (stItem.StartsWith("ID_"))
            {
                // Substring(3) removes "ID_", so ID_Pumps becomes Pumps, matching the form that
                // AlarmGroupEnumGenerator emits. The placeholder ID_NoAlarmGroups likewise yields
                // NoAlarmGroups.
                string stObjectName = stItem.Substring(3);
                stHtmlDocumentation = String.Format(@"<html><body><font face='Tahoma, Arial' size='-1'>" + Strings.AlarmGroupEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text + @"</font></body></html>", stObjectName);
            }
            return stHtmlDocumentation;
        }
        #endregion
    }
}
