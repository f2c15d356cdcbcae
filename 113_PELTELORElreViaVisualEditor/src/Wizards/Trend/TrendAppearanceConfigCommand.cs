/*
 * Opens the trace appearance settings dialog for the trend element selected in the visual editor.
 * It fills in the hooks of CmpTraceMgrUsingElementConfigCommand: batch words, name, icon, the
 * element to configure, and the dialog to show. The dialog is created through the component
 * manager from a fixed GUID and initialized with the packet of the trend's trace manager, with
 * trend recording named as the consumer of that packet.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using static PELTELOR.ElreVia.Core.SystemInstances;

using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	[TypeGuid("{7CF1ACCE-5A50-479B-8C25-8C1E2E1088FA}")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_cmd_trend_configure_appearance_settings.htm")]
	public sealed class TrendAppearanceConfigCommand : CmpTraceMgrUsingElementConfigCommand
	{
		#region private attributes
		
		/// <summary>
		/// The component to create for the dialog. If the created object does not implement
		/// ITraceAppearanceSettingsDialog, the as cast gives null.
		/// </summary>
		private static readonly Guid GUID_TRACE_APPEARANCE_SETTINGS_DIALOG = new Guid("{C24AF6D3-A66D-4CE1-B5C3-14980AC4F4B9}");
		private static readonly string[] BATCH_COMMAND = new string[] { "visual", "trendconfig" };
		#endregion
		
		public override String[] BatchCommand { get { return BATCH_COMMAND; } }

		public override Icon SmallIcon
		{
			get { return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AppearanceSettingsSmall.ico"); }
		}
		
		protected override VisualElem.IVisualElem8 GetVisualElemToConfigure(VisualEditor editor)
		{
			// The selected trend's index is an out value that is not used; only the returned
			// element matters.
			int nCurrentlySelectedTrendIndex = 0;
			return editor.GetCurrentlySelectedTrend(out nCurrentlySelectedTrendIndex);
		}

		public override String Name
		{
			get { return Strings.TrendConfigAppearance_Name; }
		}
		
		protected override IConfigurationDialog CreateConfigurationDialog(IMetaObject moVisu, int nProjectHandle, VisualElem.IVisualElem8 selectedElementToConfigure, VisualElem.ITraceMgrPacketContainer traceMgrPacketContainer)
		{
			ITraceAppearanceSettingsDialog configurationDialog = ComponentManager.Singleton.CreateInstance(GUID_TRACE_APPEARANCE_SETTINGS_DIALOG) as ITraceAppearanceSettingsDialog;
			// When no dialog is obtained, Initialize is skipped and null is returned to the
			// caller.
			if (configurationDialog != null)
			{
				configurationDialog.Initialize(traceMgrPacketContainer.Packet, null, nProjectHandle, moVisu.ObjectGuid, ETraceMgrPacketConsumer.TrendRecordingPlugin);
			}
			return configurationDialog;
		}
	}
}
