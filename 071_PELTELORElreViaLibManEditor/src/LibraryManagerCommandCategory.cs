/*
 * Defines the category that the library manager commands report, with texts looked up by resource
 * key and a GUID read from its own TypeGuid attribute.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{AD0B4C59-2BDC-4c59-AF24-0347972CC4E8}")]
	public class LibraryManagerCommandCategory: ICommandCategory
	{
		#region ICommandCategory implementation

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Description"); }
		}


		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryManagerCommandCategory_Name"); }
		}
		#endregion

		public static Guid TypeGuid
		{
			get 
			{ 
				// attrs[0] is the TypeGuid attribute declared on this class; without that
				// attribute this getter fails for every command whose Category returns it.
				object[] attrs = typeof(LibraryManagerCommandCategory).GetCustomAttributes(typeof (TypeGuidAttribute), false); 
				return (attrs[0] as TypeGuidAttribute).Guid; 
			}

		}
	}
}
