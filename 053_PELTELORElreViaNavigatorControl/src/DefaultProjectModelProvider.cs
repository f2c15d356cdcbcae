/*
 * Creates the default project model for a navigator control by looking up the structured view for
 * the given project handle and view GUID and wrapping it; the assertion that the view exists runs
 * only in debug builds.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>Default implementation of IProjectModelProvider</summary>
	[TypeGuid("{C224C9BC-EF5F-4261-BEB6-9D2280A188F9}")]
	public class DefaultProjectModelProvider: IProjectModelProvider
	{
		#region IProjectModelProvider Members

		public IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid)
		{
			IStructuredView structuredView = APEnvironment.ObjectMgr.GetStructuredView(projectHandle, structuredViewGuid);
			System.Diagnostics.Debug.Assert(structuredView != null);
			return new DefaultProjectModel(structuredView);
		}
		
		#endregion
	}
}
