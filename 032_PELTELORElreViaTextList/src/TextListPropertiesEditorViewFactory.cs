/*
 * A factory offers the properties control for object types that implement ITextListObject. Create
 * ignores the stub and returns a new control on each call, which the caller must Initialize before
 * use.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{18C375A3-D90F-4945-8817-4E0BDE03FE81}")]
	public class TextListPropertiesEditorViewFactory : IPropertiesEditorViewFactory
	{
		#region IEditorViewFactory Member

		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new TextListPropertiesControl();
		}

		public string Name
		{
		    get { return Strings.TextListPropertyControlFactory_Name; }
		}

		public string Description
		{
		    get { return Strings.TextListPropertyControlFactory_Description; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// Both icons are looked up through the host's resource manager by embedded
				// resource name, passing this factory's type.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListLarge.ico");
			}
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type gives false rather than throwing, and embeddedObjectTypes plays no part
			// in the decision.
			return objectType != null && typeof(ITextListObject).IsAssignableFrom(objectType);
		}

		#endregion
	}
}
