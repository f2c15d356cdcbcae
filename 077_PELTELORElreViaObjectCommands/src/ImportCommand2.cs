/*
 * Imports objects into the primary project from one or more exported XML files. ExecuteBatch lets
 * the user pick files, and ReadEntries turns every StructuredView element in them into object
 * stream entries. A modeless ImportDialog, waited on with a local message loop, lets the user
 * choose entries and a target node. GetEntriesToImport then adds the entries those objects depend
 * on, and DoImport pastes them while forwarding progress, conflict and skip events to a reporter.
 * ReportFinish turns the overall result into one user message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{10D76368-2418-4935-B52E-4EEA72CEDBE8}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_import.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Import.htm")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Import....htm")]
	public class ImportCommand2 : IStandardCommand
	{
		/// <summary>
		/// Set while the modeless import dialog is shown, so Enabled reports false and the command
		/// cannot be started again during the wait loop.
		/// </summary>
		private bool _bDialogOpen;

		/// <summary>
		/// Win32 call that blocks the thread until a new message arrives in the queue. The wait
		/// loop in ExecuteBatch uses it so the loop does not spin while the dialog is open.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "WaitMessage", SetLastError = true)]
		static extern bool WaitMessage();

		/// <summary>
		/// Default reporter used by DoImport when none is passed. It stores a message per paste
		/// event under the export/import category and asks the user how to resolve conflicts.
		/// </summary>
		private class ProgressReporter : INativeImportProgressReporter
		{
			public void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e)
			{
				// A progress message is added for every object; an error message is added as well
				// when the event carries an exception.
				APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportProgressMessage(e.Name));
				if (e.Exception != null)
					APEnvironment.MessageStorage.AddMessage(
						ExportImportMessageCategory.Singleton, new ImportErrorMessage(e.Name, e.Exception));
			}

			/// <summary>
			/// Shows one prompt listing every conflicting name, with one boolean answer per name.
			/// On OK, each conflict's overwrite flag is set from the answer at the same index; any
			/// other result cancels the whole paste.
			/// </summary>
			public void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e)
			{
				string[] sArguments = new string[e.Conflicts.Length];
				for (int i = 0; i < sArguments.Length; ++i)
					sArguments[i] = e.Conflicts[i].Name;

				bool[] bOutValues;
				if (APEnvironment.MessageService.Prompt(
					APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptImportConflict"),
					sArguments, PromptChoice.OKCancel, PromptResult.OK, out bOutValues,
					"PromptImportConflict", sArguments) == PromptResult.OK)
				{
					for (int i = 0; i < e.Conflicts.Length; ++i) e.SetOverwriteFlag(i, bOutValues[i]);
				}
				else
					e.Cancel = true;
			}

			public void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e)
			{
				// Adds one skip message per name; an empty array adds nothing.
				if (e.ObjectNames.Length > 0)
				{
					foreach (string sName in e.ObjectNames)
					{
						APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton,
							new ImportSkipMessage(sName));
					}
				}
			}
		}

		/// <summary>
		/// Maps the import result to a single information or warning message. Aborted matches no
		/// case, so nothing is shown for it.
		/// </summary>
		public static void ReportFinish(NativeXmlImportResult result)
		{
			switch (result)
			{
				case NativeXmlImportResult.Successful:
					APEnvironment.MessageService.Information(
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringImport"),
					"NoErrorsDuringImport", new object[0]);
					break;

				case NativeXmlImportResult.SkippedObjects:
					APEnvironment.MessageService.Warning(
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
						"NoErrorsDuringImportButSomeObjectsWereSkipped"), "NoErrorsDuringImportButSomeObjectsWereSkipped", new object[0]);
					break;

				case NativeXmlImportResult.Error:
					APEnvironment.MessageService.Warning(
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorsDuringImport"),
					"ErrorsDuringImport", new object[0]);
					break;
			}
		}

		#region IStandardCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportName");
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportDescription");
			}
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// False without a primary project, and while the import dialog from an earlier call is
		/// still open.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject != null && !_bDialogOpen;
			}
		}

		/// <summary>
		/// Offered only outside context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}


		private static readonly string[] BATCH_COMMAND = new string[] { "project", "import2" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Accepts no arguments and needs the interactive frame even as a batch command, because it
		/// shows a file dialog and the import dialog.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;

			// select the XML file
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.DefaultExt = "export";
			dialog.Filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportFilter");
			dialog.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportTitle");
			dialog.Multiselect = true;
			// Fixed id under which the file dialog's state is restored before showing. The state
			// is stored only after OK, so a cancelled dialog leaves the saved state unchanged.
			Guid restoreId = new Guid("{1E6DC251-05B9-4d24-BC25-757F5A12436A}");
			FileDialogHelper.RestoreState(dialog, restoreId);
			DialogResult result = dialog.ShowDialog(APEnvironment.FrameForm);
			if (result != DialogResult.OK)
				return;
			FileDialogHelper.StoreState(dialog, restoreId);

			// Null means reading was aborted, cancelled, or failed with an error already shown to
			// the user.
			IPSObjectStreamEntry[] entries = ReadEntries(project.Handle, dialog.FileNames);
			if (entries == null)
				return;

			// show the import dialog
			ImportDialog importDialog = new ImportDialog();
			importDialog.Initialize(entries);
			// The dialog is modeless, so the loop below pumps messages itself until the dialog's
			// result becomes OK or Cancel. Each pass blocks in WaitMessage, then handles queued
			// messages and raises the idle event so the UI keeps updating.
			importDialog.Show(APEnvironment.FrameForm);
			_bDialogOpen = true;

			do
			{
				ImportCommand2.WaitMessage();
				Application.DoEvents();
				Application.RaiseIdle(EventArgs.Empty);
			}
			while (
				importDialog.DialogResult != DialogResult.OK &&
				importDialog.DialogResult != DialogResult.Cancel);

			importDialog.Close();
			_bDialogOpen = false;

			if (importDialog.DialogResult == DialogResult.OK)
			{
				IPSNode rootNode = importDialog.SelectedTargetNode;
				IEnumerable<IPSObjectStreamEntry> selectedEntries = importDialog.GetSelectedEntries();
				// The user's selection is widened with dependent entries. Errors are logged and
				// the import continues instead of throwing.
				IEnumerable<IPSObjectStreamEntry> updatedEntries = GetEntriesToImport(entries, selectedEntries);
				NativeXmlImportResult importResult = DoImport(project.Handle, rootNode, updatedEntries, null, ErrorHandling.Log | ErrorHandling.Continue);
				ReportFinish(importResult);
			}
		}

		#endregion

		/// <summary>
		/// For each selected entry whose object implements IObjectWithImportDependencies, collects
		/// the extra entries it asks for out of all read entries. Returns the selected entries
		/// together with these extras. Union drops duplicates, so an entry that is both selected
		/// and required appears once. Example: selecting {A} where A requires {B, C} gives A, B, C.
		/// </summary>
		private static IEnumerable<IPSObjectStreamEntry> GetEntriesToImport(
			IEnumerable<IPSObjectStreamEntry> entries, IEnumerable<IPSObjectStreamEntry> selectedEntries)
		{
			IEnumerable<IPSObjectStreamEntry> additionalEntries = new List<IPSObjectStreamEntry>();
			foreach (IPSObjectStreamEntry entr in selectedEntries)
			{
				IObjectWithImportDependencies objWithDeps = entr.Object as IObjectWithImportDependencies;
				if (objWithDeps != null)
					additionalEntries = additionalEntries.Union(objWithDeps.GetAdditionalEntriesToImport(entries));
			}
			return selectedEntries.Union(additionalEntries);
		}

		private static readonly Guid GUID_DUMMYSTRUCTUREDVIEW = new Guid("{7FFAC5A5-01DA-42c4-96F5-5ADE0CF8E158}");
		private static readonly Guid GUID_COMPACTXMLARCHIVEREADER = new Guid("{6F129F88-6420-403f-B776-7752427BD61F}");
		private static readonly Guid GUID_XMLARCHIVEREADER = new Guid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}");
		private static readonly Guid GUID_COMPACTXMLARCHIVEWRITER = new Guid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}");

		/// <summary>
		/// Materializes the sequence only when it is not already a collection, because the other
		/// overload needs Count for the progress task.
		/// </summary>
		internal static IPSObjectStreamEntry[] ReadEntries(int nProjectHandle, IEnumerable<string> fileNames)
		{
			return ReadEntries(nProjectHandle, fileNames as ICollection<string> ?? new LList<string>(fileNames));
		}
		
		/// <summary>
		/// Scans each file for every StructuredView element, copies that element's inner XML into a
		/// temporary file stream, and reads it as an object stream. Entries from all files are
		/// collected in order. Returns null if the project structure is not IProjectStructure6, if
		/// the user aborts, or on any error in a file after showing it; entries already read are
		/// then dropped.
		/// </summary>
		internal static IPSObjectStreamEntry[] ReadEntries(int nProjectHandle, ICollection<string> fileNames)
		{
			IProjectStructure6 structure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure6;
			if (structure == null)
				return null;
			LList<IPSObjectStreamEntry> entriesList = new LList<IPSObjectStreamEntry>();

			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			progressCallback.Abortable = true;

			string sTask = APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "ImportReadingImportFilesTask");
			string sUnit = APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "ImportReadingImportFilesUnit");
			// One progress unit per file. TaskProgress advances it with the file name, and
			// Aborting is checked before each file, so an abort takes effect between files.
			progressCallback.NextTask(sTask, fileNames.Count, sUnit);

			try
			{
				foreach (string fileName in fileNames)
				{
					try
					{
						progressCallback.TaskProgress(fileName);
						if (progressCallback.Aborting)
							return null;

						using (AuthFileStream stream = AuthFile.OpenRead(fileName))
						using (XmlReader xml = new XmlTextReader(new StreamReader(stream, System.Text.Encoding.UTF8, false, 65536)) { XmlResolver = null })
						using (AuthFileStream memStream = LongPathFile.OpenTempFile(System.IO.Path.GetTempFileName(), 65536)) //in memory is better, but "in memory" = temporary file on disk
						{
							while (xml.Read())
							{
								if (xml.NodeType == XmlNodeType.Element && xml.Name == "StructuredView")
								{
									//copy the node (xml) to memory
									memStream.Position = 0;
									// Truncated before each element so a shorter element keeps no
									// bytes from a longer earlier one.
									memStream.SetLength(0);
									// The wrapper keeps disposing the writer from closing
									// memStream, which is still read below.
									using (System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(new NonDisposingStreamWrapper(memStream), null))
										XmlHelper.DumpInnerXml(xw, xml);

									//load component instance from the memory stream
									IPSObjectStream objectStream = null;
									// Tries the compact reader first. On any exception it rewinds
									// and reads the same bytes with the plain XML reader; a
									// failure there escapes to the per-file catch.
									try
									{
										memStream.Position = 0;
										objectStream = structure.CreateObjectStream();
										objectStream.Read(memStream, GUID_COMPACTXMLARCHIVEREADER);
									}
									catch (Exception)
									{
										memStream.Position = 0;
										objectStream = structure.CreateObjectStream();
										objectStream.Read(memStream, GUID_XMLARCHIVEREADER);
									}
									if (objectStream != null)
										for (int i = 0; i < objectStream.EntryCount; ++i)
											entriesList.Add(objectStream.GetEntry(i));
								}
							}
						}
					}
					catch (SilentOperationCancelledException)
					{
						return null;
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "ReadEntriesError", new object[] { ex });
						return null;
					}
				}
			}
			finally
			{
				// Runs on every exit path, including the early null returns inside the loop.
				progressCallback.Finish();
			}

			return entriesList.ToArray();
		}

		/// <summary>
		/// Wraps all entries in a new object stream and pastes it below rootNode, or at the
		/// structure's root when rootNode is null. A non-null root node that is not IPSNode2 gets
		/// no paste. Paste events are translated into StructuredView event args and handed to the
		/// reporter.
		/// </summary>
		internal static NativeXmlImportResult DoImport(int projectHandle, IPSNode rootNode,
			IEnumerable<IPSObjectStreamEntry> entries, INativeImportProgressReporter reporter,
			ErrorHandling errorHandling)
		{
			if (reporter == null)
				reporter = new ProgressReporter();

			IProjectStructure6 structure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle) as IProjectStructure6;
			if (structure == null)
				return NativeXmlImportResult.Aborted;

			// Clears earlier import messages so only this run's progress, skip and error messages
			// are listed.
			APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);

			bool bErrorsDuringImport = false;
			bool bObjectsWereSkipped = false;

			// prepare handlers
			EventHandler<PSPasteEventArgs> progressHandler = delegate(object sender, PSPasteEventArgs e)
			{
				StructuredViewPasteNodeEventArgs argArgs = new StructuredViewPasteNodeEventArgs(
					e.Name, e.ParentNode != null ? e.ParentNode.ObjectGuid : Guid.Empty,
					e.ObjectGuid, e.Object, e.Properties, e.Exception);
				reporter.HandleProgress(sender, argArgs);
			};

			// Converts each conflict to a PasteConflict, using Guid.Empty for missing nodes, and
			// lets the reporter decide. Then it copies the cancel flag and the per-index overwrite
			// flags back to the original args. Index i names the same conflict in both arrays
			// because ConvertAll keeps order.
			EventHandler<PSPasteConflictEventArgs> conflictHandler = delegate(object sender, PSPasteConflictEventArgs e)
			{
				PasteConflict[] svConflicts = System.Array.ConvertAll(e.Conflicts,
					conflict => new PasteConflict(conflict.Name, conflict.ExistingNode != null ? conflict.ExistingNode.ObjectGuid : Guid.Empty,
						conflict.NewParentNode != null ? conflict.NewParentNode.ObjectGuid : Guid.Empty, conflict.NewObjectGuid, conflict.NewObject,
						conflict.NewProperties, conflict.InternalData));

				StructuredViewPasteConflictEventArgs argArgs = new StructuredViewPasteConflictEventArgs(svConflicts);
				reporter.HandleConflict(sender, argArgs);
				e.Cancel = argArgs.Cancel;
				for (int i = 0; i < argArgs.Conflicts.Length; ++i)
					e.SetOverwriteFlag(i, argArgs.GetOverwriteFlag(i));
			};

			// Marks objects as skipped only for a non-empty name list, but forwards every skip
			// event to the reporter.
			EventHandler<PSPasteSkipEventArgs> skipHandler = delegate(object sender, PSPasteSkipEventArgs e)
			{
				if (e.ObjectNames != null && e.ObjectNames.Length > 0)
					bObjectsWereSkipped = true;
				StructuredViewPasteSkipEventArgs argArgs = new StructuredViewPasteSkipEventArgs(e.ObjectNames);
				reporter.HandleSkip(sender, argArgs);
			};

			// Last-change time of the primary project before pasting. If it is unchanged
			// afterwards, the paste changed nothing.
			DateTime startTime = APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle);

			#region do import
			// create the object stream
			IPSObjectStream newStream = structure.CreateObjectStream();
			foreach (IPSObjectStreamEntry entry in entries)
				newStream.AddEntry(entry);

			string sTempFile = System.IO.Path.GetTempFileName();

			// prepare the callback
			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			callback.Abortable = false;
			string sTaskImporting = APEnvironment.Engine.ResourceManager.GetString(
				typeof(Strings), "ImportImportingTask");
			callback.NextTask(sTaskImporting, 2, string.Empty);

			// import the stream
			try
			{
				callback.TaskProgress(string.Empty);
				if (rootNode is IPSNode2)
					(rootNode as IPSNode2).PasteFromStream(newStream, progressHandler, conflictHandler, skipHandler);
				else if (rootNode == null) // target root node
					structure.PasteFromStream(newStream, progressHandler, conflictHandler, skipHandler);
			}
			catch (Exception exc)
			{
				// Log and Throw are checked independently. With Log the error is stored as a
				// message; with Throw it is rethrown after the finally block runs; otherwise the
				// run is marked as failed.
				if (errorHandling.HasFlag(ErrorHandling.Log))
					APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportErrorMessage(exc));
				if (errorHandling.HasFlag(ErrorHandling.Throw))
					throw;
				else
					bErrorsDuringImport = true;
			}
			finally
			{
				try { AuthFile.Delete(sTempFile); }
				catch { }
				callback.Finish();
			}
			#endregion

			// Precedence is Error, then SkippedObjects, then Successful. Aborted is returned when
			// the project's last-change time did not move, for example with no entries to paste.
			if (bErrorsDuringImport)
				return NativeXmlImportResult.Error;
			if (bObjectsWereSkipped)
				return NativeXmlImportResult.SkippedObjects;
			if (APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle) != startTime)
				return NativeXmlImportResult.Successful;

			return NativeXmlImportResult.Aborted; //import of an empty project
		}
	}
}
