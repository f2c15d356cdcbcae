/*
 * Lets the frame create call tree views. It reports the same name, description and icons as the
 * view itself, and each Create call builds a new CallTreeView with its own model.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>Creates the call tree view that the frame opens under Common.GUID_CALLTREEVIEW.</summary>
	[TypeGuid("{06AACA20-35B4-45C6-A564-394BB9445F4D}")]
	public class CallTreeViewFactory : IViewFactory
	{
		public string Name
		{
			get { return Strings.CallTreeViewCaption; }
		}

		public string Description
		{
			get { return Strings.CallTreeViewDescription; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CallTreeSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public IView Create()
		{
			return new CallTreeView();
		}
	}
}
