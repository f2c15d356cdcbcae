using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// project cleanall [--force]: frees the language model of every project, so that the next
	/// build compiles all anew (the file commands run it after a new project's options are set).
	/// </summary>
	[TypeGuid("{63fe7196-36e9-4482-9e29-c154c90154a6}")]
	public class CleanAllCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = { "project", "cleanall" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public Guid Category
		{
			get { return BuildCommandCategory.Guid; }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Name"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Description"); }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 1);
			BuildCommandHelper.CleanAll();
		}
	}
}
