/*
 * Gives the cam object code static access to host services through one DependencyBag, which is
 * built lazily on first use. Each property returns the Value of the matching provider.
 * CreateCAMObjectPermissions instead asks its provider to create instances and copies them into a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>
    /// Provides lazy access to the host services of the dependency bag.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Thread-safe Lazy, so every caller shares the single bag built on first access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// A new instance of each permission class; none when no plug-in serves one.
        /// </summary>
        public static IEnumerable<ICAMObjectPermission> CreateCAMObjectPermissions()
        {
            // ToList runs the creation once, so the caller can enumerate the result repeatedly
            // without creating new permission objects on each pass.
            return s_bag.Value.CAMObjectPermissionsProvider.Create().ToList();
        }
    }
}
