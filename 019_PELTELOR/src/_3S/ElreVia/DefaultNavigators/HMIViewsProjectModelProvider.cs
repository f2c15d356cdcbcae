/*
 * Fetches the structured view for the given project and view guid and wraps it in an HMI views
 * model; the returned model subscribes to the view's events and must be disposed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using System;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	[TypeGuid("{707AF1F1-B714-4F65-A3D1-A1C3C3710343}")]
	public class HMIViewsProjectModelProvider : IProjectModelProvider
	{
		public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
		{
			IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(projectHandle, structuredViewGuid);
			Debug.Assert(structuredView != null);

			return new HMIViewsProjectModel(structuredView);
		}
	}
}
