/*
 * Plugs the CAM properties editor into the editor view framework: AcceptsObjectType decides which
 * object types get this editor, Create builds the control, and the display name, description and
 * icons are read from resources on each property access.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CAMObject
{
	/// <summary>
	/// Factory for the CAM properties control
	/// </summary>
	[ TypeGuid("{C37153FC-5EF5-4a74-8AFE-AE00ABC9A37C}") ]
	public class CAMPropertiesControlFactory : IPropertiesEditorViewFactory, IEditorViewFactory
	{
		#region IPropertiesEditorViewFactory Members

		/// <summary>
		/// The stub is not used, and every call returns a new control.
		/// </summary>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new CAMPropertiesControl();
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type is rejected before IsAssignableFrom is called, and embeddedObjectTypes
			// plays no part in the decision.
			return objectType != null && typeof(ICAMObject).IsAssignableFrom(objectType);
		}
		#endregion

		#region IEditorViewFactory Members
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamPropertiesControlFactory.Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamPropertiesControlFactory.Name"); }
		}

		public System.Drawing.Icon LargeIcon
		{
			// Icons are keyed by this.GetType(), the runtime type, while the strings are keyed by
			// the Strings type.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "CAMObjectLarge.ico"); }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "CAMObjectSmall.ico"); }
		}
		#endregion
	}
}
