using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	/// <summary>
	/// The platform's instances that the script driver uses, from its dependency bag, which is
	/// injected on first access.
	/// </summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IObjectManager9 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IOnlineManager3 OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		/// <summary>The external file object's factory, or null where the profile has none.</summary>
		public static IObjectFactory ExternalFileObjectFactoryOrNull
		{
			get { return s_bag.Value.ExternalFileObjectFactoryProvider.Value; }
		}

		/// <summary>The project compare service, or null where the profile has none.</summary>
		public static IProjectDiffService ProjectDiffServiceOrNull
		{
			get { return s_bag.Value.ProjectDiffServiceProvider.Value; }
		}

		/// <summary>A new instance of each project archive category (none where no plug-in has one).</summary>
		public static IEnumerable<IProjectArchiveCategory> CreateProjectArchiveCategories()
		{
			return s_bag.Value.ProjectArchiveCategoriesProvider.Create() ?? Enumerable.Empty<IProjectArchiveCategory>();
		}

		public static IBuildProperty3 CreateBuildProperty()
		{
			return s_bag.Value.BuildPropertyProvider.Create();
		}
	}
}
