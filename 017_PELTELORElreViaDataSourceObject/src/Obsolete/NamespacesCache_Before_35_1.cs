/*
 * Memoizes namespace lookups per application GUID and project id. A miss is delegated to
 * NamespaceSearcher_Before35_1.GetNamespaceFromProject, and whatever comes back is stored,
 * including null or empty, so a later request for the same pair is answered from the dictionary.
 */
namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	/// <summary>
	/// Caches the namespaces determined per application and project id.
	/// </summary>
	public class NamespacesCache_Before_35_1 : INamespacesCache
	{
		Dictionary<string, string> _dictProjectId2Namespace = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string GetNamespace(Guid gdApplication, string stProjectId)
		{
			if (stProjectId == null)
				throw new ArgumentNullException("stProjectId");

			string stKey = GetKey(gdApplication, stProjectId);
			string stCachedNamespace;
			if (_dictProjectId2Namespace.TryGetValue(stKey, out stCachedNamespace))
				return stCachedNamespace;

			string stNamespace = string.Empty;
			try
			{
				stNamespace = NamespaceSearcher_Before35_1.GetNamespaceFromProject(gdApplication, stProjectId);
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Exception during determination of namespace: " + ex.Message);
			}

			// If the search threw, the empty-string default is cached, so a failed lookup is not
			// retried by this instance.
			_dictProjectId2Namespace.Add(stKey, stNamespace);
			return stNamespace;
		}

		string GetKey(Guid gdApp, string stProjectId)
		{
			// The key is the GUID in its default hyphenated form followed directly by the project
			// id. With the case-insensitive comparer, "MyLib" and "mylib" under the same
			// application share one entry.
			return gdApp.ToString() + stProjectId;
		}
	}
}
