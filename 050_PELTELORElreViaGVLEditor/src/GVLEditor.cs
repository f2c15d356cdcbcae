/*
 * Gives the GVL editor one central access point to the platform services it depends on.
 * DependencyBag declares a provider property for each service, and the component model fills them
 * in through injection when the bag is built. APEnvironment keeps a single bag, created lazily,
 * and unwraps each provider through a static member. Shared services are read through Value, while
 * the other services are obtained by calling Create on their provider each time the matching
 * method runs. The first use of any APEnvironment member builds the bag, so no separate setup call
 * is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.GVLEditor
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs in the constructor, so every provider property is filled before the
            // bag reaches APEnvironment. The private setters are left for the injector to fill.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// No extra work is needed once injection finishes, because the bag only stores providers.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSpecificInstance("{24cb8130-e4d8-411d-82db-acbcdd8cda8c}")]
        public ISingleInstanceProvider<ISwitchableDeclarationEditor> SwitchableDeclarationEditorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager2> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSpecificInstance("{cfe9061f-18db-4df0-ae74-b876e42e3108}")]
        public ISingleInstanceProvider<IECTextEditor.IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// This provider is marked Optional, and it backs
        /// TryCreateGenericInterfaceExtensionProviderImpl.
        /// </summary>
        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSpecificInstance("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// This provider is Optional and can supply multiple instances, and
        /// GeneratedObjectProtectors returns the whole collection.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }
    }

    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with the default constructor is thread-safe, so only one bag is built even if
        /// several threads reach APEnvironment at once. It is built on first access, not when the
        /// type loads.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static ISwitchableDeclarationEditor CreateSwitchableDeclarationEditor() { return s_bag.Value.SwitchableDeclarationEditorProvider.Create(); }
        public static IObjectManager2 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static ILanguageModelUtilities2 LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
        public static IECTextEditor.IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer() { return s_bag.Value.IECEmbeddedDiffViewerProvider.Create(); }
        public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
        public static ProjectCompare.IDiffGenericViewer CreateGenericDiffView() { return s_bag.Value.GenericDiffViewProvider.Create(); }
        public static ILanguageModelManager25 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors { get { return s_bag.Value.GeneratedObjectProtectorsProvider.Value; } }
        /// <summary>
        /// The OrNull suffix matches the Optional flag on this provider's injection attribute.
        /// </summary>
        public static ProjectLocalization.ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }
    }
}
