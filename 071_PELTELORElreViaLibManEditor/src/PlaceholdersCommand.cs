/*
 * Wraps the library manager's placeholder action as a command for the main menu and for the batch
 * words "libman placeholders". Enabled asks the LibManControl in front whether CanPlaceholders
 * holds, and IsVisible keeps the command off context menus. ExecuteBatch checks its arguments and
 * then calls Placeholders on that control. Two help topics are tied to the type through
 * attributes.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuidAttribute("{C8D936B4-32B6-47ca-BAFD-EAD29338DEB4}")]
	[AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
	public class PlaceholdersCommand : IStandardCommand
	{
		#region IStandardCommand Members
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		
		#endregion
		
		#region ICommand Members

		public void AddedToUI()
		{
		}
		
		public void RemovedFromUI()
		{
		}
		
		public Guid Category
		{
            get { return LibraryManagerCommandCategory.TypeGuid; }
		}
		
		public string Name
		{
			get { return Strings.PlaceholdersCommandName; }
		}
		
		public string Description
		{
			get { return Strings.PlaceholdersCommandDescription; }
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
			get
            {
                // The chain stops at the first false test, so CanPlaceholders is read only on a
                // LibManControl that is in front of an existing frame.
                return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl) && (APEnvironment.Engine.Frame.EditorViewInFront as LibManControl).CanPlaceholders;
			}
		}
		
		public bool IsVisible(bool bContextMenu)
		{
			// Unlike the other library manager commands in this document, this one never appears
			// on a context menu; on the main menu it appears whenever a LibManControl is in front.
			return !bContextMenu && (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl);
		}
		#endregion

		#region IBatchableCommand Members


		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Any argument is rejected; for example, two arguments give a count of 2 against the
			// allowed 0.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// A debug assertion checks that the editor in front is a library manager; without one
			// the call below is skipped.
			System.Diagnostics.Debug.Assert(libraryManager != null);

			if (libraryManager != null)
				libraryManager.Placeholders();
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "libman", "placeholders" };

		#endregion
	}
}
