/*
 * Holds the components that the component model injects for the Protocols code. On construction it
 * asks the component model to fill its marked properties, and the static AP class reads the
 * injected values through these shared providers.
 */
namespace Protocols
{
    using PELTELOR.ElreVia.Core.ComponentModel;

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<Diagnostic.IDiagnosticVariableSettings> DiagnosticVariableSettingsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PreventModification.IPreventObjectModification> PreventObjectModificationProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<PreventModification.IOverridePreventModificationProperty> OverridePreventModificationPropertyProvider { get; private set; }

        /// <summary>
        /// Required by IDependencyInjectable; nothing more has to happen once the providers are
        /// set.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
