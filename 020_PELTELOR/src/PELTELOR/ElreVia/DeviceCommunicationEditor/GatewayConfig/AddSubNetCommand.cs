/*
 * Adds a sub net under the selected main net when chosen from a context menu, and runs the form's
 * AddSubNet. Enabled requires a gateway form and a selected MainNet node with fewer than eight
 * SubNet children. Visibility follows the same context-menu and open-form rule as the other
 * gateway commands.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[TypeGuid("{B65BC14D-F685-44C4-8830-C59036EA12E3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/gw_config_add_subnet.htm")]
	public class AddSubNetCommand : IStandardCommand
	{
		internal static Guid GUID_ADD_SUBNET = new Guid("{B65BC14D-F685-44C4-8830-C59036EA12E3}");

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
			get { return Strings.Command_GW_AddSubNet; }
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
			get { return Strings.IconNetworkAdapterSubnet; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				// Max. 8 subnets per MainNet
				if (Helper.GatewayConfigForm != null && 
					Helper.GatewayConfigForm.SelectedNode!=null && 
					Helper.GatewayConfigForm.SelectedNode.ConfigType == ConfigNodeType.MainNet)
				{
					// Only SubNet children count toward the limit. For example, a main net with 7
					// sub nets and 2 children of another type gives cnt = 7, so the command is
					// enabled; with 8 sub nets it is disabled.
					int cnt = 0;

					// A node with no children skips the loop, leaving cnt at 0, so the command is
					// enabled.
					if( Helper.GatewayConfigForm.SelectedNode.ChildCount>0)
					{
						foreach( ConfigNode node in Helper.GatewayConfigForm.SelectedNode.Children)
						{
							if (node.ConfigType == ConfigNodeType.SubNet) cnt++;
						}
					}

					if( cnt<8 ) return true;
				}

				return false;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return bContextMenu && Helper.GatewayConfigForm != null;
		}

		public string[] BatchCommand
		{
			get { return new string[] { "gw_config_form", "add_sub_net" }; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			Helper.GatewayConfigForm.AddSubNet();
		}
	}
}
