/*
 * Provides the commands that enable, disable and toggle the breakpoint at the current editor
 * position of the online application, a command that opens the editor at the statement where that
 * application is halted, and the category that groups them. Each command exposes UI properties
 * (name, tooltip, icons, visibility, enabled state) and a batch entry point that checks its
 * arguments before changing breakpoints through the breakpoint manager. Enable and Disable take
 * the breakpoint and instance path from Common.FindCurrentBreakpoint. Toggle instead asks the
 * compiled POU's breakpoint list for a location at the caret, then matches an existing breakpoint
 * by position and length or creates one. The three breakpoint commands each keep a flag that makes
 * a call arriving during a running execution return without effect.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command to enable a breakpoint.
	/// </summary>
	[TypeGuid("{54CBCD5F-8EDB-4261-90C2-9D3B83758B58}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_edit_breakpoint.htm")]
	public class EnableBreakpoint : IStandardCommand
	{
		/// <summary>
		/// READ_INTRO_CREATEBATCHARGUMENTS
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Enable takes no batch arguments, which matches DoExecuteBatch rejecting any
			// non-empty array.
			return new string[0];
		}

		/// <summary>
		/// READ_INTRO_TOOLTIPTEXT
		/// </summary>
		public string ToolTipText
		{
			get
			{
				// The tooltip reuses the localized command name.
				return Name;
			}
		}

		/// <summary>
		/// READ_INTRO_ISVISIBLE
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// In a context menu the command appears only when it can run right now; outside a
			// context menu visibility depends only on debug support of the active application's
			// device.
			return bContextMenu ? this.Enabled : OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug);
		}

		/// <summary>
		/// READ_INTRO_LARGEICON
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				// The same icon serves both sizes.
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// READ_INTRO_DESRIPTION
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.EnableBreakpointCommandDescription;
			}
		}

		/// <summary>
		/// READ_INTRO_NAME
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.EnableBreakpointCommandName;
			}
		}

		/// <summary>
		/// READ_INTRO_ENABLED
		/// </summary>
		public bool Enabled
		{
			get
			{
				string instancePath;
				// Gives the breakpoint at the current position and the instance path; the as-cast
				// yields null for any IBP that is not a BP, which disables the command.
				BP bp = Common.FindCurrentBreakpoint(out instancePath) as BP;
				// Requires a breakpoint not yet enabled for this instance, a primary project, a
				// frame with debug support, an online-capable front editor whose online
				// application is the active application, and inactive flow control. Short-circuit
				// order matters: Frame and EditorViewInFront are null-checked before the casts
				// that dereference them.
				return bp != null && !bp.IsEnabledForInstance(instancePath) && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug) && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty && Common.ActiveApplicationGuid != Guid.Empty && Common.ActiveApplicationGuid == ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication && !Common.FlowControlActive(Common.ActiveApplicationGuid);
			}
		}

		/// <summary>
		/// READ_INTRO_EXECUTEBATCH
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// All batch logic, including the reentrancy guard, lives in DoExecuteBatch.
			this.DoExecuteBatch(arguments);
		}

		/// <summary>
		/// True while DoExecuteBatch runs; a call arriving meanwhile returns immediately instead of
		/// changing the breakpoint twice.
		/// </summary>
		private bool _bIsCommandoExecuting = false;

		/// <summary>
		/// READ_INTRO_ADDEDTOUI
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// If no CommandBar icon is specified, the CommandManager asks the command for an icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get 
			{
				// Icon loaded by resource name, resolved relative to this command's type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.EnabledBreakpoint.ico");
			}
		}

		/// <summary>
		/// READ_INTRO_REMOVEDFROMUI
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// READ_INTRO_CATEGORY
		/// </summary>
		public Guid Category
		{
			get
			{
				// All four commands report the same category Guid, read from the category's
				// TypeGuid attribute.
				return BreakpointCommandCategory.TypeGuid;
			}
		}

		/// <summary>
		/// Batch path words; BatchCommand returns this static array itself rather than a copy.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "breakpoints", "enable" };

		/// <summary>
		/// READ_INTRO_BATCHCOMMAND
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Checks run in order: reentrancy guard, null arguments, any argument at all, then a
		/// missing frame, because the breakpoint is found from the editor and cannot be resolved
		/// without the interactive UI.
		/// </summary>
		private void DoExecuteBatch(string[] arguments)
		{
			// if this method is already running, don't call it again
			if (_bIsCommandoExecuting == true) return;

			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			try
			{
				// Set inside the try so the finally clears it even when the breakpoint manager
				// throws.
				_bIsCommandoExecuting = true;

				string instancePath = String.Empty;
				// Re-resolves the breakpoint at execution time rather than trusting the state seen
				// by Enabled.
				BP bp = Common.FindCurrentBreakpoint(out instancePath) as BP;
				if (bp != null)
				{
					// Three cases: disabled with no instance path enables it with an emptied
					// instance list; disabled with a path enables it only for that instance;
					// enabled but not for this instance adds the instance. A breakpoint already
					// enabled for the instance is left unchanged.
					if (!bp.IsEnabled && String.IsNullOrEmpty(instancePath))
					{
						// Clears any earlier instance restriction before enabling, so the
						// breakpoint is not limited to instances from a previous state.
						APEnvironment.BPMgr.SetInstancePaths(bp, new string[] { });
						APEnvironment.BPMgr.EnableBreakpoint(bp);
					}
					else if (!bp.IsEnabled && !String.IsNullOrEmpty(instancePath))
					{
						// Replaces the whole instance list, so instances listed before disabling
						// are not restored.
						APEnvironment.BPMgr.SetInstancePaths(bp, new string[] { instancePath });
						APEnvironment.BPMgr.EnableBreakpoint(bp);
					}
					else if (bp.IsEnabled && !bp.IsEnabledForInstance(instancePath))
					{
						// Extends the list instead of replacing it, keeping the instances already
						// enabled.
						APEnvironment.BPMgr.AddInstancePaths(bp, new string[] { instancePath });
					}
				}
			}
			finally
			{
				_bIsCommandoExecuting = false;
			}
		}
	}

	/// <summary>
	/// Command to disable a breakpoint.
	/// </summary>
	[TypeGuid("{79F0A788-5E37-4F60-8C12-A320B09194C1}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_edit_breakpoint.htm")]
	public class DisableBreakpoint : IStandardCommand
	{
		/// <summary>
		/// READ_INTRO_CREATEBATCHARGUMENTS
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Disable takes no batch arguments either.
			return new string[0];
		}

		/// <summary>
		/// READ_INTRO_TOOLTIPTEXT
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// READ_INTRO_ISVISIBLE
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Same visibility rule as Enable, driven by this command's own Enabled.
			return bContextMenu ? this.Enabled : OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug);
		}

		/// <summary>
		/// READ_INTRO_LARGEICON
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// READ_INTRO_DESRIPTION
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.DisableBreakpointCommandDescription;
			}
		}

		/// <summary>
		/// READ_INTRO_NAME
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.DisableBreakpointCommandName;
			}
		}

		/// <summary>
		/// READ_INTRO_ENABLED
		/// </summary>
		public bool Enabled
		{
			get
			{
				string instancePath;
				BP bp = Common.FindCurrentBreakpoint(out instancePath) as BP;
				// Mirror of the Enable condition, requiring the breakpoint to be enabled for this
				// instance. Unlike Enable it does not check flow control, so disabling stays
				// possible while flow control is active.
				return bp != null && bp.IsEnabled && bp.IsEnabledForInstance(instancePath) && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug) && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty && Common.ActiveApplicationGuid != Guid.Empty && Common.ActiveApplicationGuid == ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication;
			}
		}

		/// <summary>
		/// READ_INTRO_EXECUTEBATCH
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			this.DoExecuteBatch(arguments);
		}

		/// <summary>
		/// Reentrancy flag, cleared in DoExecuteBatch's finally block.
		/// </summary>
		private bool _bIsCommandoExecuting = false;

		/// <summary>
		/// READ_INTRO_ADDEDTOUI
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// If no CommandBar icon is specified, the CommandManager asks the command for an icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.DisabledBreakpoint.ico");
			}
		}

		/// <summary>
		/// READ_INTRO_REMOVEDFROMUI
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// READ_INTRO_CATEGORY
		/// </summary>
		public Guid Category
		{
			get
			{
				return BreakpointCommandCategory.TypeGuid;
			}
		}

		/// <summary>
		/// Batch path words for disabling.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "breakpoints", "disable" };

		/// <summary>
		/// READ_INTRO_BATCHCOMMAND
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Same argument and frame checks as Enable before any breakpoint is touched.
		/// </summary>
		private void DoExecuteBatch(string[] arguments)
		{
			// if this method is already running, don't call it again
			if (_bIsCommandoExecuting == true) return;

			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			try
			{
				_bIsCommandoExecuting = true;

				string instancePath = String.Empty;
				BP bp = Common.FindCurrentBreakpoint(out instancePath) as BP;
				// Disabled or missing breakpoints are left alone.
				if (bp != null && bp.IsEnabled)
				{
					// With no instance paths the whole breakpoint is disabled.
					if (bp.InstancePaths.Count() == 0)
					{
						APEnvironment.BPMgr.DisableBreakpoint(bp);
					}
					else if (!String.IsNullOrEmpty(instancePath) && bp.IsEnabledForInstance(instancePath) == true)
					{
						// With instance paths, only the current instance is removed; an empty
						// instance path or one the breakpoint is not enabled for leaves it
						// unchanged.
						APEnvironment.BPMgr.RemoveInstancePaths(bp, new string[] { instancePath });
					}
				}
			}
			finally
			{
				_bIsCommandoExecuting = false;
			}
		}
	}

	/// <summary>
	/// Command to toggle a breakpoint.
	/// </summary>
	[TypeGuid("{16992649-CE8C-42ab-8650-1FC941F95AFE}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_toggle_breakpoint.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Toggle_Breakpoint.htm")]
	public class ToggleBreakpointCommand : IStandardCommand
	{
		/// <summary>
		/// READ_INTRO_CREATEBATCHARGUMENTS
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// display a user prompt if flow control is active
			if (Common.FlowControlActive(Common.ActiveApplicationGuid) && APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid) is IOnlineApplication12)
			{
				// The prompt's result is ignored; the command returns the marker whether the user
				// picks OK or Cancel.
				APEnvironment.MessageService.Prompt(Strings.SwitchOffFlowControlPrompt, PromptChoice.OKCancel, PromptResult.OK, "SwitchOffFlowControlQuery");
				// The one-element array makes DoExecuteBatch return without toggling: for example
				// ["!"] has length 1 and hits the early return.
				return new string[] { "!" };
			}
			// Without active flow control the empty array lets the toggle run.
			return new string[0];
		}

		/// <summary>
		/// READ_INTRO_TOOLTIPTEXT
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// READ_INTRO_ISVISIBLE
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Same visibility rule as the other breakpoint commands.
			return bContextMenu ? this.Enabled : OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug);
		}

		/// <summary>
		/// READ_INTRO_LARGEICON
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// READ_INTRO_DESRIPTION
		/// </summary>
		public string Description
		{
			get
			{
				// Texts are fetched by resource key through the resource manager rather than
				// through generated Strings properties.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToggleBreakpointCommandDescription");
			}
		}

		/// <summary>
		/// READ_INTRO_NAME
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToggleBreakpointCommandName");
			}
		}

		/// <summary>
		/// READ_INTRO_ENABLED
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Unlike Enable and Disable no existing breakpoint is required, since toggling can
				// create one. Device editor frames are excluded, and flow control is handled
				// through CreateBatchArguments instead of here.
				return APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug) && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode && !(APEnvironment.Engine.Frame.EditorViewInFront is PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame) && ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication != Guid.Empty && Common.ActiveApplicationGuid != Guid.Empty && Common.ActiveApplicationGuid == ((IHasOnlineMode)APEnvironment.Engine.Frame.EditorViewInFront).OnlineState.OnlineApplication;
			}
		}

		/// <summary>
		/// READ_INTRO_EXECUTEBATCH
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			this.DoExecuteBatch(arguments);
		}

		/// <summary>
		/// Reentrancy flag for DoExecuteBatch.
		/// </summary>
		private bool _bIsCommandoExecuting = false;

		/// <summary>
		/// READ_INTRO_ADDEDTOUI
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// If no CommandBar icon is specified, the CommandManager asks the command for an icon.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get 
			{
				// No icon is supplied, so LargeIcon is null as well.
				return null;
			}
		}

		/// <summary>
		/// READ_INTRO_REMOVEDFROMUI
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// READ_INTRO_CATEGORY
		/// </summary>
		public Guid Category
		{
			get
			{
				return BreakpointCommandCategory.TypeGuid;
			}
		}

		private static readonly string[] BATCH_COMMAND = { "breakpoints", "toggle" };

		/// <summary>
		/// READ_INTRO_BATCHCOMMAND
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Executes the batch version of this action.
		/// </summary>
		/// <param name="arguments">Arguments for the batch command.</param>
		private void DoExecuteBatch(string[] arguments)
		{
			//if this method is already running, don't call it again
			if (_bIsCommandoExecuting == true) return;

			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// A single argument only comes from the flow-control marker, so the command quietly
			// does nothing.
			if (arguments.Length == 1)
				//from create batch arguments to display a flow control prompt
				return;

			// Two or more arguments are reported against an expected count of zero.
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			try
			{
				// Set inside the try so the finally always resets it, including on the early
				// returns below.
				_bIsCommandoExecuting = true;

				// The toggle breakpoint command has several modes:
				// o clear a breakpoint for all instances
				// o clear breakpoint individually for the current instance
				// o set a breakpoint on all instances
				// o set breakpoint on current instance

				Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
				Debug.Assert(APEnvironment.Engine.Frame != null);
				// Enabled ensures these preconditions before the UI runs the command; the asserts
				// check them only in debug builds.
				IEditorView ed = APEnvironment.Engine.Frame.EditorViewInFront;
				IHasOnlineMode ohs = ed as IHasOnlineMode;
				Debug.Assert(ohs != null);
				Debug.Assert(ohs.OnlineState.OnlineApplication != Guid.Empty);
				
				long pos;
				// Only the caret position is used; the selection length is discarded.
				ed.GetSelection(out pos, out int _);
				if (ed is IHasModifiableBreakpoints)
					pos = (ed as IHasModifiableBreakpoints).ModifyPositionForBreakpoint(pos);

				BP bp = null;
				long resultingBpPos = 0;
				int resultingBpLen = 0;
				IBreakpoint resultingBpFromLM = null;
				// If there is no compile context, no compiled POU for the editor or no breakpoint
				// list, resultingBpFromLM stays null and the warning branch runs.
				ICompileContext cc = LMHelper.GetCompileContext(ohs.OnlineState.OnlineApplication);
				if (cc != null)
				{
					ICompiledPOU cPOU = LMHelper.FindCompiledPOU(cc, ed);
					if (cPOU != null)
					{
						IBreakpointList bpList = cPOU.BreakpointList;
						if (bpList != null)
						{
							// Asks the language model for a breakpoint location at the source
							// position; its position and length identify the breakpoint in the
							// manager.
							resultingBpFromLM = bpList.FindBySourcePosition(new MySourcePosition(ed.Editor.ProjectHandle, ed.Editor.ObjectGuid, pos));
							if (resultingBpFromLM != null)
							{
								resultingBpLen = resultingBpFromLM.Position.Length;
								// PositionCombination is the value compared against IBP.Position
								// below.
								resultingBpPos = resultingBpFromLM.Position.PositionCombination;
							}
						}
					}
				}

				if (resultingBpFromLM != null)
				{
					// The first breakpoint of this application and object with the same position
					// and length is reused.
					IBP[] bps = APEnvironment.BPMgr.GetBreakpoints(ohs.OnlineState.OnlineApplication, ed.Editor.ProjectHandle, ed.Editor.ObjectGuid);
					Debug.Assert(bps != null);
					foreach (IBP ibp in bps)
					{
						if (ibp.Position == resultingBpPos && ibp.Length == resultingBpLen)
						{
							bp = ibp as BP;
							break;
						}
					}

					// Takes the instance path from the online state, passed through
					// ExtractValidInstancePath first.
					string instancePath = LMHelper.ExtractValidInstancePath(ohs.OnlineState.OnlineApplication, ohs.OnlineState.InstancePath);

					if (bp == null)//none found => create a new one
					{
						// Creates the breakpoint at the language model's position for the current
						// instance with HitCountCondition.Always, then sets and enables it;
						// nothing else runs after creation.
						bp = APEnvironment.BPMgr.CreateBreakpoint(ohs.OnlineState.OnlineApplication, ed.Editor.ProjectHandle, ed.Editor.ObjectGuid, resultingBpPos, instancePath, null, HitCountCondition.Always, -1) as BP;
						APEnvironment.BPMgr.SetBreakpoint(bp);
						APEnvironment.BPMgr.EnableBreakpoint(bp);
						return;
					}
					
					// A locked breakpoint is not changed; the user gets a warning naming the
					// location.
					if (bp.Locked)
					{
						string sWarning = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpoint");
						string sLocation = Common.GetLocationText(ed.Editor.ProjectHandle, ed.Editor.ObjectGuid, pos);
						string sp = string.Format(sWarning, sLocation);
						APEnvironment.MessageService.Warning(sp, "CannotSetBreakpoint", sLocation);
						return;
					}

					// Enabled examples: paths {} is cleared; {A} with current A is cleared; {A,B}
					// with current A becomes {B}; {A} with current B becomes {A,B}.
					if (bp.IsEnabled)
					{
						if (bp.InstancePaths.Count() == 0
							|| (bp.InstancePaths.Count() == 1 && bp.IsEnabledForInstance(instancePath)))
						{
							APEnvironment.BPMgr.ClearBreakpoint(bp);
							return;
						}

						if (bp.IsEnabledForInstance(instancePath))
						{
							APEnvironment.BPMgr.RemoveInstancePaths(bp, new string[] { instancePath });
							// If removing the instance empties the list, the breakpoint is cleared
							// rather than left with no instances.
							if (bp.InstancePaths.Count() == 0)
							{
								APEnvironment.BPMgr.ClearBreakpoint(bp);
								return;
							}
						}
						else
							APEnvironment.BPMgr.AddInstancePaths(bp, new string[] { instancePath });
					}
					else
					{
						// A disabled breakpoint comes back only for the current instance,
						// replacing any earlier instance list.
						APEnvironment.BPMgr.SetInstancePaths(bp, new string[] { instancePath });
						APEnvironment.BPMgr.EnableBreakpoint(bp);
					}
				}
				else
				{
					// No breakpoint location exists at the caret, so the user is warned with the
					// formatted location text.
					string sWarning = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotSetBreakpoint");
					string sLocation = Common.GetLocationText(ed.Editor.ProjectHandle, ed.Editor.ObjectGuid, pos);
					string sp = string.Format(sWarning, sLocation);
					APEnvironment.MessageService.Warning(sp, "CannotSetBreakpoint", sLocation);
				}
			}
			finally
			{
				// Always cleared so later toggles are not blocked.
				_bIsCommandoExecuting = false;
			}
		}
	}


	/// <summary>
	/// Command to show the current statement.
	/// </summary>
	[TypeGuid("{0D232328-C966-41a2-9869-B86ED063B225}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_show_next_statement.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Show_Current_Statement.htm")]
	public class ShowCurrentStatementCommand : IStandardCommand
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ShowCurrentStatementCommand()
		{
			// Subscribes so the editor follows the halt position whenever the online manager
			// reports a position change, not only when the command is invoked.
			APEnvironment.OnlineMgr.CurrentPositionChanged += OnCurrentPositionChanged;
		}
		/// <summary>
		/// READ_INTRO_CREATEBATCHARGUMENTS
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// This command takes no batch arguments.
			return new string[0];
		}

		/// <summary>
		/// READ_INTRO_TOOLTIPTEXT.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// READ_INTRO_ISVISIBLE
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Never shown in context menus; elsewhere shown only with debug support.
			return !bContextMenu && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug);
		}

		/// <summary>
		/// READ_INTRO_LARGEICON
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// READ_INTRO_DESRIPTION
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowCurrentStatementCommandDescription");
			}
		}

		/// <summary>
		/// READ_INTRO_NAME
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowCurrentStatementCommandName");
			}
		}

		/// <summary>
		/// READ_INTRO_ENABLED
		/// </summary>
		public bool Enabled
		{
			get
			{
				// no online application ?
				if (Common.ActiveApplicationGuid == Guid.Empty)
					return false;

				// Without debug support the command stays disabled even when an application is
				// active.
				if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Debug))
					return false;

				// The active Guid may have no online application object, which also disables the
				// command.
				IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
				if (oa == null)
					return false;

				// Enabled only while logged in and halted at a breakpoint.
				return oa.IsLoggedIn && oa.ApplicationState == ApplicationState.halt_on_bp;
			}
		}

		/// <summary>
		/// READ_INTRO_EXECUTEBATCH
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Same argument and frame checks as the breakpoint commands, but without a reentrancy
			// flag.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BATCH_COMMAND);
			try
			{
				// Any exception is shown to the user as an error message instead of propagating to
				// the caller.
				ShowCurrentStatement();
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.ToString(), "ShowCurrentStatementCommandError");
			}
		}

		/// <summary>
		/// Shared by the batch command and the position-changed handler. It leaves without action
		/// unless the loaded code matches the compiled project and the command is allowed to run,
		/// then opens the first usable call-stack location or falls back to the breakpoint
		/// manager's current statement.
		/// </summary>
		private void ShowCurrentStatement()
		{
			// Defaults stay unused unless a location is found below.
			int iProjHandle = -1;
			Guid objectGuid = Guid.Empty;
			long pos = -1;
			int len;
			string instancePath = string.Empty;
			string func;
			int funcOffset;
			bool foundOnlineInfoSET = false;

			// The cast yields null for applications that lack IOnlineApplication10, and then
			// nothing happens.
			IOnlineApplication10 app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid) as IOnlineApplication10;

			if (app == null)
				return;

			Guid compileId = Guid.Empty; Guid downloadId = Guid.Empty;
			// Fills compileId and downloadId from the language model for comparison with the
			// CodeId and DataId of the application.
			APEnvironment.LanguageModelMgr.GetDownloadIds(Common.ActiveApplicationGuid, ref compileId, ref downloadId);
			if (!(downloadId.Equals(app.DataId) && compileId.Equals(app.CodeId)))
			{ 	// download id and compile id must match - otherwise the ShowCurrentStatement command might 
				// jump to wrong position in editor (the .OnlineInfo.SET hack has wrong info until first halt in debugger)
				return;
			}

			//DebuggerService enable-state has to match online application's ApplicationState.
			bool commandChecked = false;
			// If the command manager is an ICommandManager9 and holds a customized command for
			// this command, its enabled state decides; otherwise the running-state check below
			// applies.
			ICommandManager9 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager9;
			if (cmdMgr != null)
			{
				// Same Guid as this class's TypeGuid attribute.
				var cc = cmdMgr.GetCustomizedCommand(new System.Guid("{0D232328-C966-41a2-9869-B86ED063B225}"));
				if (cc != null)
				{
                    if (cc.GetEnabled(this) == false)
                    { 
                        return;
                    }
                    // Marks that the customized command already decided, so the running-state
                    // check is skipped.
                    commandChecked = true;
				}
			}

			// Without that decision, a running application is not shown.
			if (!commandChecked && app.ApplicationState == ApplicationState.run)
				return;

			// Walks the call stack from its first entry and takes the first entry with a source
			// position whose project source is available, or any such entry when the application
			// is not halted at a breakpoint.
			if (app.CurrentPosition != null && app.CallStack.Length > 0)
			{
				foreach (var entry in app.CallStack)
				{
					IDataLocationInformation loc = null;
					// Only ICallStackEntry2 entries carry location information; others are
					// skipped.
					if (entry is ICallStackEntry2)
						loc = (entry as ICallStackEntry2).LocationInformation;

					if (loc != null && loc.SourcePosition != null)
					{
						if (Common.IsSourceForProjectAvailable(loc.SourcePosition.ProjectHandle) || app.ApplicationState != ApplicationState.halt_on_bp)
						{
							//use debugger position info
							foundOnlineInfoSET = true;
							iProjHandle = loc.SourcePosition.ProjectHandle;
							objectGuid = loc.SourcePosition.ObjectGuid;
							// Combines position and offset into the single position value passed
							// to OpenOnlineEditorView.
							pos = PositionHelper.CombinePosition(loc.SourcePosition.Position, loc.SourcePosition.PositionOffset);
							instancePath = loc.EditorInstancePath;
							break;
						}
					}
				}
			}

			//use .OnlineInfo.SET hack?
			if (foundOnlineInfoSET == true)
			{
                // Opens the editor at the call-stack location found above.
                Common.OpenOnlineEditorView(iProjHandle, objectGuid, pos, instancePath);
			}
            else if (APEnvironment.BPMgr.GetCurrentStatement(Common.ActiveApplicationGuid, out iProjHandle, out objectGuid, out pos, out len, out instancePath, out func, out funcOffset))
			{
                // Fallback through the breakpoint manager; when it returns false no editor is
                // opened.
                Common.OpenOnlineEditorView(iProjHandle, objectGuid, pos, instancePath);
            }
		}

		/// <summary>
		/// Batch path words for showing the current statement.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "breakpoints", "showcurrentstatement" };

		/// <summary>
		/// READ_INTRO_ADDEDTOUI
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// READ_INTRO_LARGEICON
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get 
			{
				// Icon loaded by resource name, resolved relative to this command's type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.ShowCurrentStatementSmall.ico");
			}
		}

		/// <summary>
		/// READ_INTRO_REMOVEDFROMUI
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// READ_INTRO_CATEGORY
		/// </summary>
		public Guid Category
		{
			get
			{
				return BreakpointCommandCategory.TypeGuid;
			}
		}

		/// <summary>
		/// READ_INTRO_BATCHCOMMAND
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Reacts only when a frame exists and the event concerns the active application; position
		/// changes of other applications are ignored.
		/// </summary>
		private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Frame != null && e.GuidObject == Common.ActiveApplicationGuid)
					ShowCurrentStatement();
			}
			catch
			{
				//ignore exceptions to prevent Windows message loop from failing
			}
		}
	}


	/// <summary>
	/// The command category in which the comands (enabled, disabled) can be found.
	/// </summary>
	[TypeGuid("{E35DE37D-BA0A-4096-BD8D-77E39CDF85BC}")]
	public class BreakpointCommandCategory : ICommandCategory
	{
		/// <summary>
		/// READ_INTRO_TEXT
		/// </summary>
		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointCommandCategoryText");
			}
		}

		/// <summary>
		/// READ_INTRO_DESRIPTION
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointCommandCategoryDescription");
			}
		}

		/// <summary>
		/// Guid of this type.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the attribute by reflection on every call; index 0 is valid because this
				// class carries a TypeGuid attribute.
				TypeGuidAttribute attr = ((TypeGuidAttribute[])typeof(BreakpointCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0];
				return attr.Guid;
			}
		}
	}

	/// <summary>
	/// Wraps the online manager's feature check for the active application, used by the commands'
	/// visibility and enabled logic.
	/// </summary>
	static class OnlineDeviceFeatureHelper
	{
		internal static bool CheckFeatureSupport(OnlineFeatureEnum feature)
		{
			return APEnvironment.OnlineMgr.CheckActiveApplicationFeatureSupport(feature);
		}
	}
}
