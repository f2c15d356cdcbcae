/*
 * Exports selected nodes of the primary project's structured views into .export files, which wrap
 * each view's XML archive data in an ExportFile root element. ExecuteBatch checks its single
 * argument, takes nodes either from the current selection (one file per subtree) or from an export
 * dialog, asks for a folder or a file, then calls PerformExport. PerformExport filters out nodes
 * answered by FDT integration and transient nodes, adds hidden descendants, and passes the result
 * to ExportToFolder or ExportToFile. Both reach DoExport, which groups nodes by structured view
 * and writes one StructuredView element per group. ProgressReporter drives progress and abort, and
 * HandleErrors reports or rethrows the last error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Factories;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FdtIntegration;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ObjectCommands
{
	//! <p class="description">Command used to export objects as an .export file in XML format.</p>
	[TypeGuid("{2B5CA59B-BA1D-457d-8F49-0016A3F0E4D7}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_export_PLCopenXML.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Export_as_XML.htm")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Export_as_XML....htm")]
	public class ExportCommand : IStandardCommand2
	{
		#region Batch arguments

		// <summary>
		// The single argument specifies whether the selected subtrees are exported directly
		// (one file per subtree) or the export dialog is opened.
		// </summary>
		private static readonly string[] BATCH_COMMAND = { "project", "export" };
		
		/// <summary>
		/// Archive writer identifier handed to every CopyToStream call in DoExport, so every
		/// structured view block in a file uses the same writer.
		/// </summary>
		private static readonly Guid GUID_COMPACTXMLARCHIVEWRITER = new Guid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}");

		#endregion

		//! <summary>Create arguments for the export command (INTERNAL ONLY)</summary>
		//! <returns>'export' arguments</returns>
		public string[] CreateBatchArguments()
		{
			// Always yields "false", which ExecuteBatch parses as its only argument, so replaying
			// the command opens the export dialog rather than exporting the current selection
			// directly.
			return new string [] { "false" };
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides IStandardCommand2.CreateBatchArguments]</summary>
		public string[] CreateBatchArguments(bool bContextMenu)
		{
			// Returns the same single "false" argument whether or not the command came from a
			// context menu.
			return new string [] { "false" };
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides ICategorizedCommand.ToolTipText]</summary>
		public string ToolTipText
		{
			get
			{
				// The tooltip is the localized command name.
				return Name;
			}
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides CommandBase.IsVisible]</summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Shown in menus and toolbars but never in context menus.
			return !bContextMenu;
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides IStandardCommand.LargeIcon]</summary>
		public Icon LargeIcon
		{
			get
			{
				// Reuses SmallIcon, which returns null, so the command has no large icon either.
				return SmallIcon;
			}
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides CommandBase.Description]</summary>
		public string  Description
		{
			get
			{
				// Text is looked up in the Strings resources on every access.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportDescription");
			}
		}
		
		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides CommandBase.Name]</summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportName");
			}
		}
		
		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides CommandBase.Enabled]</summary>
		public bool Enabled
		{
			get
			{
				// Without a primary project there is nothing to export.
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return false;

				IFdtIntegration3 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
				if (fdtIntegration!= null)
				{
					//  check if nodes are supported by fdt
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					// The command is disabled as soon as one selected node gets the answer
					// bool.FalseString from the FDT integration. Any other answer, and no FDT
					// integration at all, leaves it enabled.
					foreach (ISVNode node in primaryProject.SelectedSVNodes)
						if (fdtIntegration.CheckFdtFeatureSupport(FdtFeature.ExportCommand, node.ObjectGuid, false, null) == bool.FalseString)
							return false;
				}

				return true;
			}
		}


		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides CommandBase.ExecuteBatch]</summary>
		public void ExecuteBatch(string[] arguments)
		{
			// Exactly one argument is accepted. A frame is required because every path below shows
			// dialogs.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);
			
			bool bSubtreeContextMenu;
			try
			{
				// bool.Parse accepts "true" or "false" in any letter case. Any other text, such as
				// "yes", becomes a BatchWrongArgumentTypeException for argument index 0.
				bSubtreeContextMenu = bool.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, "bool");
			}



			// try get profile of original project
			Profile profile = APEnvironment.Profile;
			// The environment profile is the fallback and is replaced by the primary project's own
			// profile when a primary project exists.
			string stProfileName = APEnvironment.ProfileName;
			if(APEnvironment.Engine.Projects.PrimaryProject != null)
				APEnvironment.ObjectMgr.GetProfile(
					APEnvironment.Engine.Projects.PrimaryProject.Handle, out profile, out stProfileName);
			
			ICollection<ISVNode> svNodes;
			bool bOneFilePerSubtree;
			Profile newProfile;
			string newProfileName;
			IArchiveReporter archiveReporter;

			if (bSubtreeContextMenu)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

				Debug.Assert(primaryProject != null);

				// Selection mode always writes one file per subtree and keeps the project's
				// profile.
				svNodes = primaryProject.SelectedSVNodes;
				bOneFilePerSubtree = true;
				archiveReporter = new ArchiveReporter();
			}
			else
			{
				// Create the export dialog form
				ExportDialog dlg = new ExportDialog();

				// Open the export dialog
				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					// The dialog supplies the nodes, the file mode and the profile to export with.
					svNodes = dlg.SelectedSVNodes;
					bOneFilePerSubtree = dlg.OneFilePerSubtree;
					profile = dlg.Profile;
					stProfileName = dlg.ProfileName;
					archiveReporter = new ArchiveReporter();
				}
				else
				{
					// A cancelled dialog ends the command without exporting anything.
					return;
				}
			}

			// An empty node set ends the command before any destination dialog is shown.
			if (svNodes.Count == 0)
				return;

			// prompt for destination path
			string stDestination;
			if (bOneFilePerSubtree == true)
			{
				// In folder mode the user picks only a folder. ExportToFolder names one file per
				// subtree inside it.
				FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
				folderBrowserDialog.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportFolderBrowserDialogDescription");
				folderBrowserDialog.ShowNewFolderButton = true;
				if (folderBrowserDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					stDestination = folderBrowserDialog.SelectedPath;
				}
				else
				{
					return;
				}
			}
			else
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.DefaultExt = "export";
				saveFileDialog.Filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportFilter");
				saveFileDialog.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportTitle");
				// The default file name is the project file name with its extension swapped, for
				// example Machine.project suggests Machine.export in the project's directory.
				string stExportFileName = Path.ChangeExtension(APEnvironment.Engine.Projects.PrimaryProject.Path, ".export");
				saveFileDialog.FileName = Path.GetFileName(stExportFileName);
				saveFileDialog.InitialDirectory = Path.GetDirectoryName(stExportFileName);
				if (saveFileDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					stDestination = saveFileDialog.FileName;
				}
				else
				{
					return;
				}
			}

			// compare profile of project and given profile
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			// If the chosen profile equals the project's profile, null is passed on as the
			// profile. The name passed on is still stProfileName.
			APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out newProfile, out newProfileName);
			if (object.Equals(newProfile, profile))
			{
				profile = null;
				newProfileName = null;
			}

			// Errors are both stored as messages and summarized in a message box. The Throw flag
			// is not set, so no error escapes ExecuteBatch.
			PerformExport(svNodes, bOneFilePerSubtree, stDestination, profile, stProfileName, archiveReporter, ErrorHandling.AddErrorMessage | ErrorHandling.MessageBox);
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		internal static void PerformExport(ICollection<ISVNode> svNodes, bool bOneFilePerSubtree, string stDestination, Profile profile, string stProfileName, IArchiveReporter archiveReporter, ErrorHandling errorHandling)
		{
			// FDT filtering runs first, so an empty result returns before any lengthy operation is
			// started.
			svNodes = RemoveDTMs(svNodes);
			if (svNodes == null || svNodes.Count == 0)
				return;
			
			// The operation is abortable. ProgressReporter checks Aborting after each node and
			// stops the export.
			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			Debug.Assert(callback != null);
			callback.Abortable = true;

			// The task length is the node count after FDT filtering. Transient removal and hidden
			// additions happen later, so the count can differ from the number of nodes actually
			// reported.
			callback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportTask"), svNodes.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportUnit"));

			// Export messages from earlier runs are cleared so the message list reflects only this
			// export.
			APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);

			// Transient nodes are removed before hidden descendants are added, so descendants
			// added afterwards are not checked for being transient.
			svNodes = RemoveTransientNodes(svNodes);
			svNodes = AddHiddenNodes(svNodes);
			try
			{
				if (bOneFilePerSubtree)
				{
					ExportToFolder(svNodes, stDestination, profile, stProfileName, callback, archiveReporter, errorHandling);
				}
				else
				{
					ExportToFile(svNodes, stDestination, profile, stProfileName, callback, archiveReporter, errorHandling);
				}
			}
			finally
			{
				// Finish runs in finally, so the lengthy operation ends even when HandleErrors
				// rethrows.
				if (callback != null)
				{
					callback.Finish();
				}
			}
		}

		private static ICollection<ISVNode> RemoveDTMs(ICollection<ISVNode> svNodes)
		{
			//  check if nodes are supported by fdt
			IFdtIntegration3 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
			if (fdtIntegration != null)
			{
				// Despite its name, this list gathers the nodes that are kept: only nodes answered
				// with bool.TrueString stay. Without FDT integration the input is returned
				// unchanged.
				LList<ISVNode> removedNodes = new LList<ISVNode>();
				foreach (ISVNode node in svNodes)
					if (fdtIntegration.CheckFdtFeatureSupport(FdtFeature.ExportCommand, node.ObjectGuid, true, null) == bool.TrueString)
						removedNodes.Add(node);

				svNodes = removedNodes.ToArray();
			}
			return svNodes;
		}


		private static ICollection<ISVNode> AddHiddenNodes(ICollection<ISVNode> svNodes)
		{
			// Keyed by object GUID, so a node reached twice, once selected and once as a hidden
			// descendant, appears only once.
			LDictionary<Guid, ISVNode> allSVNodes = new LDictionary<Guid, ISVNode>();
			foreach (ISVNode svNode in svNodes)
			{
				allSVNodes[svNode.ObjectGuid] = svNode;
				if (svNode.Children != null)
				{
					foreach (ISVNode childSVNode in svNode.Children)
					{
						// Only direct children of each given node are tested. A child counts as
						// hidden if its object type implements IHiddenObject or any registered
						// adorner hides it, and then its whole subtree is added, hidden or not.
						if (typeof (IHiddenObject).IsAssignableFrom(childSVNode.ObjectType) ||
							APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(childSVNode.ProjectHandle, childSVNode.ObjectGuid)))
						{
							CollectAllNodes(childSVNode, allSVNodes);
						}
					}
				}
			}
			return allSVNodes.Values;
		}

		private static void CollectAllNodes(ISVNode svNode, IDictionary<Guid, ISVNode> dict)
		{
			// Depth-first recursion over all descendants. A GUID seen again simply overwrites its
			// entry.
			dict[svNode.ObjectGuid] = svNode;
			if(svNode.Children != null)
				foreach (ISVNode childNode in svNode.Children)
					CollectAllNodes(childNode, dict);
		}

		private static ICollection<ISVNode> RemoveTransientNodes(ICollection<ISVNode> svNodes)
		{
			Debug.Assert(svNodes != null);

			// Builds a new list that keeps the input order and drops nodes that
			// ObjectCommandHelper reports as transient.
			LList<ISVNode> newNodes = new LList<ISVNode>();
			foreach (ISVNode stn in svNodes)
			{
				if (!ObjectCommandHelper.IsTransientNode(stn))
				{
					newNodes.Add(stn);
				}
			}
			return newNodes;
		}

		private static void ExportToFolder(IEnumerable<ISVNode> svNodes, string stFolder, Profile profile, string stProfileName, IProgressCallback callback, IArchiveReporter archiveReporter, ErrorHandling errorHandling)
		{
			Debug.Assert(svNodes != null);
			//
			// collect subtrees below selected objects
			// each subtree is represented by its topmost object and the export destination file.
			// Objects that are in the selection but are childs of another selected object are
			// subsumed by that object, i.e. it is exported by the subtree export.
			LDictionary<Guid, Subtree> subtrees = new LDictionary<Guid, Subtree>();
			//
			LHashSet<Guid> allNodes = new LHashSet<Guid>();
			// Every selected node is queued once. allNodes lets the loop test whether a parent is
			// also selected.
			LQueue<ISVNode> queue = new LQueue<ISVNode>(svNodes);
			Exception exception = null;

			//
			foreach (ISVNode sn in svNodes)
			{
				allNodes.Add(sn.ObjectGuid);
			}
			//
			while (queue.Count > 0)
			{
				ISVNode node = queue.Dequeue();
				ISVNode topNode = node;
				// Climbs while the parent is selected and stops at the first unselected parent.
				// With A selected, its child B unselected and B's child C selected, C stops at
				// itself and gets its own file, separate from A.
				while (topNode.Parent != null && allNodes.Contains(topNode.Parent.ObjectGuid))
					topNode = topNode.Parent;

				Subtree subtree;
				subtrees.TryGetValue(topNode.ObjectGuid, out subtree);
				if (subtree == null)
				{
					// Each file is named after the root's dotted full name plus .export, inside
					// the chosen folder.
					string fileName = APEnvironment.ObjectMgr.GetDottedFullName(
						topNode.ProjectHandle, topNode.ObjectGuid) + ".export";
					fileName = Path.Combine(stFolder, fileName);

					subtree = new Subtree(topNode.ObjectGuid, fileName);
					subtrees[topNode.ObjectGuid] = subtree;
				}
				Debug.Assert(subtree != null);
				// Nodes join their subtree in queue order, so SVNodes[0], used for error messages,
				// is the first queued node of that subtree, which need not be its root.
				subtree.AddSVNode(node);
			}

			//
			foreach (Subtree subtree in subtrees.Values)
			{
				try
				{
					// Passing true lets the overwrite prompt offer Cancel, which stops all
					// remaining subtrees.
					DoExport(subtree.SVNodes, subtree.FileName, profile, stProfileName, callback, true, archiveReporter);
				}
				catch (CancelledByUserException ex)
				{
					// A user cancel is recorded and ends the loop, so later subtrees are not
					// exported.
					if(errorHandling.HasFlag(ErrorHandling.AddErrorMessage))
						APEnvironment.MessageStorage.AddMessage(
							ExportImportMessageCategory.Singleton, new ExportErrorMessage(
								subtree.SVNodes[0].ProjectHandle, subtree.SVNodes[0].ObjectGuid, ex, stProfileName));
					exception = ex;
					break;
				}
				catch (Exception ex)
				{
					if(errorHandling.HasFlag(ErrorHandling.AddErrorMessage))
						APEnvironment.MessageStorage.AddMessage(
							ExportImportMessageCategory.Singleton, new ExportErrorMessage(
								subtree.SVNodes[0].ProjectHandle, subtree.SVNodes[0].ObjectGuid, ex, stProfileName));

					// Other failures are recorded and the loop moves on. Only the last exception
					// reaches HandleErrors.
					exception = ex;
					// allow other subtrees to be exported...
				}
			}
			HandleErrors(errorHandling, exception);
		}

		private static void HandleErrors(ErrorHandling errorHandling, Exception exception)
		{
			// With the MessageBox flag the user sees a warning carrying the last exception, or an
			// information box when every export succeeded.
			if (errorHandling.HasFlag(ErrorHandling.MessageBox))
			{
				if (exception != null)
				{
					APEnvironment.MessageService.Warning(
						APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "ErrorsDuringExport"),
						"ErrorsDuringExport", exception);
				}
				else
				{
					APEnvironment.MessageService.Information(
						APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "NoErrorsDuringExport"),
						"NoErrorsDuringExport");
				}
			}
			// Rethrowing also needs the Throw flag, so callers that pass only the message flags
			// never see the exception.
			if (exception != null && errorHandling.HasFlag(ErrorHandling.Throw))
			{
				throw exception;
			}
		}

		private static void ExportToFile(IEnumerable<ISVNode> svNodes, string stFile, Profile profile, string stProfileName, IProgressCallback callback, IArchiveReporter archiveReporter, ErrorHandling errorHandling)
		{
			Debug.Assert(svNodes != null);
			//
			LHashSet<Guid> svNodeGuids = new LHashSet<Guid>();
			LDictionary<Guid, ISVNode> additionalHiddenNodes = new LDictionary<Guid, ISVNode>();

			//
			foreach (ISVNode sn in svNodes)
			    svNodeGuids.Add(sn.ObjectGuid);
			//
			// find unselected objects between selected objects and their topmost selected ancestor
			foreach (ISVNode node in svNodes)
			{
				// For each node, climbs to the root and remembers the last selected ancestor
				// passed, which is the topmost selected one.
				ISVNode parent = node;

				if (parent.Parent != null)
				{
					ISVNode topmostSelected = null;
					while (parent.Parent != null)
					{
						parent = parent.Parent;
						if (svNodeGuids.Contains(parent.ObjectGuid))
						{
							topmostSelected = parent;
						}
					}

					if (topmostSelected != null)
					{
						// collect all intermediary objects
						parent = node;
						// Walks up again from the node until the parent is that topmost ancestor,
						// collecting unselected nodes on the way. With A selected, B unselected
						// and C selected below B, B is added so that A, B and C share one file.
						// The loop compares references, so it relies on Parent returning the same
						// instances met during the climb.
						while (parent.Parent != topmostSelected)
						{
							parent = parent.Parent;
							if (!svNodeGuids.Contains(parent.ObjectGuid))
							{
								additionalHiddenNodes[parent.ObjectGuid] = parent;
							}
						}
					}
				}
			}
			//
			foreach (ISVNode hiddenNode in additionalHiddenNodes.Values)
			{
				// Every added intermediate node is reported as an ExportExtensionMessage, so the
				// user learns it was exported without being selected.
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(hiddenNode.ProjectHandle, hiddenNode.ObjectGuid);
				Debug.Assert(metaObjectStub != null);
				APEnvironment.MessageStorage.AddMessage(
					ExportImportMessageCategory.Singleton, new ExportExtensionMessage(metaObjectStub));
			}
			//
			LList<ISVNode> allNodes = new LList<ISVNode>();
			// Selected nodes come first, then the intermediates. Intermediates were chosen as
			// unselected, so no node is listed twice.
			allNodes.AddRange(svNodes);
			allNodes.AddRange(additionalHiddenNodes.Values);
			
			Exception exception = null;
			try
			{
				// Passing false limits the overwrite prompt to Yes or No. Answering No returns
				// quietly, so HandleErrors reports no errors.
				DoExport(allNodes, stFile, profile, stProfileName, callback, false, archiveReporter);
			}
			catch (Exception ex)
			{
				// No single node is to blame, so the message carries -1 and an empty GUID instead
				// of a node.
				if(errorHandling.HasFlag(ErrorHandling.AddErrorMessage))
					APEnvironment.MessageStorage.AddMessage(
						ExportImportMessageCategory.Singleton, new ExportErrorMessage(
							-1, Guid.Empty, ex, stProfileName));
				exception = ex;
			}
			HandleErrors(errorHandling, exception);
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		private static void DoExport(IList<ISVNode> svNodes, string stFileName, Profile profile, string stProfileName, IProgressCallback callback, bool bAllowCancellationIfFileAlreadyExisting, IArchiveReporter archiveReporter)
		{
			// Yes overwrites, No skips this file without an error, and Cancel or any other result
			// throws CancelledByUserException.
			if (AuthFile.Exists(stFileName))
			{
				PromptChoice choice = PromptChoice.YesNo;
				if (bAllowCancellationIfFileAlreadyExisting)
				{
					choice = PromptChoice.YesNoCancel;
				}
				switch (APEnvironment.MessageService.Prompt(string.Format(Strings.ExportFileAlreadyExisting, stFileName), choice, PromptResult.Yes, "ExportFileAlreadyExisting", stFileName))
				{
					case PromptResult.Yes:
					{
						break;
					}
					case PromptResult.No:
					{
						return;
					}
					case PromptResult.Cancel:
					default:
					{
						throw new CancelledByUserException();
					}
				}
			}

			Debug.Assert(svNodes != null);
			// An empty list returns after the prompt but before the file is created.
			if (svNodes.Count == 0)
			{
				return;
			}
			//
			LList<ISVNode> svNodesLeft = new LList<ISVNode>(svNodes);
			LDictionary<Guid, ISVNode[]> fdtDict = new LDictionary<Guid, ISVNode[]>();
			//
			while (svNodesLeft.Count > 0)
			{
				//
				IStructuredView svCurrent = svNodesLeft[0].StructuredView;
				LList<ISVNode> toExport = new LList<ISVNode>();
				// Moves every remaining node that shares the first node's view into toExport. i--
				// keeps the index on the element that slid into the removed slot. Views V1, V2, V1
				// give the group n0, n2 first, leaving n1 for the next pass.
				for (int i = 0; i < svNodesLeft.Count; i++)
				{
					if (svNodesLeft[i].StructuredView == svCurrent)
					{
						toExport.Add(svNodesLeft[i]);
						svNodesLeft.RemoveAt(i);
						i--;
					}
				}
				//
				if (svCurrent is IStructuredView2)
				{
					// Only views implementing IStructuredView2 are kept, keyed by
					// StructuredViewGuid. Groups of other views are not written.
					fdtDict[svCurrent.StructuredViewGuid] = toExport.ToArray();
				}
			}
			//
			using (Stream outStream = AuthFile.Create(stFileName))
			{
				// The wrapper XML is written by hand in UTF-8, and each view writes its own
				// archive data into the same stream between the tags.
				ProgressReporter reporter = new ProgressReporter(callback, stFileName);
				byte[] data = Encoding.UTF8.GetBytes("<ExportFile>" + Environment.NewLine);
				outStream.Write(data, 0, data.Length);
				foreach (Guid guid in fdtDict.Keys)
				{
					ISVNode[] nodes = fdtDict[guid];
					//
					IStructuredView2 svReplac = nodes[0].StructuredView as IStructuredView2;
					if (svReplac != null)
					{
						// The GUID uses the "B" format, with braces and hyphens.
						data = Encoding.UTF8.GetBytes(string.Format("  <StructuredView Guid=\"{0}\">" + Environment.NewLine, guid.ToString("B")));
						outStream.Write(data, 0, data.Length);
						// Views implementing IStructuredView4 also receive the profile, profile
						// name and archive reporter. Plain IStructuredView2 views are called
						// without them.
						if (svReplac is IStructuredView4)
							((IStructuredView4) svReplac).CopyToStream(
								nodes, outStream, GUID_COMPACTXMLARCHIVEWRITER, profile, stProfileName, false, 
								new StructuredViewCopyNodeEventHandler(reporter.HandleProgress), archiveReporter);
						else
							svReplac.CopyToStream(
								nodes, outStream, GUID_COMPACTXMLARCHIVEWRITER, false, 
								new StructuredViewCopyNodeEventHandler(reporter.HandleProgress));
						data = Encoding.UTF8.GetBytes("  </StructuredView>" + Environment.NewLine);
						outStream.Write(data, 0, data.Length);
					}
				}
				data = Encoding.UTF8.GetBytes("</ExportFile>" + Environment.NewLine);
				outStream.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Holds the nodes and target file for one folder-mode export file, gathered under a single
		/// topmost selected root.
		/// </summary>
		private class Subtree
		{
			private Guid _rootObjectGuid;
			private string _stFileName;
			private LList<ISVNode> _svNodes = new LList<ISVNode>();

			public Subtree(Guid rootObjectGuid, string stFileName)
			{
				_rootObjectGuid = rootObjectGuid;
				_stFileName = stFileName;
			}

			public void AddSVNode(ISVNode svNode)
			{
				_svNodes.Add(svNode);
			}

			public IList<ISVNode> SVNodes
			{
				get { return _svNodes; }
			}

			public string FileName
			{
				get { return _stFileName; }
			}
		}

		/// <summary>
		/// Connects the per-node copy events of a structured view to the progress callback and the
		/// export message list.
		/// </summary>
		private class ProgressReporter
		{
			IProgressCallback _callback;
			string _stFileName;

			public ProgressReporter(IProgressCallback callback, string stFileName)
			{
				_callback = callback;
				_stFileName = stFileName;
			}

			public void HandleProgress(object sender, StructuredViewCopyNodeEventArgs e)
			{
				// Each copied node advances the progress bar by name and logs a progress message
				// naming the target file.
				_callback.TaskProgress(e.SVNode.Name);
				APEnvironment.MessageStorage.AddMessage(
					ExportImportMessageCategory.Singleton, new ExportProgressMessage(e.SVNode.ProjectHandle, e.SVNode.ObjectGuid, _stFileName));

				// callbacks allow aborting
				if (_callback.Aborting)
					throw new CancelledByUserException();
			}
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides IStandardCommand.AddedToUI]</summary>
		public void AddedToUI()
		{
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides IStandardCommand2.SmallIcon]</summary>
		public Icon SmallIcon
		{
			get
			{
				// No icon is supplied.
				return null;
			}
		}

		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides IStandardCommand.RemovedFromUI]</summary>
		public void RemovedFromUI()
		{
		}
		
		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides ICategorizedCommand.Category]</summary>
		public Guid Category
		{
			get
			{
				// Lists the command in the object command category.
				return ObjectCommandCategory.Guid;
			}
		}
		
		//! <!-- INTERNAL USAGE ONLY. -->
		//! <summary>[Overrides ICommand.BatchCommand]</summary>
		public string[] BatchCommand
		{
			get
			{
				// Also used as the command name inside the batch argument exceptions thrown by
				// ExecuteBatch.
				return BATCH_COMMAND;
			}
		}
	}
}
