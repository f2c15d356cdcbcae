/*
 * Declares the set of providers that the component model fills in, one per service the text editor
 * needs, and APEnvironment reads them through a single lazily created instance. Constructing the
 * bag hands it to the component model singleton, so injection happens once, on the first access to
 * any APEnvironment member. Two kinds of provider appear: entries marked InjectSingleInstance with
 * Shared set, which APEnvironment reads through Value, and entries marked InjectSpecificInstance
 * with an identifier string, on which APEnvironment calls Create each time a caller asks. The
 * private setters leave the filling to the injection step rather than to callers.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Implements IDependencyInjectable so the component model can treat it as an injection target;
    /// InjectionComplete does nothing here, so no extra setup follows injection.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        #region Constructors

        /// <summary>
        /// Runs inside the Lazy factory in APEnvironment, and Lazy's default thread-safe mode means
        /// this constructor, and the injection it triggers, runs at most once even when several
        /// threads touch APEnvironment at once.
        /// </summary>
        public DependencyBag()
        {
            // Passes both the instance and its runtime type, so injection is driven by the
            // attributes declared on this class's properties.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <see cref="IDependencyInjectable.InjectionComplete"/>
        public void InjectionComplete() { }
        #endregion
        #region Dependencies

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IOnlineManager5> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// Each specific-instance entry pairs an interface, given by the provider's type argument,
        /// with an identifier string that selects one registered implementation; changing the
        /// string changes which implementation is supplied.
        /// </summary>
        [InjectSpecificInstance("{4ab2883e-bb1c-481b-99d3-6358597ae9cf}")]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{0a22a7c4-8378-4a21-8130-107be8a70d91}")]
        public ISingleInstanceProvider<IDeclarationKeywordsInputAssistantCategory> DeclarationKeywordsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{8ce8ae5c-8702-49e1-b826-77e806a95c31}")]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{8b56a3e9-657d-4547-831f-fd3f143d9031}")]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        /// <summary>
        /// Marked Optional, unlike most specific-instance entries here, so the registry may lack
        /// this component; APEnvironment exposes it through a method named with a Try prefix.
        /// </summary>
        [InjectSpecificInstance("{316ecfc3-a710-47ec-9dde-8ae4f9716bef}", Optional = true)]
        public ISingleInstanceProvider<IInputAssistantItemPredictorFactory> DeclarationPartItemPredictorFactoryProvider { get; private set; }

        [InjectSpecificInstance("{6922267c-ed90-4ab7-b273-8da493ea6541}")]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

        /// <summary>
        /// This entry and the function, method and action entries below share the interface
        /// IInputAssistantArgumentsFormatter, so only their identifier strings tell them apart;
        /// swapping two strings would silently swap the formatters.
        /// </summary>
        [InjectSpecificInstance("{4fa824c2-d566-44d1-b911-3ac22ac17a97}")]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STProgramArgumentsFormatterProvider { get; private set; }

        /// <summary>
        /// The only formatter entry typed with IInputAssistantArgumentsFormatter2, so
        /// APEnvironment's function block accessor returns that wider interface.
        /// </summary>
        [InjectSpecificInstance("{026107ca-1e83-452b-988a-a66f14620c84}")]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter2> STFunctionBlockArgumentsFormatterProvider { get; private set; }

        [InjectSpecificInstance("{b0025267-9bfb-4f4c-ad4b-2098381983ee}")]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STFunctionArgumentsFormatterProvider { get; private set; }

        [InjectSpecificInstance("{ebb83e2a-74fb-4a62-96c3-977304005a34}")]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STMethodArgumentsFormatterProvider { get; private set; }

        [InjectSpecificInstance("{cfb34de8-96c7-4a5d-85f2-2118aa160971}")]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STActionArgumentsFormatterProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Read through CreateWatchListView, which calls Create on this provider for every request.
        /// </summary>
        [InjectSpecificInstance("{267a06f9-7c19-41af-9801-40d857e7e446}")]
        public ISingleInstanceProvider<IWatchListView> WatchListViewProvider { get; private set; }

        /// <summary>
        /// Also Optional; surfaced as TryCreateChangeForceValueService so callers expect that it
        /// may be unavailable.
        /// </summary>
        [InjectSpecificInstance("{781b4faf-2be2-4496-806e-d41836c2828d}", Optional = true)]
        public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBPManager7> BPMgrProvider { get; private set; }

        /// <summary>
        /// Requested through CreateAutoDeclareService; the property type fixes the interface
        /// version at IAutoDeclareService3.
        /// </summary>
        [InjectSpecificInstance("{6e2568c1-9e75-4f9e-891b-a13cee274f51}")]
        public ISingleInstanceProvider<IAutoDeclareService3> AutoDeclareServiceProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBookmarkManager2> BookmarkMgrProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSpecificInstance{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb},Optional
        /// Category = SingleInstanceProvider
        /// </ICP>
        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        /// <summary>
        /// TextDiff.Calculate obtains its diff engine through this provider via
        /// APEnvironment.CreateDiffEngine, calling Create once for each TextDiff that calculates.
        /// </summary>
        [InjectSpecificInstance("{7c7cb79f-1a93-490b-a445-0323f024bfd1}")]
        public ISingleInstanceProvider<IDiffEngine> DiffEngineProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager27> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// TextDiff.TokenizeText obtains its line scanner through this provider, once for each text
        /// it tokenizes, so a single comparison requests it twice.
        /// </summary>
        [InjectSpecificInstance("{8e3106be-2809-4180-9c92-a751d0ab7914}")]
        public ISingleInstanceProvider<ILineScanner> LineScannerProvider { get; private set; }

        /// <summary>
        /// Read through CreateToolTipService; the identifier string is written in upper case, while
        /// every other one here is in lower case.
        /// </summary>
        [InjectSpecificInstance("{C055366B-8234-4C0E-A176-CFCB525A8A88}")]
        public ISingleInstanceProvider<IToolTipService> ToolTipServiceProvider { get; private set; }

        /// <ICP>
        /// Attributes = InjectSingleInstance,Optional
        /// Category = SharedSingleInstanceProvider
        /// </ICP>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
        #endregion
    }
}
