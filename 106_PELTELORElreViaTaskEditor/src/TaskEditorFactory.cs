using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TaskEditor
{
    /// <summary>
    /// The factory which creates TaskEditor objects.
    /// </summary>
    [TypeGuid("{B87A9D29-C3C6-45af-BB46-0E848D4F33C9}")]
    public class TaskEditorFactory : IModelessEditorViewFactory
    {		
		/// <summary>
		/// Get the small icon of the factory.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			// The icon is fetched from the resource manager on every access. Nothing is cached
			// here.
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.TaskEditor.TaskEditorSmallIcon.ico");
			}
		}

		/// <summary>
		/// Return the large icon of the factory.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.TaskEditor.TaskEditorLargeIcon.ico");
			}
		}

		/// <summary>
		/// Get the  name of the factory.
		/// </summary>
		public string Name 
		{ 
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
					"TaskEditorFactoryName");
			}
		}

		/// <summary>
		/// Get the description of the factory.
		/// </summary>
		public string Description 
		{ 
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
					"TaskEditorFactoryDescription");
			}
		}

        /// <summary>
        /// Create a TaskEditor object.
        /// </summary>
        /// <returns>new instance of TaskEditor</returns>
        public IEditorView Create()
        {
            // Each call yields a separate editor instance, and the factory keeps no reference to
            // it.
            return new TaskEditor();
        }

        /// <summary>
        /// Get the object type, which is supported by the TaskEditor (ITaskObject)
        /// </summary>
        /// <param name="objectItfType">object to check</param>
        /// <returns>true, if object is supported</returns>
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Only plain task objects are accepted. Even one embedded object type makes the
            // factory decline, while a null or empty array counts as no embeds.
            if (embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length > 0)
                return false; //no embedds

            // IsAssignableFrom also accepts interfaces and classes derived from ITaskObject, not
            // only ITaskObject itself.
            return typeof(ITaskObject).IsAssignableFrom(objectItfType);
        }

        /// <summary>
        /// object type this factory creates
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Reads the TypeGuid attribute declared on TaskEditor, not on this factory.
                // Indexing [0] throws if that attribute is removed from TaskEditor.
                return ((TypeGuidAttribute)typeof(TaskEditor).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }  // end of class
    
    /// <summary>
    /// The factory which creates TaskPOUCallEditor objects.
    /// </summary>
    [TypeGuid("{D144CCD5-5EB5-405E-A754-13B242006641}")]
    public class TaskPOUCallEditorFactory : IModalEditorViewFactory
    {
		/// <summary>
		/// Get the small icon of the factory.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.TaskEditor.POUCallSmall.ico");
			}
		}

		/// <summary>
		/// Return the large icon of the factory.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.TaskEditor.POUCallLarge.ico");
			}
		}

		/// <summary>
		/// Get the  name of the factory.
		/// </summary>
		public string Name 
		{ 
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
					"TaskEditorFactoryName");
			}
		}

		/// <summary>
		/// Get the description of the factory.
		/// </summary>
		public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                    "TaskPOUCallEditorFactoryDescription");
            }
		}

        /// <summary>
        /// Create a TaskPOUCallEditor object.
        /// </summary>
        /// <returns>new instance of TaskPOUCallEditor</returns>
        public IEditorView Create()
        {
            // Public Create serves the base view factory contract. The explicit implementation
            // below serves the modal factory interface, and both build a new editor on every call.
            return new TaskPOUCallEditor() as IEditorView;
        }

        IModalEditorView IModalEditorViewFactory.Create()
        {
            return new TaskPOUCallEditor() as IModalEditorView;
        }

        /// <summary>
        /// Get the object type, which is supported by the TaskPOUCallEditor 
        /// (ITaskPOUCallObject)
        /// </summary>
        /// <param name="objectItfType">object to check</param>
        /// <returns>true, if object is supported</returns>
        public bool AcceptsObjectType(Type objectItfType, Type [] embeddedObjectItfTypes)
        {
            if (embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length > 0)
                return false; //no embedds

            // Same rule as the task factory: any embedded type is refused, and derived types of
            // ITaskPOUCallObject are accepted.
            return typeof(ITaskPOUCallObject).IsAssignableFrom(objectItfType);
        }

        /// <summary>
        /// object type this factory creates
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(TaskEditor).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }  // end of class
} // end of namespace
