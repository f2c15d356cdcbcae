/*
 * Limits a search to the object open in the front editor: that one object guid and its project
 * handle, or no guids and -1 when the frame, front view or editor is missing.
 */
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Searches the object of the editor in front.
	/// </summary>
	public class ActiveEditorSearchFilter : ISearchFilter
	{
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Filter_ActiveEditor"); }
		}

		/// <summary>
		/// Read anew on each access, so it follows whichever editor is in front at that moment.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				IEditorView view = APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.EditorViewInFront;
				return view == null || view.Editor == null ? -1 : view.Editor.ProjectHandle;
			}
		}

		public Guid[] GetObjectGuids()
		{
			IEditorView view = APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.EditorViewInFront;
			return view == null || view.Editor == null ? new Guid[0] : new Guid[] { view.Editor.ObjectGuid };
		}

		/// <summary>
		/// Lets lists that show the filter as text display its localized name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
