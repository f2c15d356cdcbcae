using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Provides the default implementation of the IProjectModelProvider interface.
	/// </summary>
	/// <remarks>
	/// The structured view GUID is currently not used when creating an IProjectModel.
	/// </remarks>
	[TypeGuid("{946F754D-85B8-4999-8901-BCBEAA61E889}")]
	public class CombinedProjectModelProvider : IProjectModelProvider
	{
		/// <summary>
		/// Creates the project model.
		/// </summary>
		/// <param name="control">INavigatorControl to register with if binding to the Navigator is needed.</param>
		/// <param name="projectHandle">Handle of the project.</param>
		/// <param name="structuredViewGuid">The GUID of the structured view.</param>
		/// <returns>The resulting project model.</returns>
		public IProjectModel CreateProjectModel(
			INavigatorControl control,
			int projectHandle,
			Guid structuredViewGuid)
		{
			// The control and the structured view GUID are both ignored; each call builds a fresh
			// model bound to the project handle only, and the caller owns it and must dispose it.
			return new CombinedProjectModel(projectHandle);
		}
	}
}
