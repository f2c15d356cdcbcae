/*
 * Repeats the current search backwards. It accepts no batch arguments and needs a frame. It sets
 * the shared FindReplace singleton to search upwards for one FindNext call, then restores the
 * direction that was set before. It stays disabled until the singleton holds a non-empty search
 * text.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{E62DDD24-032B-4928-84AB-F4FA9FE6DA02}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_find_previous.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Find_Previous.htm")]
	public class FindPreviousCommand : IStandardCommand
	{
		#region ICommand Members

		/// <summary>See <see cref="ICommand.CreateBatchArguments">ICommand.CreateBatchArguments</see> method.</summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>See <see cref="ICommand.ToolTipText">ICommand.ToolTipText</see> property.</summary>
		public string ToolTipText
		{
			// The tooltip is the resource name.
			get { return Name; }
		}
	
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <summary>See <see cref="ICommand.LargeIcon">ICommand.LargeIcon</see> property.</summary>
		public System.Drawing.Icon LargeIcon
		{
			// The same icon serves both sizes.
			get { return SmallIcon; }
		}

		///<summary>See <see cref="ICommand.Description">ICommand.Description</see> property.</summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindPrevious_Description");
			}
		}

		/// <summary>See <see cref="ICommand.Name">ICommand.Name</see> property.</summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindPrevious_Name");
			}
		}

		/// <summary>See <see cref="ICommand.Enabled">ICommand.Enabled</see> property.</summary>
		public bool Enabled
		{
			get
			{
				// False when there is no frame or when FindWhat is null or empty.
				return APEnvironment.Engine.Frame != null
					&& FindReplace.Singleton.FindWhat != null
					&& FindReplace.Singleton.FindWhat.Length > 0;
			}
		}

		/// <summary>See <see cref="ICommand.ExecuteBatch">ICommand.ExecuteBatch</see> method.</summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Any argument count above zero throws with a limit of 0.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			// The previous direction is saved so the finally block can restore it.
			bool bSearchUp = FindReplace.Singleton.SearchUp;
			try
			{
				// A backward search goes through FindNext with SearchUp set; there is no separate
				// call for searching backwards.
				FindReplace.Singleton.SearchUp = true;
				FindReplace.Singleton.FindNext();
			}
			finally
			{
				// Restored in finally, even when FindNext throws, so the forced upward direction
				// does not stay on the singleton for later searches.
				FindReplace.Singleton.SearchUp = bSearchUp;
			}
		}

		/// <summary>See <see cref="IStandardCommand.AddedToUI">IStandardCommand.AddedToUI</see> method.</summary>
		public void AddedToUI()
		{ }

		/// <summary>See <see cref="IStandardCommand.SmallIcon">IStandardCommand.SmallIcon</see> property.</summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.FindPreviousSmall.ico"); }
		}

		/// <summary>See <see cref="IStandardCommand.RemovedFromUI">IStandardCommand.RemovedFromUI</see> method.</summary>
		public void RemovedFromUI()
		{ }

		/// <summary>See <see cref="IStandardCommand.Category">IStandardCommand.Category</see> property.</summary>
		public Guid Category
		{
			get { return FindReplaceCommandCategory.TypeGuid; }
		}


		/// <summary>See <see cref="IStandardCommand.BatchCommand">IStandardCommand.BatchCommand</see> property.</summary>
		public string[] BatchCommand
		{
			// The array is static and shared by every instance of this command.
			get { return FindPreviousCommand.BATCH_COMMAND; }
		}

		#endregion
		
		/// <summary>
		/// The command runs in batch mode as "edit findprevious".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "findprevious" };
	}
}
