/*
 * Creates CompoundVisualEditor views for visual objects and gives the host their name, description
 * and icons. CanAcceptObject needs an exact interface-name match, while AcceptsObjectType also
 * accepts types derived from IVisualObject. TypeGuid reads the class's own TypeGuidAttribute
 * through reflection.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuidAttribute("{B51CE6DB-A985-4e51-A095-76663B0CAFD2}")]
	public class VisualEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			CompoundVisualEditor view = new CompoundVisualEditor();
			return view;
		}

    public bool CanAcceptObject(string stObjectItf, string stEmbeddedObjectItf)
    {
      // The match is an exact string comparison, so an object whose interface only derives from
      // IVisualObject is rejected here.
      return stObjectItf == typeof(IVisualObject).FullName;
    }

		#endregion
    #region ITypedView Members

    public bool AcceptsObjectType(System.Type objectItfType, System.Type[] embeddedObjectItfTypes)
    {
      // Accepts IVisualObject itself and any type assignable to it; embedded types are ignored.
      return typeof(IVisualObject).IsAssignableFrom(objectItfType);
    }

    #endregion
    #region IView Members

    public Icon LargeIcon
		{
			get
			{
        // Both icon sizes return the same small icon.
        return SmallIcon;
			}
		}

		System.Resources.ResourceManager _resourceMgr =
			new System.Resources.ResourceManager(typeof(PELTELOR.ElreVia.VisualEditor.Strings));
			
		public string Description
		{
			get
			{
				return _resourceMgr.GetString("VisualEditorFactory_Description");
			}
		}

		public string Name
		{
			get
			{
        return Strings.Visualization_Name;
			}
		}

		public Icon SmallIcon
		{
			get
			{
        return Icons.VisuIconSmall;
      }
		}

		public static Guid TypeGuid
		{
			get
			{
				// Reflection runs on every read, and index 0 relies on the attribute declared on
				// this class.
				return (Guid)((TypeGuidAttribute)typeof(VisualEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#endregion
	}
}
