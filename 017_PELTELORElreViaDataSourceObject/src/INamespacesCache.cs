using System;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Interface that enables the compiler to get the Namespace of an application. If the application is not known
	/// and the startup application has been changed in the compner of aggregation th startup application will be taken
	/// instand. In this case the startup application will be cached.
	/// </summary>
	internal interface INamespacesCache
	{
		/// <summary>Get the namespace of the defined application.</summary>
		/// <param name = "gdApplication">The application from which the namespace should be taken.</param>
		/// <returns>The namespace of the defintet application.</returns>
		string GetNamespace(Guid gdApplication, string stProjectId);
	}
}
