/*
 * Supplies the icon, provider name and HTML help for the input assistant entries of the generated
 * alarm ID enums. Help for an enum is built only when its name parses as Alm_, then a group part,
 * then _Alarm_IDs. Help for a member is built only when the member starts with "ID_" and its
 * parent enum parses. In every other case the documentation methods return null.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Class to provide Input Assistant functionality for Alarm IdString generated enums.
	/// </summary>
	[TypeGuid("{43FE0B64-671E-4699-A719-A163A9383E89}")]
	sealed class AlarmEnumInputAssistantItemProvider : IGeneratedCodeInputAssistantItemProvider
	{
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
					this.GetType(), "_3S.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupSmall.ico");
			}
		}

		public string GetHtmlDocumentation(string stItem)
		{
			string stHtmlDocumentationTodo = null;

			string stAlarmGroupName = GetAlarmGroupName(stItem);
			if (!String.IsNullOrEmpty(stAlarmGroupName))
			{
				// The group name fills the {0} placeholder wherever the localized text contains
				// it.
				stHtmlDocumentationTodo = String.Format(@"<html>
<body>
<font face='Tahoma, Arial' size='-1'>
" + Strings.AlarmEnumInputAssistantItemProviderHtmlDocu_Text + @"<br><br>
</font>
<span style=""font-family: monospace;"">AlarmManager.g_AlarmHandler.RaiseEvent<br><br>
</span>

<font face='Tahoma, Arial' size='-1'>
" + Strings.CommonAlarmEnumInputAssistantItemProviderHtmlDocu_Text + @"<br><br>
</font>
</body>
</html>
", stAlarmGroupName);
			}

			return stHtmlDocumentationTodo;
		}

		public string Provider
		{
			get
			{
				return Strings.AlarmConfigurationProvider;
			}
		}

		public Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
		{
			return APEnvironment.Engine.ResourceManager.GetIcon(
				this.GetType(), "_3S.ElreVia.AlarmConfigurationObjects.Resources.AlarmSmall.ico");
		}

		public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
		{
			string stHtmlDocumentationTodo = null;

			string stAlarmGroupName = GetAlarmGroupName(stParentItem);
			if (stItem.StartsWith("ID_") && !String.IsNullOrEmpty(stAlarmGroupName))
			{
				// Substring(3) drops "ID_", so ID_Overheat in Alm_Efficiency_Alarm_IDs gives
				// Overheat for {0} and Efficiency for {1}.
				string stAlarmName = stItem.Substring(3);
				stHtmlDocumentationTodo = String.Format(@"<html><body><font face='Tahoma, Arial' size='-1'>" + Strings.AlarmEnumInputAssistantEmbeddedItemProviderHtmlDocu_Text + @"</font></body></html>",
					stAlarmName, stAlarmGroupName);
			}

			return stHtmlDocumentationTodo;
		}

		/// <summary>
		/// Returns the alarm group name part of the input string. If the input string does not follow
		/// the agreed format (Alm_XXXX_Alarm_IDs), e.g. is not a AlarmGroup EnumType, null will be returned;
		/// </summary>
		private string GetAlarmGroupName(string stEnumName)
		{
			string stPrefix = "Alm_";
			string stSuffix = "_Alarm_IDs";
			string stAlarmGroupName = null;

			if (stEnumName.StartsWith(stPrefix) &&
				stEnumName.EndsWith(stSuffix))
			{
				// Worked example: Alm_Efficiency_Alarm_IDs has length 24, so the substring starts
				// at 4 with length 24-4-10=10, giving Efficiency. For data-source names, the
				// device and application part stays in the result. An enum name exactly equal to
				// Alm__Alarm_IDs yields an empty string, which the callers treat like null.
				stAlarmGroupName = stEnumName.Substring(stPrefix.Length, stEnumName.Length - stPrefix.Length - stSuffix.Length);
			}

			return stAlarmGroupName;
		}
	}
}
