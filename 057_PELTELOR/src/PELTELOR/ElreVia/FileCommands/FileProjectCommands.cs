using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The project file commands that only forward to FileCommandHelper: their common members.
	/// </summary>
	public abstract class FileProjectCommand : IStandardCommand
	{
		public abstract string[] BatchCommand { get; }
		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract void ExecuteBatch(string[] arguments);
		public abstract string[] CreateBatchArguments();

		public Guid Category { get { return FileCommandCategory.Guid; } }
		public string ToolTipText { get { return Name; } }
		public System.Drawing.Icon SmallIcon { get { return null; } }
		public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }
		public virtual bool Enabled { get { return true; } }
		public bool IsVisible(bool bContextMenu) { return !bContextMenu; }
		public void AddedToUI() { }
		public void RemovedFromUI() { }

		/// <summary>Throws unless there are between nMin and nMax arguments.</summary>
		protected void CheckArguments(string[] arguments, int nMin, int nMax)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < nMin)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, nMin);
			if (arguments.Length > nMax)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, nMax);
		}
	}

	/// <summary>
	/// file new PATH [TEMPLATE]: closes the primary project and creates the project file PATH
	/// (empty, or from the project template) as the new primary project.
	/// </summary>
	[TypeGuid("{3F9AB2E4-61C7-4E0B-A8D5-2C4F7E1B9D36}")]
	public class FileNewCommand : FileProjectCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "new" };

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }
		public override string Name { get { return Properties.Resources.FileNewName; } }
		public override string Description { get { return Properties.Resources.FileNewDescription; } }

		public override void ExecuteBatch(string[] arguments)
		{
			CheckArguments(arguments, 1, 2);
			string stPath = Path.GetFullPath(arguments[0]);
			FileCommandHelper.NewProject(arguments.Length > 1 ? arguments[1] : null, Path.GetFileName(stPath), Path.GetDirectoryName(stPath), null);
		}

		public override string[] CreateBatchArguments()
		{
			string stPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Untitled.project");
			string stProfile;
			return FileCommandHelper.DisplayStandardSaveFileAsDialog(Properties.Resources.FileNewName, ref stPath, out stProfile) ? new[] { stPath } : null;
		}
	}

	/// <summary>
	/// file open PATH [READONLY [CONVERTER]]: closes the primary project and opens the project
	/// file PATH (read-only when READONLY is "true"; through the project converter or file filter
	/// with the type guid CONVERTER).
	/// </summary>
	[TypeGuid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}")]
	public class FileOpenCommand : FileProjectCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "open" };

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }
		public override string Name { get { return Properties.Resources.FileOpenName; } }
		public override string Description { get { return Properties.Resources.FileOpenDescription; } }

		public override void ExecuteBatch(string[] arguments)
		{
			CheckArguments(arguments, 1, 3);
			bool bReadOnly = arguments.Length > 1 && bool.Parse(arguments[1]);
			Guid converterOrFilterGuid = arguments.Length > 2 ? new Guid(arguments[2]) : Guid.Empty;
			FileCommandHelper.OpenProject(arguments[0], bReadOnly, converterOrFilterGuid);
		}

		public override string[] CreateBatchArguments()
		{
			string stPath;
			Guid converterOrFilterGuid;
			bool bReadOnly;
			if (!FileCommandHelper.DisplayStandardOpenFileDialog(Properties.Resources.FileOpenName, out stPath, out converterOrFilterGuid, out bReadOnly))
				return null;
			return new[] { stPath, bReadOnly.ToString(), converterOrFilterGuid.ToString() };
		}
	}

	/// <summary>
	/// file save: saves the primary project.
	/// </summary>
	[TypeGuid("{B8E21D7A-4C95-4F3E-9A60-5D17C3E8F2A4}")]
	public class FileSaveCommand : FileProjectCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "save" };

		/// <summary>The type guid, for the permission of saving.</summary>
		public static Guid TypeGuid { get { return TypeGuidAttribute.FromType(typeof(FileSaveCommand)).Guid; } }

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }
		public override string Name { get { return Properties.Resources.FileSaveName; } }
		public override string Description { get { return Properties.Resources.FileSaveDescription; } }
		public override bool Enabled { get { return APEnvironment.Engine.Projects.PrimaryProject != null; } }

		public override void ExecuteBatch(string[] arguments)
		{
			CheckArguments(arguments, 0, 0);
			FileCommandHelper.SaveProject(null, null);
		}

		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}

	/// <summary>
	/// file close: closes the primary project (asking whether to save unsaved changes).
	/// </summary>
	[TypeGuid("{5C7E0A93-D24B-4B1F-86E2-9F3A1D6C4B70}")]
	public class FileCloseCommand : FileProjectCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "close" };

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }
		public override string Name { get { return Properties.Resources.FileCloseName; } }
		public override string Description { get { return Properties.Resources.FileCloseDescription; } }
		public override bool Enabled { get { return APEnvironment.Engine.Projects.PrimaryProject != null; } }

		public override void ExecuteBatch(string[] arguments)
		{
			CheckArguments(arguments, 0, 0);
			FileCommandHelper.CloseProject(true);
		}

		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}
}
