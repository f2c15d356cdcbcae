using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace CodeBase.Extensions
{
	/// <summary>Helper methods for a plugin cache</summary>
	public static class PlugInCacheExtension
	{
		/// <summary>Creates instances of created plugins, given a plugin cache</summary>
		/// <typeparam name="T">The type of plugins that need to be found</typeparam>
		/// <param name="pluginCache">The object that will be extended</param>
		/// <returns>A list with plugins created</returns>
		public static IEnumerable<T> CreateInstances<T>(this PlugInCache pluginCache)
		{
			// Only the newest version of each matching plug-in type is created. The sequence is
			// lazy, so instances are created each time it is enumerated.
			return pluginCache.GetTypesFast(typeof(T).FullName, new NewestVersionConstraint())
				.Select(guid => new { guid, instance = ComponentManager.Singleton.CreateInstance<T>(guid) })
				.Select(a => a.instance);
		}
	}
}
