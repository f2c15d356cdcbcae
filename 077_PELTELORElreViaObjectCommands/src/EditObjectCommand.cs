using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Opens each selected object of the primary project in its default editor (the command that
	/// the navigators run on a double click, and 048 and 071 by its type guid).
	/// </summary>
	[TypeGuid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}")]
	public class EditObjectCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "object", "edit" };

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditObjectName"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditObjectDescription"); }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				return APEnvironment.Engine.Frame != null && project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length > 0;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu || ObjectCommandHelper.IsVisibleInContextMenu(false, false);
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null || project.SelectedSVNodes == null)
				return;
			foreach (ISVNode node in project.SelectedSVNodes)
				ObjectCommandHelper.EditObject(node.ProjectHandle, node.ObjectGuid);
		}
	}
}
