using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Caches of the namespaces of libraries, by library id. One editor's models share one
	/// instance.
	/// </summary>
	internal static class NsHelperCacheManager
	{
		internal static NsHelperCacheInstance GetInstance()
		{
			return new NsHelperCacheInstance();
		}

		internal class NsHelperCacheInstance
		{
			private readonly Dictionary<string, string[]> _namespaces = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

			internal void ClearInstance()
			{
				_namespaces.Clear();
			}

			/// <summary>
			/// A library's namespace is its title, the part of its id before the first comma
			/// ("Standard, 3.5.x (System)" gives "Standard"); none for an empty title.
			/// </summary>
			internal string[] GetNameSpace(SymbolConfigEditorBaseModel model, string libraryId)
			{
				if (libraryId == null)
					return null;
				string[] ns;
				if (!_namespaces.TryGetValue(libraryId, out ns))
				{
					string title = libraryId.Split(',')[0].Trim();
					ns = title.Length == 0 ? new string[0] : title.Split('.');
					_namespaces.Add(libraryId, ns);
				}
				return ns;
			}
		}
	}
}
