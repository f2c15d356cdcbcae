/*
 * Adds a setting to the gateway form's selected configuration node when chosen from a context
 * menu. Enabled allows two cases. With nothing selected, it is enabled only if the online router
 * uses the default maximum of routers. With a node selected, that node must not be read-only, the
 * form must report an unused setting available for it, and it must be a main net or sub net.
 * Running the command calls the form's AddSetting.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[TypeGuid("{3DCFF463-8241-4096-9A2C-4447417832E9}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/gw_config_add_setting.htm")]
	public class AddSettingCommand : IStandardCommand
	{
		internal static Guid GUID_ADD_SETTING = new Guid("{3DCFF463-8241-4096-9A2C-4447417832E9}");

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }
		}

		public string Name
		{
			get { return Strings.Command_GW_AddSetting; }
		}

		public string Description
		{
			get { return Name; }
		}

		public string ToolTipText
		{
			get { return Description; }
		}

		public Icon SmallIcon
		{
			get { return Strings.IconEmpty; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				if (Helper.GatewayConfigForm != null)
				{
                    // With no selection this follows Helper.GatewayController.OnlineRouter, so
                    // that chain must be set whenever a form exists.
                    if ( Helper.GatewayConfigForm.SelectedNode==null && Helper.GatewayController.OnlineRouter.UseDefaultMaxRouters )
					    return true;
                    // Short-circuiting means IsUnusedSettingAvailable is called only for a
                    // selected node that is not read-only. For example, a writable SubNet with a
                    // free setting gives true, while the same node marked read-only gives false.
                    if (Helper.GatewayConfigForm.SelectedNode!=null && !Helper.GatewayConfigForm.SelectedNode.IsReadOnly 
                        && Helper.GatewayConfigForm.IsUnusedSettingAvailable(Helper.GatewayConfigForm.SelectedNode) )
                    switch (Helper.GatewayConfigForm.SelectedNode.ConfigType)
                    {
                        case ConfigNodeType.MainNet:
                        case ConfigNodeType.SubNet:
                            return true;
                    }
				}

				// Reached for any other node type, or when a condition above fails.
				return false;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return bContextMenu && Helper.GatewayConfigForm != null;
		}

		public string[] BatchCommand
		{
			get { return new string[] { "gw_config_form", "add_setting" }; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			Helper.GatewayConfigForm.AddSetting();
		}
	}
}
