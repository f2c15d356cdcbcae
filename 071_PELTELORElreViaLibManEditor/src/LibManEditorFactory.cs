/*
 * Offers the library manager editor for object types that implement ILibManObject and have no
 * embedded objects. Each call to Create makes a new LibManControl. Icons and display strings are
 * fetched from the resource manager on each access. The static TypeGuid reads back the GUID
 * declared on the class attribute.
 */
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Editor-view factory for an <see cref="ILibManObject"/>.
	/// This factory produces modeless editor views for library manager objects without embedded objects.
	/// </summary>
	[TypeGuid("{E1825ADC-A79C-4e8e-8793-08D62D84BE5B}")]
	public class LibManEditorFactory : IModelessEditorViewFactory
	{
		#region Implementation of IEditorViewFactory

		/// <inheritdoc/>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// IsAssignableFrom also accepts interfaces derived from ILibManObject.
			if (!typeof(ILibManObject).IsAssignableFrom(objectItfType)) {
				return false;
			}
			// A null embedded-type array is treated like an empty one.
			if (embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length > 0) {
				return false;
			}
			return true;
		}

		/// <inheritdoc/>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
			}
		}

		/// <inheritdoc/>
		public Icon LargeIcon
		{
			get
			{
				// The same icon serves both sizes.
				return this.SmallIcon;
			}
		}

		/// <inheritdoc/>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManEditorFactory_Name");
			}
		}

		/// <inheritdoc/>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManEditorFactory_Description");
			}
		}
		
		/// <inheritdoc/>
		public IEditorView Create()
		{
			return new LibManControl();
		}

		#endregion

		#region Public Static Properties

		public static Guid TypeGuid
		{
			get
			{
				// Reflection reads the class's own TypeGuid attribute. Index 0 exists because the
				// attribute is declared on this class.
				return ((TypeGuidAttribute)typeof(LibManEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#endregion
	}
}
