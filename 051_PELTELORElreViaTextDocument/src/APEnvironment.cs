/*
 * Keeps a single lazily created DependencyBag in a static field, so its dependency injection runs
 * only when first read.
 */
#region Using Directives

using System;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.TextDocument
{
	#region APEnvironment
	
	internal static class APEnvironment
	{
	    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
	
	#endregion
}
