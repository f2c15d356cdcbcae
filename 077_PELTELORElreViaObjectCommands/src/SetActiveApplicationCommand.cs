/*
 * Command that makes the single selected application object the primary project's active
 * application. Enabled decides from the selection and the object's type whether this is allowed,
 * and IsVisible reuses that check for context menus. ExecuteBatch then writes the selected node's
 * object Guid to ActiveApplication; it relies on Enabled having held, since it only asserts the
 * selection.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{7E8C3A96-BBF1-441a-B6A2-AA0A08954A76}")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/_cds_cmd_set_active_application.htm")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/set_active_application.htm")]
	public class SetActiveApplicationCommand : IStandardCommand
	{
		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "project", "setactiveappl" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetActiveApplicationDescription");
			}
		}

		/// <summary>
		/// True only when exactly one node is selected, its object type implements
		/// IApplicationObject but not IDeviceApplication, and it is not already the active
		/// application. So a device application, or the one already active, gives false.
		/// </summary>
		public bool Enabled
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (   project != null
					&& project.SelectedSVNodes != null
					&& project.SelectedSVNodes.Length == 1)
				{
					ISVNode node = project.SelectedSVNodes[0];
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
					Debug.Assert(mos != null);
					Type objectType = mos.ObjectType;
					Debug.Assert(objectType != null);
					bool bIsApplication = typeof(IApplicationObject).IsAssignableFrom(objectType);
					bool bIsDeviceApplication = typeof(IDeviceApplication).IsAssignableFrom(objectType);
					return (   bIsApplication
							&& !bIsDeviceApplication
							&& project.ActiveApplication != node.ObjectGuid );
				}
				return false;
			}
		}

		/// <summary>
		/// Takes no arguments; the target comes from the current selection, not from the batch
		/// arguments.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			Debug.Assert(project != null);
			Debug.Assert(project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1);

			project.ActiveApplication = project.SelectedSVNodes[0].ObjectGuid;
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SetActiveApplicationName");
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Always shown outside context menus; in a context menu, shown only while the command is
		/// enabled.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (!bContextMenu)
				return true;

			return this.Enabled;
		}

		#endregion

		 public string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}
}
