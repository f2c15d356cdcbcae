using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Abstract baseclass for ReplaceTraceElement- and ReplaceAllTraceElementsCommand.
	/// </summary>
	public abstract class AbstractReplaceTraceElementCommand
	{
		/// <summary>
		/// No arguments for the command.
		/// </summary>
		/// <returns>No arguments.</returns>
		public string[] CreateBatchArguments()
		{
			// Both commands take no batch arguments, so an empty array is returned rather than
			// null.
			return new string[0];
		}

		/// <summary>
		/// Adds custom modifications when the command is inserted into the UI
		/// </summary>
		public void AddedToUI()
		{
			// nothing to do
		}

		/// <summary>
		/// Removes the command from the UI
		/// </summary>
		public void RemovedFromUI()
		{
			// nothing to do
		}

		/// <summary>
		/// Returns the category of the command.
		/// </summary>
		public Guid Category
		{
			get
			{
				return VisualEditorCommandCategory.Guid;
			}
		}

		/// <summary>
		/// Returns the small icon of the command.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ReplaceTraceSmall.ico");
			}
		}

		/// <summary>
		/// Returns the large icon of the command.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				// The same icon serves both sizes.
				return SmallIcon;
			}
		}

		/// <summary>
		/// A command is enabled if there is an editor open for editing compounded 
		/// visual elements, otherwise it is disabled.
		/// </summary>
		public bool Enabled
		{
			// Depends only on an open visual editor. Whether anything is replaceable is decided by
			// IsVisible in the single-screen command.
			get
			{
				// Enabled?
				return !(null == VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList);
			}
		}

		/// <summary>
		/// Convenience method to get hold of the current converter created
		/// in the component manager.
		/// </summary>
		protected IElementConverter TraceElementConverter
		{
			get
			{
				// Each read asks the component manager again, so callers keep the converter in a
				// local while processing many objects.
				return ComponentManager.Singleton.CreateInstance(new Guid("{F656CC1F-97F5-4B3C-909A-93315CADE675}")) as IElementConverter;
			}
		}

		/// <summary>
		/// This method is called by all commands.
		/// </summary>
		/// <param name="replacementActions">The actions to execute.</param>
		/// <param name="editor">The visual editor to use.</param>
		protected void DoReplacements(IUndoableAction[] replacementActions, VisualEditor editor)
		{
			// Count the replacements.
			int replacements = 0;
			// A null array means nothing was found; the message below is still shown and reports
			// zero.
			if (replacementActions != null)
			{
				// First the undo information.
				for (int i = 0; i < replacementActions.Length; ++i)
				{
					// Actions that aren't IElementReplacementAction are still performed below but
					// add nothing to the count.
					IElementReplacementAction action = replacementActions[i] as IElementReplacementAction;
					if (action == null)
					{
						Debug.Assert(false, "elementReplacementAction is no IElementReplacementAction instance");
					}
					else
					{
						replacements += action.CountReplacements;
					}
				}

				// Second, the replacements.
				editor.PerformUndoActions(replacementActions, true);
			}

			// Tell the user about it.
			string text = null;
			// Picks the wording by count. 0 and 1 get fixed texts; any other count is formatted
			// in, so 3 gives the plural text with 3.
			switch (replacements)
			{
				case 0:
					text = Strings.ReplaceTraceElementDoneNothing_Text;
					break;

				case 1:
					text = Strings.ReplaceTraceElementDone_Text;
					break;

				default:
					text = String.Format(Strings.ReplaceTraceElementsDone_Text, replacements);
					break;
			}
			SystemInstances.MessageService.Information(text, String.Empty, null);
		}
	}


	/// <summary>
	/// Command to replace all trace elements in the project.
	/// </summary>
	[TypeGuidAttribute("{782E71EA-2B8D-400E-A630-404A21FC699B}")]
	public class ReplaceAllTraceElementsCommand :
	AbstractReplaceTraceElementCommand,
		IStandardCommand
	{
		/// <summary>
		/// The command line that executes this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND =
			new string[]{
				"visual",
				"replacealltraceelement",
			};

		/// <summary>
		/// Enablement of the command as a menu item.
		/// </summary>
		/// <param name="bContextMenu">True if we are doing a context menu.</param>
		/// <returns>True if the command should be enabled.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		/// <summary>
		/// Returns the name of the command.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.ReplaceAllTraceElementsCommand_Name;
			}
		}

		/// <summary>
		/// Returns the description of the command.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.ReplaceAllTraceElementsCommand_Description;
			}
		}

		/// <summary>
		/// Returns the tooltip of the command.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Strings.ReplaceAllTraceElementsCommand_Tooltip;
			}
		}

		/// <summary>
		/// The command line that executes this command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Performs the command.
		/// </summary>
		/// <param name="arguments">You wish.</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Although the order is probably not important, try to save the 
			// current editor first.
			VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// Assumes an open editor, as Enabled requires. That editor also performs the undo
			// actions for every object in the project.
			editor.Save(true);

			IElementConverter converter = TraceElementConverter;
			IObjectManagerUtilities3 objMgr = ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES) as IObjectManagerUtilities3;

			// Get all objects implementing IVisualObject.
			List<IMetaObjectStub> objects = objMgr.GetAllMetaObjectStubs(SystemInstances.Engine.Projects.PrimaryProject.Handle, typeof(IVisualObject));
			List<IUndoableAction> actions = new List<IUndoableAction>();
			foreach (IMetaObjectStub stub in objects)
			{
				// Modify and replace if there is content.
				IMetaObject readObj = SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
				IVisualObject visualObject = (IVisualObject) readObj.Object;
				// A null action means the object has nothing to replace, so it is skipped.
				IUndoableAction replacementAction = converter.ReplaceElements(readObj, visualObject.VisualElemList);
				if (replacementAction != null)
				{
					actions.Add(replacementAction);
				}
			}
			// Stays null when no object needed changes, which DoReplacements reports as zero
			// replacements.
			IUndoableAction[] actionArray = null;
			if (0 < actions.Count)
			{
				actionArray = actions.ToArray();
			}

			// Perform the replacements.
			DoReplacements(actionArray, editor);
		}
	}


	/// <summary>
	/// Command to replace the currently open editor.
	/// </summary>
	[TypeGuidAttribute("{3AC8548F-0329-415B-A538-F3AE25496EBF}")]
	public class ReplaceTraceElementCommand :
	AbstractReplaceTraceElementCommand,
		IStandardCommand
	{
		/// <summary>
		/// The command line that executes this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND =
			new string[]{
				"visual",
				"replacetraceelement",
			};

		/// <summary>
		/// The command will be enabled if there is a visual editor open with a 
		/// trace element.
		/// </summary>
		/// <param name="bContextMenu">True if it is wished to determine 
		/// visibility to graphically show/hide the command within a context menu.
		/// False if it is wished to determine visibility for ICommandRepository.GetCommands().</param>
		/// <returns>True if it is to be shown.</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Without a visual editor, it is easy.
			bool enabled = true;
			// Starts true so the editor visibility check always runs; each later gate runs only if
			// the previous one passed.
			if (enabled)
			{
				enabled = VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
			}

			// Only if there is a trace element available at all.
			if (enabled)
			{
				// Stays false when the active profile isn't an IVisualizationProfile2.
				enabled = false;
				// The active profile must contain the replacement trace element, matched
				// case-insensitively on type, name and library.
				IVisualizationProfile2 profile = Common.VisualProfileManager.ActiveProfile as IVisualizationProfile2;
				if (null != profile)
				{
					// Trace element installed?
					IRepositoryProfile repProfile = profile.RepositoryProfile;
					IRepositoryContent2 content = repProfile.Content;
					IVisualElementIdentification[] elements = content.Elements;
					// Set on the first match, which also ends the loop.
					bool moreLooking = false;
					int index = 0;
					if (null != elements)
					{
						while (!moreLooking && index < elements.Length)
						{
							// The library must start with "VisuElemTrace," including the comma, so
							// libraries whose names merely begin with VisuElemTrace don't match.
							moreLooking = (
								"VisuFbElemRuntimeTrace".Equals(elements[index].TypeName, StringComparison.OrdinalIgnoreCase)
								&& "Trace".Equals(elements[index].Name, StringComparison.OrdinalIgnoreCase)
								&& elements[index].InstallationLibrary.StartsWith("VisuElemTrace,", StringComparison.OrdinalIgnoreCase));
							++index;
						}
					}
					enabled = moreLooking;
				}
			}
			if (enabled)
			{
				// Something to replace available?
				VisualEditor _editorWithFocus = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				// With no editor open this gate is skipped, and the result of the profile check
				// stands.
				if (null != _editorWithFocus)
				{
					IMetaObject obj = _editorWithFocus.GetObjectToRead();
					IVisualObject visualObj = (IVisualObject) obj.Object;
					IFlatVisualElementList flatList = (IFlatVisualElementList) ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
					flatList.Initialize(visualObj.VisualElemList);
					int index = 0;
					int max = flatList.Count;
					bool moreLooking = false;
					while (!moreLooking && index < max)
					{
						IVisualElem elem = flatList[index];
						// Old elements are matched case-sensitively on name and type, unlike the
						// profile check.
						if ("Trace".Equals(elem.ElementName)
							&& "VisuFbElemTrace".Equals(elem.TypeName))
						{
							moreLooking = true;
						}
						else
						{
							++index;
						}
					}
					enabled = moreLooking;
				}
			}
			return enabled;
		}

		/// <summary>
		/// Returns the name of the command.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.ReplaceTraceElementCommand_Name;
			}
		}

		/// <summary>
		/// Returns the description of the command.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.ReplaceTraceElementCommand_Description;
			}
		}

		/// <summary>
		/// Returns the tooltip of the command.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Strings.ReplaceTraceElementCommand_Tooltip;
			}
		}

		/// <summary>
		/// The command line that executes this command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Performs the command.
		/// </summary>
		/// <param name="arguments">You wish.</param>
		public void ExecuteBatch(string[] arguments)
		{
			// This command is not enabled if there is no editor.
			VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// Relies on an open editor, as Enabled requires.
			editor.Save(true);

			IMetaObject obj = editor.GetObjectToRead();
			IVisualObject visualObj = (IVisualObject) obj.Object;
			IUndoableAction replacementAction = TraceElementConverter.ReplaceElements(obj, visualObj.VisualElemList);
			IUndoableAction[] actionArray = null;
			// No action means nothing to replace; DoReplacements then reports zero.
			if (replacementAction != null)
			{
				actionArray = new IUndoableAction[] { replacementAction };
			}
			DoReplacements(actionArray, editor);
		}
	}
}
