/*
 * Opens editors for objects selected in the primary project, either from the UI or from a batch
 * where each argument is an object's slash-separated full name. CreateBatchArguments turns the
 * current selection into those names and ExecuteBatch resolves them back, so a recorded command
 * replays on the same objects as long as their names are unchanged. Both the enabled state and
 * batch execution need the engine's main frame.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Opens the editor of each selected object, the one its default editor view factory gives. The
	/// navigators run it on a double click or Enter; in a batch the objects are named by their full
	/// names in the primary project ("Device/Plc Logic/App").
	/// </summary>
	[TypeGuid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}")]
	public class EditObjectCommand : IStandardCommand
	{
		/// <summary>
		/// BatchCommand returns this array as is, so every caller shares the same instance.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "object", "edit" };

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

		private static ISVNode[] SelectedNodes
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				// Never null: no primary project or no selection gives an empty array, which
				// disables the command.
				return project != null && project.SelectedSVNodes != null ? project.SelectedSVNodes : new ISVNode[0];
			}
		}

		public bool Enabled
		{
			get { return APEnvironment.Engine.Frame != null && SelectedNodes.Length > 0; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Outside a context menu the command is always visible.
			return !bContextMenu || ObjectCommandHelper.IsVisibleInContextMenu(false, false);
		}

		/// <summary>The full names of the selected objects.</summary>
		public string[] CreateBatchArguments()
		{
			// Each name is the path joined with '/', which is the form ExecuteBatch splits again.
			return SelectedNodes.Select(node => APEnvironment.ObjectMgr.GetFullName(node.ProjectHandle, node.ObjectGuid)).ToArray();
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			// A batch run without the main frame stops here, before any object is opened.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			foreach (string stPath in arguments)
			{
				// With no primary project the lookup is empty, so the throw below fires and
				// project.Handle is never read on null.
				Guid[] objectGuids = project == null ? new Guid[0] : APEnvironment.ObjectMgr.GetAllObjects(project.Handle, stPath.Split('/'));
				if (objectGuids.Length == 0)
					throw new BatchWrongArgumentTypeException(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectNotFound"), stPath));
				// Only the first object matching the path is opened. A later missing path throws
				// after the editors for earlier paths are already open.
				ObjectCommandHelper.EditObject(project.Handle, objectGuids[0]);
			}
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
