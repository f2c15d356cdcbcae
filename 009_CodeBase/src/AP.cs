/*
 * Gives static access to engine services. The engine, project list and object manager come from
 * SystemInstances, while the language model manager is resolved through a lazily built
 * DependencyBag.
 */
namespace CodeBase
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using System;

    internal static class AP
    {
        /// <summary>
        /// The bag, and the dependency injection its constructor runs, is created only on the first
        /// read of LanguageModelMgr, and Lazy builds it once even under concurrent access.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new DependencyBag());
        public static IEngine Engine => SystemInstances.Engine;

        public static ILanguageModelManager21 LanguageModelMgr =>
            LazyBag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Cast once during type initialization; a manager that is not IObjectManager8 makes that
        /// initialization fail.
        /// </summary>
        public static IObjectManager8 ObjectMgr { get; } = (IObjectManager8) SystemInstances.ObjectMgr;

        public static IProjects Projects =>
            Engine.Projects;

        public static IProjectStructure2 GetProjectStructure(int projectHandle) => 
            ((IProjectStructure2) ObjectMgr.GetProjectStructure(projectHandle));
    }
}
