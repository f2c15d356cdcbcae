using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Extensions
{
	///<summary>Extension methods for <see cref="IEditorManager"/></summary>
	public static class EditorManagerExtension
	{
		/// <summary>Returns the current editor in modify mode, if it exists. Return null otherwise.</summary>
		/// <param name="editorManager">The editor manager</param>
		/// <param name="projectHandle">The project handle</param>
		/// <param name="objectId">The object Id</param>
		/// <returns>The editor or null if not found</returns>
		public static IEditor GetCurrentEditor(this IEditorManager editorManager, int projectHandle, Guid objectId)
		{
			IEditor[] editors = editorManager.GetEditors(projectHandle, objectId);

			// An editor holding the object in modify mode is preferred; otherwise the first editor
			// is used, or null when none is open.
			foreach (IEditor editor in editors)
			{
				if (editor.GetObjectToRead().IsToModify)
				{
					return editor;
				}
			}

			return editors.FirstOrDefault();
		}
	}
}
