/*
 * Gives the rest of the assembly one static access point to engine services and to injected
 * components. The object manager, engine and project collection are read from the system instances
 * when the class is first used. The diagnostic settings and modification-prevention components
 * come from a DependencyBag that is built lazily, so injection runs only when one of those three
 * properties is first read.
 */
namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Objects;
    using Protocols.PreventModification;

    internal static class AP
    {
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager ObjectMgr { get; } = SystemInstances.ObjectMgr;

        public static IEngine Engine { get; } = SystemInstances.Engine;

        /// <summary>
        /// Static initializers run in textual order, so Engine is already set here; moving this
        /// line above Engine would read it before it is assigned.
        /// </summary>
        public static IProjects Projects { get; } = Engine.Projects;

        public static IEnumerable<Diagnostic.IDiagnosticVariableSettings> DiagnosticVariableSettings
        {
            get
            {
                return LazyBag.Value.DiagnosticVariableSettingsProvider.Value;
            }
        }

        public static IPreventObjectModification PreventObjectModification
        {
            get
            {
                return LazyBag.Value.PreventObjectModificationProvider.Value;
            }
        }

        public static IEnumerable<IOverridePreventModificationProperty> OverridePreventModificationProperty
        {
            get
            {
                return LazyBag.Value.OverridePreventModificationPropertyProvider.Value;
            }
        }

        /// <summary>
        /// Filtering is deferred by LINQ, so each enumeration of the result runs every setting's
        /// IsMatch test again.
        /// </summary>
        public static IEnumerable<Diagnostic.IDiagnosticVariableSettings> GetDiagnosticVariableSettingsByProject(int projectHandle)
        {
            return DiagnosticVariableSettings.Where(s => s.IsMatch(projectHandle));
        }
    }
}
