/*
 * Offers the library manager's try-to-reload action as a command under the batch words "libman
 * reload". Its members are spread over several regions, but they work together the same way as in
 * the other commands here. Enabled consults CanTryToReloadLibrary on the LibManControl in front,
 * and IsVisible depends on that control and, for context menus, on library tree focus.
 * ExecuteBatch accepts only an empty argument list before calling TryToReloadLibrary.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuidAttribute("{73D6EA58-232C-47dd-AD9E-7F608518EC27}")]
	[AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Try_to_Reload_Library.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_reload_library.htm")]
	public class TryToReloadLibraryCommand : IStandardCommand
	{
		#region IStandardCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		#endregion

		#region ICommand Members

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// The front view is cast with as, so any other editor gives null and hides the command
			// on both menu kinds.
			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			if (bContextMenu)
			{
				return (libraryManager != null) && (libraryManager.IsLibraryTreeFocused);
			}
			else
			{
				return (libraryManager != null);
			}
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TryToReloadLibrary_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TryToReloadLibrary_Name"); }
		}

		public bool Enabled
		{
			// The chain short-circuits, so CanTryToReloadLibrary is read only on a LibManControl
			// in front of an existing frame.
			get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl) && (APEnvironment.Engine.Frame.EditorViewInFront as LibManControl).CanTryToReloadLibrary; }
		}

		#endregion

		#region IBatchableCommand Members


		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// The checks run in order: null, then count, then frame. For example, an empty array
			// with no frame raises BatchInteractiveException, while { "x" } fails on the count
			// before the frame is looked at.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// A debug assertion checks that a library manager is in front; without one the call
			// below is skipped.
			System.Diagnostics.Debug.Assert(libraryManager != null);
            if (libraryManager != null)
                libraryManager.TryToReloadLibrary();
		}

		/// <summary>
		/// "reload" is the second batch word; BatchCommand returns this same array on every read.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "libman", "reload" };

		#endregion

		#region ICommand Members

		public void AddedToUI()
		{

		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public void RemovedFromUI()
		{

		}

		public Guid Category
		{
            get { return LibraryManagerCommandCategory.TypeGuid; }
		}

		#endregion

		#region IBatchableCommand Members


		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion
	}
}
