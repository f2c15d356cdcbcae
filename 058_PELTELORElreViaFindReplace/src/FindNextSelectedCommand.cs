/*
 * Searches forward for the text selected in the front editor. It reads the selection offset and
 * length from the editor view and fetches that text from the edited object. It then runs one
 * FindNext on the shared FindReplace singleton with an active-editor filter and a downward
 * direction. The filter and direction are restored afterwards; the selected text stays as the
 * search text. With no editor in front, or an empty selection, nothing happens.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{FEE78DA4-BCD3-47db-885D-286AF5C6DAB7}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_find_next_selected.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/Find_Next_Selected.htm")]
	public class FindNextSelectedCommand: IStandardCommand
	{
		#region ICommand Members

		/// <summary>See <see cref="ICommand.CreateBatchArguments">ICommand.CreateBatchArguments</see> method.</summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>See <see cref="ICommand.ToolTipText">ICommand.ToolTipText</see> property.</summary>
		public string ToolTipText
		{
			// The tooltip is the resource name.
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <summary>See <see cref="ICommand.LargeIcon">ICommand.LargeIcon</see> property.</summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		///<summary>See <see cref="ICommand.Description">ICommand.Description</see> property.</summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindNextSelected_Description");
			}
		}

		/// <summary>See <see cref="ICommand.Name">ICommand.Name</see> property.</summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindNextSelected_Name");
			}
		}
	
		/// <summary>See <see cref="ICommand.Enabled">ICommand.Enabled</see> property.</summary>
		public bool Enabled
		{
			get
			{
				// Needs an editor view in front, unlike Find Next, which needs existing search
				// text.
				return APEnvironment.Engine.Frame != null
					&& APEnvironment.Engine.Frame.EditorViewInFront != null;
			}
		}
		
		/// <summary>See <see cref="ICommand.ExecuteBatch">ICommand.ExecuteBatch</see> method.</summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Any argument count above zero throws with a limit of 0.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			// A frame with no editor in front ends the command quietly without an exception.
			if (APEnvironment.Engine.Frame.EditorViewInFront != null)
			{
				// The object is fetched for reading by the editor's project handle and object
				// GUID; the assert is checked only in debug builds.
				IMetaObject engineObj = APEnvironment.ObjectMgr.GetObjectToRead(
					APEnvironment.Engine.Frame.EditorViewInFront.Editor.ProjectHandle,
					APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid);
				Debug.Assert(engineObj!=null);

				long lSelectionStartOffset=0;
				int nSelectionLength=0;
				// Offset and length come from the view and are passed by ref to GetContentString,
				// which can therefore adjust them. Only the returned string is used afterwards.
				APEnvironment.Engine.Frame.EditorViewInFront.GetSelection(out lSelectionStartOffset, out nSelectionLength);

				string stFindWhat = engineObj.Object.GetContentString(ref lSelectionStartOffset, ref nSelectionLength, true);
				// A null or empty result ends the command without searching.
				if (stFindWhat != null && stFindWhat.Length > 0)
				{
					//find next selection
					ISearchFilter filter = FindReplace.Singleton.Filter;
					bool bSearchUp = FindReplace.Singleton.SearchUp;
					try
					{
						// A new ActiveEditorSearchFilter limits this one search to the front
						// editor, whatever scope was chosen before.
						FindReplace.Singleton.Filter = new ActiveEditorSearchFilter();
						FindReplace.Singleton.SearchUp = false;
						// FindWhat is overwritten and not restored in the finally block, so later
						// Find Next and Find Previous commands continue with the selected text.
						FindReplace.Singleton.FindWhat = stFindWhat;

						FindReplace.Singleton.FindNext();
					}
					finally
					{
						// A null previous filter is not written back, so in that case the
						// singleton keeps the active-editor filter set above.
						if (filter != null)
							FindReplace.Singleton.Filter = filter;
						// The direction is always restored, including when FindNext throws.
						FindReplace.Singleton.SearchUp = bSearchUp;
					}
				}
			}
		}
		
		/// <summary>See <see cref="IStandardCommand.AddedToUI">IStandardCommand.AddedToUI</see> method.</summary>
		public void AddedToUI()
		{ }
	
		/// <summary>See <see cref="IStandardCommand.SmallIcon">IStandardCommand.SmallIcon</see> property.</summary>
		public System.Drawing.Icon SmallIcon
		{
			// There is no icon, so LargeIcon is null as well.
			get { return null; }
		}

		/// <summary>See <see cref="IStandardCommand.RemovedFromUI">IStandardCommand.RemovedFromUI</see> method.</summary>
		public void RemovedFromUI()
		{ }

		/// <summary>See <see cref="IStandardCommand.Category">IStandardCommand.Category</see> property.</summary>
		public Guid Category
		{
			get { return FindReplaceCommandCategory.TypeGuid; }
		}

		/// <summary>See <see cref="IStandardCommand.BatchCommand">IStandardCommand.BatchCommand</see> property.</summary>
		public string[] BatchCommand
		{
			get { return FindNextSelectedCommand.BATCH_COMMAND; }
		}

		#endregion
		
		/// <summary>
		/// The command runs in batch mode as "edit findnextselected".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "findnextselected" };
	}
}
