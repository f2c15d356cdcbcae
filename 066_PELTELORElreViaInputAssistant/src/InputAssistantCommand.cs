namespace PELTELOR.ElreVia.InputAssistant
{
	using System;
	using System.Text;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.WatchList;
	using PELTELOR.ElreVia.Utilities;
	using System.Diagnostics;
	
	/// <summary>
	/// This command opens the Intelligent CodeSense dialog window.
	/// </summary>
	[TypeGuid("{1C74F00C-6A9B-47b9-99BE-E74B1D767545}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_input_assistant.htm")]
	[AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm")]
	public class InputAssistantCommand : IStandardCommand
	{
		/// <summary>
		/// Single word under which this command is invoked from a batch; ExecuteBatch accepts no
		/// further arguments after it.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] {"inputassistant"};
		private static readonly Guid GUID_SMARTCODINGCOMMANDCATEGORY = new Guid("{EF2C3A50-5BA7-4f7d-A0E1-E702DF97C610}");

		#region ICommand Members

		/// <summary>
		/// Creates the batch line arguments, to execute the command at another instance.
		/// </summary>
		/// <returns>An array that reflects the current command</returns>
		public string[] CreateBatchArguments()
		{
			// Always empty, because ExecuteBatch rejects any argument and the dialog takes
			// everything from the focused UI element.
			return new string[0];
		}

		/// <summary>
		/// Gets the command's tooltip text, which is displayed when Windows is in <i>ToolTip mode</i>. If this member contains <see langword="null"/> the tooltip is the same like the menu text.
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// Determines if the command is available with respect to the passed environment.
		/// </summary>
		/// <param name="bContextMenu">True, if the command will be shown in a context menu. If so, the command may be only available, if the selected object supports it.</param>
		/// <returns>Returns <c>true</c> if relevant component was found</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Menus and toolbars always show the command; a context menu shows it only when a
			// focused element can host the input assistant.
			return !bContextMenu || Target != null;
		}

		/// <summary>
		/// Returns an icon of default size.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets the command's description. It will be shown in the status bar, if the cursor points to a command inside of a menu.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Description"); }
		}

		/// <summary>
		/// Gets the command's name. It will be show in menus and toolbars.
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Name"); }
		}

		/// <summary>
		/// Determines if the command is enabled or disabled. The return value is not allowed to change the state of the command. This means, if <c>true</c> is returned, the command is always available from the time the function was called. To continue working afterwards, it will only be disabled if <c>false</c> is returned on a subsequent call.
		/// </summary>
		public bool Enabled
		{
			get 
			{ 
				IInputAssistantTarget target = Target;
				// The primary project check is only for the enabled state; ExecuteBatch instead
				// needs a valid project handle, which may come from the front editor.
				return APEnvironment.Engine.Frame != null && target != null && target.IsEnabled && APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <summary>
		/// Executes the command in a \ref CmdBatch "batch".
		/// </summary>
		/// <param name="arguments">The whole command line, including the specific arguments, that are intended to be used only for this call.</param>
		public void ExecuteBatch(string[] arguments) 
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			// Any argument at all is an error, so the command cannot be aimed at a specific object
			// from a batch line.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			IFrame frame = APEnvironment.Engine.Frame;
			IInputAssistantTarget target = Target;
			// Read once so that the handle and the target used below come from the same focus
			// state.
			int hIntProj = frame != null ? ProjectHandle : -1;
			// A handle of -1 means neither a watch list with a primary project nor a front editor
			// was found, so no dialog opens.
			if (frame != null && target != null && target.IsEnabled && hIntProj > -1)
			{
				Guid gdObject = Guid.Empty;
				// A target may name its own object; Guid.Empty from it, or a plain target, falls
				// back to the object of the front editor.
				if (target is IInputAssistantTarget2)
				{
					gdObject = (target as IInputAssistantTarget2).InputAssistantGuid;
				}
				if (gdObject == Guid.Empty)
				{
					gdObject = ObjectGuid;
				}

				InputAssistantDialog dialog = new InputAssistantDialog();
				dialog.Initialize(target, hIntProj, gdObject, null);
				// Modal, so the dialog is disposed only after the user closes it.
				dialog.ShowDialog(APEnvironment.FrameForm);
				dialog.Dispose();
			}
		}

		/// <summary>
		/// Called when the command has become part of the user interface.
		/// </summary>
		public void AddedToUI()
		{
		}

		#endregion

		#region IStandardCommand Members

		/// <summary>
		/// Returns an icon of small size.
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.InputAssistantSmall.ico"); }
		}

		/// <summary>
		/// Called when the command is no longer part of the user interface.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the category of the command. All commands inside a category are shown in the Commands dialog to configure user interface elements.
		/// </summary>
		/// <returns>Category ID (GUID)</returns>
		public Guid Category
		{
			get { return GUID_SMARTCODINGCOMMANDCATEGORY;	}
		}

		/// <summary>
		/// The command line for calling the function again in a batch file.
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND;	}
		}

		/// <summary>
		/// Gets the current dependent UI-ambient input assistant target object
		/// </summary>
		static private IInputAssistantTarget Target
		{
			get 
            { 
			    // Evaluated anew on every access, so repeated reads can return different elements
			    // if focus changes in between.
			    return UIHelper.GetFirstFocusedUiElement<IInputAssistantTarget>();
            }
		}
	
		/// <summary>
		/// Gets the project handle of the current dependent UI-context
		/// </summary>
		static private int ProjectHandle
		{
			get 
			{
				Debug.Assert(APEnvironment.Engine.Frame != null);

				// A watch list has no editor of its own, so it works on the primary project rather
				// than on the front editor.
				if (Target is IWatchListView && APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				}
				else
				{
					IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
					if (view == null)
					{
						return -1;
					}
					// Even for a watch list, this path is taken when there is no primary project,
					// which then depends on an editor being in front.
					return view.Editor.ProjectHandle;
				}
			}
		}

		/// <summary>
		/// Gets the object Guid of the current dependent UI-context
		/// </summary>
		static private Guid ObjectGuid
		{
			get
			{
				Debug.Assert(APEnvironment.Engine.Frame != null);

				if (Target is IWatchListView)
				{
					// A watch list is not bound to one object, so the dialog gets no object
					// context.
					return Guid.Empty;
				}
				else
				{
					IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
					if (view == null)
					{
						return Guid.Empty;
					}
					return view.Editor.ObjectGuid;
				}
			}
		}
		

		#endregion
	}

	internal class Strings
	{
	}
}
