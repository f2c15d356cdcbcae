/*
 * Describes the diff view to the platform. Its name, description and icons come from the
 * resources, and each call of Create makes a new DiffView.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>Creates the diff views that the frame opens under Common.GUID_DIFFVIEWFACTORY.</summary>
	[TypeGuid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")]
	public class DiffViewFactory : IViewFactory
	{
		public string Name
		{
			get { return Properties.Resources.DiffViewCaption; }
		}

		public string Description
		{
			get { return Properties.Resources.DiffViewDescription; }
		}

		public Icon SmallIcon
		{
			get { return Properties.Resources.DiffViewSmallIcon; }
		}

		public Icon LargeIcon
		{
			// The small icon serves as the large one too.
			get { return SmallIcon; }
		}

		public IView Create()
		{
			return new DiffView();
		}
	}
}
