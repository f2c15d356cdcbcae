/*
 * Adds libraries to the library manager editor that is in front, either interactively or from
 * batch arguments. Interactively, CreateBatchArguments shows the newer add dialog, or the legacy
 * dialog if the newer one asks for it, and turns the user's choice into a batch argument array;
 * ExecuteBatch consumes such arrays. ExecuteBatch first tries the structured modes known to
 * AbstractAddInfo.ParseBatchArguments, else reads the arguments as free library names and
 * "#"-prefixed placeholder specs. Each added node then has its unbound placeholders resolved, and
 * the editor reloads once at the end. Each dialog keeps its size and position under its own state
 * ID.
 */
#region #using Directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_add_library.htm")]
    [AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Add_Library.htm")]
    public class AddManagedLibraryCommand : IStandardCommand
	{
		/// <summary>
		/// Batch command words for this command; BatchCommand returns them, and they are passed to
		/// argument parsing and to BatchInteractiveException.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "libman", "add" };

		#region #Functions

		#region ICommand members

        public string[] CreateBatchArguments()
        {
            // With no library manager editor in front, the dialogs get -1 and Guid.Empty as the
            // project handle and object.
            int projectHandle = -1;
            Guid objectGuid = Guid.Empty;
            LibManControl libmanControlInFront = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (libmanControlInFront != null)
            {
                projectHandle = libmanControlInFront.Editor.ProjectHandle;
                objectGuid = libmanControlInFront.Editor.ObjectGuid;
            }

            AddManagedLibraryDialog2 dialog2 = new AddManagedLibraryDialog2();
            dialog2.Initialize(projectHandle, objectGuid);

            // Keys the stored size and position of the newer dialog, separately from the legacy
            // dialog's state ID further down.
            Guid stateID = new Guid("{2B1E08F8-7BFA-46D5-91C8-B8C1D2F06C1B}");
            DialogHelper.RestoreStateWithPosition(dialog2, stateID);
            string[] batchArgs = null;
            // A cancelled dialog leaves batchArgs null, so the caller gets null rather than an
            // empty array.
            if (dialog2.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // When the newer dialog asks for the legacy dialog, its own AddResult is ignored
                // and only the legacy dialog's SelectedLibraries become the arguments.
                if (dialog2.DisplayLegacyDialog)
                {
                    AddManagedLibraryDialog dialog = new AddManagedLibraryDialog();
                    dialog.Initialize(null, null, true, projectHandle, objectGuid);

                    Guid legacyStateID = new Guid("{72C8DEAB-487B-4822-91B0-EA054312B0F6}");
                    DialogHelper.RestoreStateWithPosition(dialog, legacyStateID);
                    if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        batchArgs = dialog.SelectedLibraries;
                    }
                    // State is stored whatever the dialog result, so a moved or resized dialog
                    // keeps its position even after Cancel.
                    DialogHelper.StoreState(dialog, legacyStateID);
                }
                else
                {
                    batchArgs = dialog2.AddResult.CreateBatchArguments();
                }
            }
            DialogHelper.StoreState(dialog2, stateID);
            return batchArgs;
        }

		public string ToolTipText
		{
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
            LibManControl libmanControlInFront = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (bContextMenu)
			{
				// In a context menu the command also needs the library tree to have focus; from
				// other menus, any library manager editor in front is enough.
				return libmanControlInFront != null && libmanControlInFront.IsLibraryTreeFocused;
			}

			return libmanControlInFront != null;
		}

		#endregion

		#region IStandardCommand members

		public Icon LargeIcon
		{
			get
			{
				// Delegates to SmallIcon, which returns null, so the command shows no icon at
				// either size.
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), nameof(Strings.AddManagedLibrary_Description));
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), nameof(Strings.AddManagedLibrary_Name));
			}
		}

		public bool Enabled
		{
			get { return true; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException(nameof(arguments));

			// Without a frame there is no UI and no editor view, so the command refuses to run
			// non-interactively.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

            // Assumes a library manager editor is in front; IsVisible only offers the command
            // then, and a batch call without one adds nothing after its arguments are read.
            LibManControl libmanControlInFront = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            Debug.Assert(libmanControlInFront != null);


            // try to parse command line arguments with predefined (hardcoded) list of supported modes
            AbstractAddInfo modeInfo =  AbstractAddInfo.ParseBatchArguments(BatchCommand, arguments);
            if (libmanControlInFront == null)
                return;
            IEnumerable<long> addedUnplacedLibNodes = null;
            if (modeInfo != null)
            {
                // Structured mode adds exactly one library with its namespace; the third argument
                // is false here but true in the free-argument path below.
                if(modeInfo is AddLibraryInfo)
                {
                    var info = (AddLibraryInfo)modeInfo;
                    addedUnplacedLibNodes = libmanControlInFront.AddManagedLibraries(new string[] { info.Library }, new string[] { info.Namespace }, false);
                }
                else if (modeInfo is AddPlaceholderInfo)
                {
                    var info = (AddPlaceholderInfo)modeInfo;
                    addedUnplacedLibNodes = libmanControlInFront.AddPlaceholderLibraries(new string[] { info.Placeholder }, new string[] { info.DefaultResolution }, new string[] { info.Namespace });
                    // The redirection is set only when exactly one node came back and it is not
                    // -1; otherwise the placeholder stays added without redirection and nothing is
                    // saved.
                    if (info.Redirection != null && addedUnplacedLibNodes != null && addedUnplacedLibNodes.Count() == 1 && addedUnplacedLibNodes.First() != -1)
                    {
                        // get the ILibManObject
                        try
                        {
                            var objManager = libmanControlInFront.GetLibManObject(true) as ILibManObject5;
                            if (objManager != null)
                            {
                                objManager.PlaceholderRedirection.SetRedirectedPlaceholderResolution(info.Placeholder, info.Redirection);
                            }
                        }
                        finally
                        {
                            // an explicit save is needed for the redirect setting
                            libmanControlInFront.Save(true);
                        }
                    }
                }
            }
            else
            {
                // since command line arguments are free, i.e. frei libary names can be passed
                // we try to split command line arguments into libs and unresolved placeholders
                LList<string> libraries = new LList<string>();
                LList<string[]> resolutions = new LList<string[]>();
                foreach (string arg in arguments)
                {
                    // A leading "#" marks a placeholder spec, which ParsePlaceholderSpec splits
                    // into placeholder name and resolution; every other argument is taken as a
                    // library name.
                    if (arg.StartsWith("#"))
                    {
                        string placeholder;
                        string resolution;
                        Common.ParsePlaceholderSpec(arg, out placeholder, out resolution);
                        resolutions.Add(new string[] { placeholder, resolution });
                    }
                    else
                    {
                        libraries.Add(arg);
                    }
                }
                
                // add
                List<long> addedUnplacedLibNodesList = new List<long>();

                // add libraries
                long[] newUnplacedLibNodes = libmanControlInFront.AddManagedLibraries(libraries.ToArray(), new string[libraries.Count], true);
                // All plain libraries go in one call, with an array of nulls of matching length as
                // their namespaces.
                if (newUnplacedLibNodes != null)
                {
                    addedUnplacedLibNodesList.AddRange(newUnplacedLibNodes);
                }
                
                // adda placeholders
                foreach (string[] resolution in resolutions)
                {
                    // Placeholders are added one per call, each with a single null namespace, and
                    // their returned nodes are appended to the same list.
                    newUnplacedLibNodes = libmanControlInFront.AddPlaceholderLibraries(new string[] { resolution[0] }, new string[] { resolution[1] }, new string[1]);
                    if (newUnplacedLibNodes != null)
                    {
                        addedUnplacedLibNodesList.AddRange(newUnplacedLibNodes);
                    }
                }
                // The list is never null here, so in free-argument mode Reload runs even when
                // nothing was added.
                addedUnplacedLibNodes = addedUnplacedLibNodesList;
            }

            // resolve the unbound placeholders of the added libraries
            if (addedUnplacedLibNodes != null)
            {
                foreach (long addedUnplacedLibNode in addedUnplacedLibNodes)
                {
                    // Fresh sets are passed for each node, so what one recursive resolution has
                    // seen does not carry over to the next node.
                    libmanControlInFront.ResolveUnboundPlaceholdersRecursively(addedUnplacedLibNode, new HashSet<string>(), new HashSet<string>());
                }
                // Reloaded once after every node is resolved, not after each one.
                libmanControlInFront.Reload();
            }
        }

		public void AddedToUI()
		{
		}

		public Icon SmallIcon
		{
			get
			{
                return null;
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			// Groups the command under the library manager command category.
			get { return LibraryManagerCommandCategory.TypeGuid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
        #endregion
        #endregion
    }

	#endregion
}
