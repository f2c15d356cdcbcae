/*
 * Exposes the library properties action as a command for menus and for the batch words "libman
 * properties". Enabled depends on CanProperties of the LibManControl in front of the frame, and
 * IsVisible also needs library tree focus on context menus. ExecuteBatch accepts only an empty
 * argument list and then calls Properties on that control. Its category GUID comes from
 * LibraryManagerCommandCategory, and two help topics are attached by attributes.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuidAttribute("{074427AB-E05A-4680-92C4-86B069AE881C}")]
	[AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Properties_of_library.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_properties.htm")]
	public class PropertiesCommand: IStandardCommand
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
			// Name and Description are looked up by resource key on each read, so ToolTipText,
			// which returns Name, follows the current resources as well.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Properties_Name"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Properties_Description"); }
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
			// CanProperties is reached only after the frame, the front view and its LibManControl
			// type have all been checked, so the cast cannot yield null.
			get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && (APEnvironment.Engine.Frame.EditorViewInFront is LibManControl) && (APEnvironment.Engine.Frame.EditorViewInFront as LibManControl).CanProperties; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// Context menus need the library tree to hold focus as well; the main menu only needs
			// a LibManControl in front.
			if (bContextMenu)
			{
				return (libraryManager != null) && (libraryManager.IsLibraryTreeFocused);
			}
			else
			{
				return (libraryManager != null);
			}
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
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			LibManControl libraryManager = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			// A debug check and the test below guard against another editor being in front; the
			// call is then skipped.
			System.Diagnostics.Debug.Assert(libraryManager != null);

			if (libraryManager != null)
				libraryManager.Properties();
		}

		/// <summary>
		/// BatchCommand returns this same array on every read, and ExecuteBatch passes it to the
		/// batch exceptions.
		/// </summary>
		private static string[] BATCH_COMMAND = new string[] { "libman", "properties" };

		#endregion

	}
}
