using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron
{
    /// <summary>
    /// Application in Plugin
    /// </summary>
    internal static class AP
    {
        /// <summary>
        /// The bag is built on first use of any property below, so dependency injection runs once
        /// and only after the component model is up; touching these members earlier would inject
        /// too soon.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>
        /// The engine.
        /// </value>
        public static IEngine Engine => LazyBag.Value.EngineProvider.Value;

        /// <summary>
        /// Gets the language model manager mgr.
        /// </summary>
        /// <value>
        /// The language model manager mgr.
        /// </value>
        public static ILanguageModelManager LanguageModelMgr => LazyBag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Gets the object mgr.
        /// </summary>
        /// <value>
        /// The object mgr.
        /// </value>
        public static IObjectManager ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets the primary project.
        /// </summary>
        /// <value>
        /// The primary project.
        /// </value>
        public static IProject PrimaryProject => Engine.Projects.PrimaryProject;
    }
}
