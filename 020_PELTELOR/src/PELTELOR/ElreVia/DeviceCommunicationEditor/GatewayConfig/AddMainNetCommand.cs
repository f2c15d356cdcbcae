/*
 * Adds a main net to the open gateway configuration form when chosen from a context menu. The
 * command is visible only in context menus while a gateway form is open, and enabled only while
 * that form reports that the router maximum is still OK. Running it hands the work to the form's
 * AddMainNet. Name, description and tooltip all resolve to one localized string, and the large
 * icon reuses the small one.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	[TypeGuid("{4CE6D9EE-FA9F-4674-885F-0B095C6AD30C}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/gw_config_add_mainnet.htm")]
	public class AddMainNetCommand : IStandardCommand
	{
		/// <summary>
		/// Holds the same GUID as the TypeGuid attribute on the class, so a change to one must be
		/// made to the other.
		/// </summary>
		internal static Guid GUID_ADD_MAINNET = new Guid("{4CE6D9EE-FA9F-4674-885F-0B095C6AD30C}");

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
			get { return Strings.Command_GW_AddMainNet; }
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
			get { return Strings.IconNetworkAdapter; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				// The null check runs first, so with no form open this returns false instead of
				// throwing.
				if (Helper.GatewayConfigForm != null && Helper.GatewayConfigForm.CheckIfMaxRoutersOK())
				{
					return true;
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
			get { return new string[] { "gw_config_form", "add_main_net" }; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			// Arguments are ignored, which matches CreateBatchArguments returning an empty array.
			Helper.GatewayConfigForm.AddMainNet();
		}
	}
}
