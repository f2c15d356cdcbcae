/*
 * Wraps a message service so that prompts and notices whose message key is in a filter set are
 * suppressed, with a fixed answer for prompts, while every other call goes to the richest
 * interface the wrapped service supports. It also defines a command that compares the primary
 * project against a base project and shows both in a diff view. The base project is opened
 * read-only from a file or checked out from source control. CreateBatchArguments builds, from a
 * dialog, the exact argument array that ExecuteBatch parses. A second command commits accepted
 * differences in the modifiable diff view and then refreshes the open diff viewers. Both commands
 * share their view state through DiffViewManager.Instance, which the compare command clears and
 * attaches to and the accept command reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>Used to show only certain prompts in diff view.
	/// e.g. We don't want to see prompts about saving the current project.
	/// </summary>
	class FilteringMessageService : IMessageService5, IMessageService4, IMessageService3, IMessageService2, IMessageService
	{
		/// <summary>Construct a new FilteringMessageService that delegates to <paramref name="msOrig"/>.</summary>
		public FilteringMessageService(IMessageService msOrig, IEnumerable<string> filteredKeys) {
			// Both arguments are required, but Debug.Assert only checks this in debug builds.
			Debug.Assert(msOrig != null && filteredKeys != null);
			this.m_msOrig = msOrig;
			// Every keyed overload below checks membership in this set before doing anything else.
			this.m_filteredKeys = new Set<string>(filteredKeys);
		}

		/// <summary>
		/// Overloads without a message key cannot be filtered, so they always pass through. If the
		/// wrapped service lacks IMessageService5, the details handler and its arguments are
		/// dropped and a plain Error is shown.
		/// </summary>
		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			} else {
				this.m_msOrig.Error(stMessage);
			}
		}

		/// <summary>
		/// Same fallback as ErrorWithDetails: an older inner service shows the warning without the
		/// details link.
		/// </summary>
		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			} else {
				this.m_msOrig.Warning(stMessage);
			}
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs);
			} else {
				this.m_msOrig.Information(stMessage);
			}
		}
		
		/// <summary>
		/// An unkeyed prompt is always shown. The plain Prompt fallback loses the details link but
		/// keeps the caller's defaultResult.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs);
			}
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs);
			}
			return this.m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}
 	 
		/// <summary>
		/// Fallback has three levels: IMessageService5 keeps everything, IMessageService2 keeps the
		/// stored-result option but drops details, and plain Prompt keeps only the message, choice
		/// and default.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) {
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs);
			} else if (this.m_msOrig is IMessageService2) {
				return ((IMessageService2)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			} else {
				return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
			}
		}

		public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			// A filtered key makes the error vanish entirely, and no call reaches the wrapped
			// service.
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			// Fallback order: IMessageService5 keeps details, key and arguments, IMessageService3
			// keeps key and arguments but drops details, and the base interface keeps only the
			// message text.
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Error(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Error(stMessage);
			}
		}

		public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Warning(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Warning(stMessage);
			}
		}

		public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			if (this.m_msOrig is IMessageService5) {
				((IMessageService5)this.m_msOrig).InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Information(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Information(stMessage);
			}
		}

		/// <summary>
		/// Gives the answer returned for a suppressed prompt, based only on the choice set. For
		/// example, YesNo or YesNoCancel gives No, RetryCancel gives Cancel, AbortRetryIgnore gives
		/// Ignore, and OK or OKCancel gives OK.
		/// </summary>
		static private PromptResult DefaultPromptResult(PromptChoice choice) {
			switch (choice) {
				case PromptChoice.OK:
				case PromptChoice.OKCancel:			return PromptResult.OK;
				case PromptChoice.YesNo:
				case PromptChoice.YesNoCancel:		return PromptResult.No;
				case PromptChoice.RetryCancel:		return PromptResult.Cancel;
				case PromptChoice.AbortRetryIgnore:	return PromptResult.Ignore;
			}
			// Any PromptChoice not listed above also yields OK.
			return PromptResult.OK;
		}

		/// <summary>
		/// For a filtered key the caller's defaultResult is ignored. For example, a filtered
		/// YesNoCancel prompt returns No without showing anything.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return DefaultPromptResult(choice);
			}
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			}
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				// A suppressed multi-item prompt reports an empty array, not one sized to items,
				// so code that indexes selection by item position gets an index out of range.
				selection = new bool[0];
				return DefaultPromptResult(choice);
			} 
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, items, choice, defaultResult, out selection, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			}
			return this.m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}
 	 
		/// <summary>
		/// Fallback has four levels: IMessageService5, then IMessageService3 (keeps the key and
		/// stored-result option), then IMessageService2 (keeps the stored-result option only), then
		/// plain Prompt.
		/// </summary>
		public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return DefaultPromptResult(choice);
			}
			if (this.m_msOrig is IMessageService5) {
				return ((IMessageService5)this.m_msOrig).PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			} else if (this.m_msOrig is IMessageService2) {
				return ((IMessageService2)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			}
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// A suppressed multiple-choice prompt returns 0, the first option, whatever
		/// nInitialSelection is. There is no fallback below IMessageService4, so an older inner
		/// service causes NotSupportedException.
		/// </summary>
		public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return 0;
			}
			// Both casts are done up front. IMessageService5 is preferred, and IMessageService4 is
			// used only without it, dropping the details link.
			IMessageService5 ms5 = this.m_msOrig as IMessageService5;
			IMessageService4 ms4 = this.m_msOrig as IMessageService4;
			if (ms5 != null) {
				return ms5.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
			} else if (ms4 != null) {
				return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			} else {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Same filtering and 0 result as the details variant, but requires IMessageService4
		/// directly.
		/// </summary>
		public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return 0;
			}
			IMessageService4 ms4 = this.m_msOrig as IMessageService4;
			if (ms4 != null) {
				return ms4.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
			} else {
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The IMessageService3 keyed notices filter first, then fall back to the message-only
		/// overload when the inner service is older.
		/// </summary>
		public void Error(string stMessage, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Error(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Error(stMessage);
			}
		}

		public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Warning(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Warning(stMessage);
			}
		}

		public void Information(string stMessage, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return;
			}
			if (this.m_msOrig is IMessageService3) {
				((IMessageService3)this.m_msOrig).Information(stMessage, stMessageKey, messageArguments);
			} else {
				this.m_msOrig.Information(stMessage);
			}
		}

		/// <summary>
		/// A filtered key returns the choice-based default. Otherwise the key and arguments are
		/// forwarded only if IMessageService3 is available.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return DefaultPromptResult(choice);
			}
			if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments);
			}
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// Like the details variant, a suppressed prompt returns an empty selection array together
		/// with the choice-based default.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				selection = new bool[0];
				return DefaultPromptResult(choice);
			}
			if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, items, choice, defaultResult, out selection, stMessageKey, messageArguments);
			}
			return this.m_msOrig.Prompt(stMessage, items, choice, defaultResult, out selection);
		}
 	 
		/// <summary>
		/// Without IMessageService3 this drops straight to plain Prompt. IMessageService2 is not
		/// tried here, so the stored-result text and key are not passed on.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) {
			if (this.m_filteredKeys.Contains(stMessageKey)) {
				return DefaultPromptResult(choice);
			}
			if (this.m_msOrig is IMessageService3) {
				return ((IMessageService3)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments);
			}
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// Unkeyed, so it is never filtered, and the stored-result arguments survive only if the
		/// inner service implements IMessageService2.
		/// </summary>
		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) {
			if (this.m_msOrig is IMessageService2) {
				return ((IMessageService2)this.m_msOrig).Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey);
			} 
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		/// <summary>
		/// With an inner service older than IMessageService2, resetting a stored result does
		/// nothing.
		/// </summary>
		public void ResetStoredResult(string stStoredResultKey) {
			if (this.m_msOrig is IMessageService2) {
				((IMessageService2)this.m_msOrig).ResetStoredResult(stStoredResultKey);
			}
		}

		/// <summary>
		/// The base IMessageService members are passed through unchanged, because they carry no key
		/// to filter on.
		/// </summary>
		public void Error(string stMessage) {
			this.m_msOrig.Error(stMessage);
		}

		public void Warning(string stMessage) {
			this.m_msOrig.Warning(stMessage);
		}

		public void Information(string stMessage) {
			this.m_msOrig.Information(stMessage);
		}

		public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) {
			return this.m_msOrig.Prompt(stMessage, choice, defaultResult);
		}

		#region Dummy implementations
		/// <summary>
		/// This unkeyed multi-item prompt is not forwarded and always throws, whereas the keyed and
		/// details variants reach the wrapped service's version of the same call.
		/// </summary>
		public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) {
			throw new NotSupportedException();
		}
		#endregion

		/// <summary>
		/// The wrapped service, set once in the constructor and used by every forwarding member.
		/// </summary>
		IMessageService	m_msOrig;
		Set<string>		m_filteredKeys;
	}

	/// <summary>Command for invoking project compare.</summary>
	[TypeGuid("{2ACA1CFD-C5B0-420f-904E-96EE3754D8F4}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	public class ProjectCompareCommand : IStandardCommand
	{
		/// <summary>
		/// Same GUID value as in AcceptChangesCommand, so both commands report the same category.
		/// </summary>
		static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
		/// <summary>
		/// The word pair under which this command is addressed in batch execution.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new []{ "project", "compare" };

		#region IBatchExecutable implementation
		/// <summary>
		/// Shows the compare dialog at its last saved state and position. On OK it returns either a
		/// 5-item array (FILE, location, three flags) or a 7-item array (SC, host, port, path,
		/// three flags). Flags are written with bool.ToString, giving "True" or "False", which
		/// bool.TryParse in ExecuteBatch accepts.
		/// </summary>
		public string[] CreateBatchArguments() {
			var dlg = new ProjectCompareDialog();
			// The fixed key under which the dialog's state is restored here and stored after OK,
			// so each opening reuses the previous choices.
			Guid settingsDescriptor = new Guid("{5055CFF0-F1E5-4159-A65F-FE7C702C540C}");
			PELTELOR.ElreVia.Controls.Common.DialogHelper.RestoreStateWithPosition(dlg, settingsDescriptor);
			if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm)) {
				// State is stored only when the dialog is confirmed, so a cancelled edit is not
				// remembered.
				PELTELOR.ElreVia.Controls.Common.DialogHelper.StoreState(dlg, settingsDescriptor);
				if (dlg.ProjectOnDisk) {
					return new [] { "FILE"
								  , dlg.FileLocation
								  , dlg.IgnoreWhitespace.ToString()
								  , dlg.IgnoreComments.ToString()
								  , dlg.IgnoreProperties.ToString() };
				} else {
					return new [] { "SC"
								  , dlg.SCHost
								  , dlg.SCPort.ToString()
								  , dlg.SCLocation
								  , dlg.IgnoreWhitespace.ToString()
								  , dlg.IgnoreComments.ToString()
								  , dlg.IgnoreProperties.ToString() };
				}
			} else {
				// Cancelling the dialog yields null instead of an argument array.
				return null;
			}
		}
		#endregion

		#region ICommand implementation
		public void AddedToUI() {
		}

		public void RemovedFromUI() {
		}

		public Guid Category {
			get { return GUID_FILECOMMANDCATEGORY; }
		}

		public string Name {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ProjectCompareCommandName; }
		}

		public string Description {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ProjectCompareCommandDescription; }
		}

		public string ToolTipText {
			get { return Name; }
		}

		public System.Drawing.Icon SmallIcon {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.DiffViewSmallIcon; }
		}

		public System.Drawing.Icon LargeIcon {
			get { return SmallIcon; }
		}

		/// <summary>
		/// The current primary project is always the "new" side of the comparison, so the command
		/// is disabled without one.
		/// </summary>
		public bool Enabled {
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		/// <summary>
		/// The command is offered in menus and toolbars but never in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu) {
			return !bContextMenu;
		}
		#endregion

		#region IStandardCommand implementation
		public string[] BatchCommand {
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Validates the arguments, obtains a handle for the base project in FILE or SC mode,
		/// finishes loading both projects, then replaces any object diff views with a new project
		/// diff view.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}
			// Argument 0 selects the mode, and each mode checks its exact count below.
			if (arguments.Length < 1) {
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			}
			// The comparison ends in an opened view, so a run without a frame is rejected with
			// BatchInteractiveException.
			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			int projectHandleNew;
			int projectHandleBase;
			string projectLabelNew;
			string projectLabelBase;
			bool isProjectNewFile;
			bool isProjectNewXml;
			bool isProjectBaseFile;
			bool isProjectBaseXml;
			bool ignoreWhitespace;
			bool ignoreComments;
			bool ignoreProperties;
			// FILE layout is "FILE", path, then three bool flags for whitespace, comments and
			// properties. For example, {"FILE", "a.project", "True", "False", "False"} ignores
			// whitespace only.
			if (arguments[0] == "FILE") {
				if (arguments.Length < 5) {
					throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 5);
				}
				if (arguments.Length > 5) {
					throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);
				}
				String projectLocation = arguments[1];
				if (!bool.TryParse(arguments[2], out ignoreWhitespace)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 2, "bool");
				}
				if (!bool.TryParse(arguments[3], out ignoreComments)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 3, "bool");
				}
				if (!bool.TryParse(arguments[4], out ignoreProperties)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");
				}
				
				// Uses the primary project's handle directly, so this path relies on a primary
				// project being open, as Enabled also requires.
				projectHandleNew = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				projectLabelNew = Properties.Resources.CurrentProject;
				isProjectNewFile = false;
				isProjectNewXml = false;
				// The base file is opened read-only, and its handle becomes the base side.
				projectHandleBase = APEnvironment.Engine.Projects.OpenProject(projectLocation, ProjectAttributes.ReadOnly).Handle;
				// The label is the file name followed by its directory in parentheses. For
				// example, "dir\a.project" gives "a.project (dir)".
				projectLabelBase = string.Format("{0} ({1})", System.IO.Path.GetFileName(projectLocation), System.IO.Path.GetDirectoryName(projectLocation));
				isProjectBaseFile = true;
				isProjectBaseXml = false;
			} else if (arguments[0] == "SC") {
				if (arguments.Length < 7) {
					throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 7);
				}
				if (arguments.Length > 7) {
					throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 7);
				}
				// Availability is checked before parsing, so a profile without source control
				// fails even on well-formed arguments.
				if (APEnvironment.SourceControlOrNull == null) {
					throw new BatchExecutionException(BatchCommand, "Source control is not available in the current version profile.");
				}
				String baseHost = arguments[1];
				String basePath = arguments[3];
				int basePort;
				if (!Int32.TryParse(arguments[2], out basePort)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 2, "int");
				}
				if (!bool.TryParse(arguments[4], out ignoreWhitespace)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");
				}
				if (!bool.TryParse(arguments[5], out ignoreComments)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 5, "bool");
				}
				if (!bool.TryParse(arguments[6], out ignoreProperties)) {
					throw new BatchWrongArgumentTypeException(BatchCommand, 6, "bool");
				}

				projectHandleNew = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				projectLabelNew = Properties.Resources.CurrentProject;
				isProjectNewFile = false;
				isProjectNewXml = false;
				// Checks the base project out into the temp directory under a random file name
				// with its extension replaced by ".project". For example, a random name
				// "abcd1234.xyz" becomes "abcd1234.project".
				projectHandleBase = APEnvironment.SourceControlOrNull.CreateNewProjectFromSourceControl(baseHost, basePort, basePath, Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), ".project"));
				// The source-control base gets an empty label and, unlike the FILE mode, is
				// flagged as XML.
				projectLabelBase = "";
				isProjectBaseFile = true;
				isProjectBaseXml = true;
				// A negative handle ends the command quietly, with no view opened and no exception
				// thrown.
				if (projectHandleBase < 0) {
					return;
				}
			} else {
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, "FILE/SC");
			}
			((IObjectManager)APEnvironment.ObjectMgr).FinishLoadProject(projectHandleNew);
			((IObjectManager)APEnvironment.ObjectMgr).FinishLoadProject(projectHandleBase);

			//Create a new DiffView for the both projects.
			IDiffView diffView = (IDiffView) APEnvironment.Engine.Frame.OpenView(
				Common.GUID_DIFFVIEWFACTORY, null);
			// If the frame returns no diff view, nothing more happens and the loaded base project
			// is left as is.
			if (diffView != null) {
				// Close any object diff views that may be around. 
				foreach (DiffView dv in DiffViewManager.Instance.GetObjectDiffViews()) {
					// Object diff views from an earlier comparison are closed before the manager
					// is cleared, so none stays on screen without being tracked.
					APEnvironment.Engine.Frame.CloseView(dv);
				}
				DiffViewManager.Instance.Clear();
				// The new side is flagged as neither file nor XML. The base side is always a file
				// and is XML only in SC mode.
				ICompareProject newProject = diffView.CreateCompareProject(projectHandleNew, projectLabelNew, isProjectNewFile, isProjectNewXml);
				ICompareProject baseProject = diffView.CreateCompareProject(projectHandleBase, projectLabelBase, isProjectBaseFile, isProjectBaseXml);
				// The three ignore flags from the arguments are forwarded unchanged to the
				// comparison.
				diffView.DisplayTwoProjects(newProject, baseProject, ignoreWhitespace, ignoreComments, ignoreProperties);

				// Give the view the focus, so that the concrete behavior of the compare base origin commands is consistent.
				diffView.Control.Focus();

				// Attach compare base origin commands to DiffViewManager, so that "commit accepted changes"
				// can work on any diff view regardless of whether or not the view has the focus.
				DiffViewManager.Instance.AttachToViewOpening();
			}
		}
		#endregion
	}

	/// <summary>Command for persisting embedded viewer contents.</summary>
	[TypeGuid("{11D3F774-3ADC-40FF-AA18-B08C3E43D6CC}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	public class AcceptChangesCommand : IStandardCommand
	{
		/// <summary>
		/// Same category GUID value as ProjectCompareCommand.
		/// </summary>
		static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
		/// <summary>
		/// The word pair under which the commit command is addressed in batch execution.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new []{ "project", "commit_accepted_changes" };

		#region IStandardCommand implementation
		public string[] BatchCommand {
			get { return BATCH_COMMAND; }
		}
		#endregion

		#region ICommand implementation
		public Guid Category {
			get { return GUID_FILECOMMANDCATEGORY; }
		}

		public string Name {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ProjectCompareCommitAcceptedChangesName; }
		}

		public string Description {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.ProjectCompareCommitAcceptedChangesDescription; }
		}

		/// <summary>Enabled if we currently have a modifiable DiffView and (!!!) if there are acceptions that we could commit.</summary>
		/// <returns>true if there are acceptions that can be commited to the source view</returns>
		public bool Enabled {
			get {
				DiffView diffView = DiffViewManager.Instance.ModifiableDiffView;
				// Short-circuit evaluation avoids null dereferences. The command is enabled only
				// when a modifiable view exists, it has an embedded viewer, and that viewer
				// reports IsDirty.
				return diffView != null && diffView.CurrentEmbeddedDiffViewer != null && diffView.CurrentEmbeddedDiffViewer.IsDirty();
			}
		}

		public bool IsVisible(bool bContextMenu) {
			return !bContextMenu;
		}

		public System.Drawing.Icon LargeIcon {
			get { return SmallIcon; }
		}

		public System.Drawing.Icon SmallIcon {
			get { return PELTELOR.ElreVia.ProjectCompare.Properties.Resources.Ico_Commit; }
		}

		public string ToolTipText {
			get {
				return Name;
			}
		}

		public void AddedToUI() {
		}

		public void RemovedFromUI() {
		}
		#endregion
		#region IBatchExecutable implementation ExecuteBatch
		/// <summary>
		/// The command needs no arguments, so an empty array is returned without any dialog.
		/// </summary>
		public string[] CreateBatchArguments() {
			return new string[0];
		}

		/// <summary>Commit all accepted differences in the modifiable diff view (if any) silently (without additional prompts).</summary>
		/// <param name="arguments">(unused)</param>
		public void ExecuteBatch(string[] arguments) {
			// Without a modifiable diff view the command does nothing.
			DiffView diffView = DiffViewManager.Instance.ModifiableDiffView;
			if (diffView != null) {
				// Applies the accepted differences without prompting, then refreshes the viewers
				// so they show the modified result.
				diffView.ApplyAcceptionsSilently();

				// Update the project and object diffview to display the real export of the modified compare folder again.
				DiffView projectDiffView = DiffViewManager.Instance.ProjectDiffView;
				// The project view's embedded viewer can be null and is refreshed only when
				// present.
				if(projectDiffView.CurrentEmbeddedDiffViewer != null)
					projectDiffView.CurrentEmbeddedDiffViewer.UpdateContents(false);
				// Each object diff view is refreshed as well, so no open view keeps showing
				// content from before the commit.
				foreach (DiffView dv in DiffViewManager.Instance.GetObjectDiffViews()) {
					if (dv.CurrentEmbeddedDiffViewer != null) {
						dv.CurrentEmbeddedDiffViewer.UpdateContents(false);
					}
				}
			}
		}
		#endregion
	}
}
