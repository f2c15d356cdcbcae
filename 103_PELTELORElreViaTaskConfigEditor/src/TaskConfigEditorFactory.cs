/*
 * Registers the task configuration editor with the environment's editor framework. It accepts
 * objects implementing ITaskConfigObject that carry no embedded object types, supplies a localized
 * name, description and icon, and creates a new TaskConfigEditor each time a view is requested.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	#region Editor Factory

	[TypeGuid("{6A9ABA34-B09D-49ad-9563-DF41426A3701}")]
	public class TaskConfigEditorFactory : IModelessEditorViewFactory
	{
		public static Guid TypeGuid
		{ 
			get
			{
				// Reads the GUID from the TypeGuid attribute on TaskConfigEditor, not on this
				// factory; indexing [0] throws if that attribute is absent.
				return((TypeGuidAttribute)typeof(TaskConfigEditor).GetCustomAttributes(
					typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#region IEditorViewFactory Members

		/// <summary>
		/// A null or empty embedded type array both count as none; any embedded type makes the
		/// factory decline the object.
		/// </summary>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			if(typeof(ITaskConfigObject).IsAssignableFrom(objectItfType) &&
				(embeddedObjectItfTypes == null || embeddedObjectItfTypes.Length == 0))
			{
				return(true);
			}
			return(false);
		}
			
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditor.ico"));
			}
		}
	
		/// <summary>
		/// Reuses SmallIcon, so both sizes load the same resource icon on each read.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}
	
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigEditorFactoryName");
			}
		}
		
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigEditorFactoryDescription");
			}
		}
	
		public IEditorView Create()
		{
			return(new TaskConfigEditor());
		}
		#endregion
	}
	#endregion
}
