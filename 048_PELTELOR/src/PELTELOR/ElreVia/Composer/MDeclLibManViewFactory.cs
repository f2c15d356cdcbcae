using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{	
	#region MDeclLibManViewFactory
	/// <summary>
	/// Factory class, which Library Manager asks for a view
	/// to an object, that it wants to open.  Each object, that can be
	/// opened with a special view, must have its own Viewfactory and
	/// this must be returned by the plugin's ILibManEditorProvider.CreateViewFactories.
	/// </summary>
	[TypeGuid("{EF0B4FAB-D656-450c-995F-D8EA96902BAE}")]
	public class MDeclLibManViewFactory: ILibManEditorViewFactory
	{
		// --- ILibManEditorViewFactory implementation 
		/// <summary>Name of the factory.</summary>
		public String Name {
			get {
				return Strings.Editor_MDeclLibMan_Name;
			}
		}
		/// <summary>Description of the factory.</summary>
		public String Description {
			get {
				return "";
			}
		}
		/// <summary>Small icon of the factory (16x16).</summary>
		public Icon SmallIcon {
			get {
				// Each call loads the icon file again and returns a new Icon, so the caller owns
				// it and must dispose it.
				return new Icon(Icon, 16, 16);
			}
		}
		/// <summary>Large icon of the factory (32x32).</summary>
		public Icon LargeIcon {
			get {
				return new Icon(Icon, 32, 32);
			}
		}
		/// <summary>True, if the given object is a module declaration.</summary>
		public bool AcceptsObject(ILibManItem item, int nProj, Guid gdObj) {
			// Only the object's type decides. The library item is not consulted.
			return OH.HasObjType<IModuleDeclObject>(nProj, gdObj);
		}
		/// <summary>Creates the view for the given item.</summary>
		public Control CreateView(ILibManItem item, int nProj, Guid gdObj) {
			return new MDeclLibManView(nProj, gdObj);
		}
		
		/// <summary>
		/// No caching: every access loads MDecl.ico again.
		/// </summary>
		private Icon Icon {
			get {
				return MiscHelpers.LoadIcon("MDecl.ico");
			}
		}
	}
	#endregion
}
