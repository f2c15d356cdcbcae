/*
 * Provides the POUs navigator: a left-docked, editable view filtered to POUs, with no behaviour
 * beyond the base factory.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.NavigatorControl;

	/// <summary>
	/// Its structured-view GUID is the one HMI views switch to while POUs are active.
	/// </summary>
	[TypeGuid("{21AF5390-2942-461a-BF89-951AAF6999F1}")]
	public class POUsNavigatorFactory : AbstractNavigatorFactory
	{
		public POUsNavigatorFactory()
			: base(
			"POUs_Name", "POUs_Description", "PELTELOR.ElreVia.DefaultNavigators.Resources.POUsSmall.ico",
			"PELTELOR.ElreVia.DefaultNavigators.Resources.POUsLarge.ico", DockingPosition.Left,
			new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"), false, Filter.POUs, new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"))
		{
		}
	}
}
