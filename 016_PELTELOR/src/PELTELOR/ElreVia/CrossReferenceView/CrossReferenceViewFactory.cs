/*
 * Registers the cross reference view with the frame: it supplies the caption, description and
 * icon, and creates a fresh CrossReferenceView on each Create call.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>Creates the cross reference view that the frame opens under Common.GUID_CROSSREFERENCEVIEW.</summary>
	[TypeGuid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}")]
	public class CrossReferenceViewFactory : IViewFactory
	{
		public string Name
		{
			get { return Strings.CrossReferenceViewCaption; }
		}

		public string Description
		{
			get { return Strings.CrossReferenceViewDescription; }
		}

		public Icon SmallIcon
		{
			// Asks the engine's resource manager for the embedded icon on every read.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
		}

		public Icon LargeIcon
		{
			// The same small icon serves for both sizes.
			get { return SmallIcon; }
		}

		public IView Create()
		{
			return new CrossReferenceView();
		}
	}
}
