/*
 * Exposes the library manager's export action as a command for menus and for batch runs under the
 * words "libman export". Enabled and IsVisible look at the editor view in front of the engine's
 * frame and only count it when it is a LibManControl. ExecuteBatch checks its arguments, then
 * calls Export on that control. The category comes from LibraryManagerCommandCategory.TypeGuid,
 * and the texts from Strings.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuidAttribute("{4FF87F84-9524-45E9-A19F-A6B3C55C59FA}")]
	public class ExportLibraryCommand: IStandardCommand
	{
		#region IBatchableCommand Members

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion

		#region IStandardCommand Members

		public Guid Category
		{
            get { return LibraryManagerCommandCategory.TypeGuid; }
		}

		public string Description
		{
			get { return Strings.ExportLibraryCommand_Description; }
		}

		public bool Enabled
		{
			// Each test short-circuits, so CanExport is read only when a frame exists and its
			// front view is a LibManControl; any other front view disables the command.
			get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl) && (APEnvironment.Engine.Frame.EditorViewInFront as LibManControl).CanExport; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Name
		{
			get { return Strings.ExportLibraryCommand_Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		#endregion

		#region ICommand Members

		public void AddedToUI()
		{
		}

		public string[] CreateBatchArguments()
		{
			// No batch arguments are produced, which matches the zero-argument check in
			// ExecuteBatch.
			return new string[0];
		}

		#endregion

		#region IBatchableCommand Members

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// For example, { "a" } fails here with a count of 1 against the allowed 0; the null
			// test above must come first so that Length can be read.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// Only checked in debug builds; with another editor in front Export is skipped.
			System.Diagnostics.Debug.Assert(libraryManager != null);

			if (libraryManager != null)
				libraryManager.Export();
		}

		public bool IsVisible(bool bContextMenu)
		{
			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// On a context menu the command shows only while the library tree has focus; otherwise
			// it shows whenever a LibManControl is in front.
			if (bContextMenu)
			{
				return (libraryManager != null) && (libraryManager.IsLibraryTreeFocused);
			}
			else
			{
				return (libraryManager != null);
			}
		}

		public void RemovedFromUI()
		{
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "libman", "export"};

		#endregion
	}
}
