/*
 * Hands the snippet provider a line scanner taken from a dependency-injected provider. A lazily
 * built DependencyBag asks the component model singleton to inject its marked properties when it
 * is constructed. CreateLineScanner then asks the injected provider to create a scanner.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.STSnippetProvider
{
    internal static class APEnvironment
    {
        public static ILineScanner CreateLineScanner()
        {
            // The bag is built once, on the first call, and shared after that. Each call asks the
            // provider's Create for a scanner.
            return s_bag.Value.LineScannerProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
            delegate ()
            {
                return new DependencyBag();
            }
        );
    }
    
    class DependencyBag:IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so LineScannerProvider is filled before Lazy
            // hands the bag to any caller.
            ComponentModel.Singleton.InjectDependencies(this,GetType());
        }
        #region IDependencyInjectable Members

        public void InjectionComplete()
        {
        }

        [InjectSpecificInstance("{8e3106be-2809-4180-9c92-a751d0ab7914}")]
        public ISingleInstanceProvider<ILineScanner> LineScannerProvider
        {
            get;
            private set;
        }
        #endregion
    }
}
