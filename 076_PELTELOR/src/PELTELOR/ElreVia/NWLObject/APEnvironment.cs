/*
 * Gives the network list object code static access to engine services, language model helpers,
 * localization and an ST implementation factory. Every member goes through s_bag, a Lazy
 * DependencyBag whose constructor has the component model inject all provider properties. The
 * first use of any member therefore performs the injection once, and later uses reuse the bag.
 * Properties return the shared providers' values, while CreateSTImplementationObject asks its
 * factory for an object on each call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.STObject;
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Direct access to the components that the network list object uses, injected once on first
    /// use.
    /// </summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringService
        {
            // A shared provider injected by interface, like the managers above.
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        /// <summary>Optional; null when localization is not installed.</summary>
        public static PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
        {
            // Both localization members come from providers marked Optional, so the bag can be
            // built without them; callers must test for null.
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        /// <summary>Optional; null when localization is not installed.</summary>
        public static ITranslationHelper TranslationHelperOrNull
        {
            get { return s_bag.Value.TranslationHelperProvider.Value; }
        }

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            // Two steps: the provider yields the implementation factory, whose Create yields the
            // object. The cast throws InvalidCastException if that factory makes a different kind
            // of object.
            return (ISTImplementationObject)s_bag.Value.STImplementationObjectFactoryProvider.Create().Create();
        }

        /// <summary>
        /// A Lazy built from a factory builds one bag even when first accessed concurrently, and it
        /// caches an exception thrown during injection, so every later access rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed properties of this class from the component model.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing left to do after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Refactoring.IRefactoringService> RefactoringServiceProvider { get; private set; }

        /// <summary>
        /// Bound by the Guid string in the attribute, yet shared like the others.
        /// </summary>
        [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService> CrossReferenceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// Optional = true; the OrNull members describe the null case.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ITranslationHelper> TranslationHelperProvider { get; private set; }

        /// <summary>
        /// Not shared; APEnvironment calls Create on it each time an ST implementation object is
        /// needed.
        /// </summary>
        [InjectSpecificInstance("{cc393387-a21c-4f68-a3e3-84c36951965d}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> STImplementationObjectFactoryProvider { get; private set; }
    }
}
