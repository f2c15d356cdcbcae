/*
 * Holds the service providers the SFC editor needs. The constructor asks the component model
 * singleton to fill the attributed properties of this instance. Each property has a private
 * setter, so only that injection sets it. The attribute on each property chooses how the component
 * model picks the implementation: a shared instance by interface, a specific instance by type
 * guid, every instance of a type, or the frame form. Other editor code reads the providers from
 * these properties.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ActionEditor;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// Injects required run-time instances of editor agent.
	/// 
	/// The use of this bag class is required in order to cast required 
	/// instance versions to SFC editor specific versions because the the 
	/// service model does not know anything about sessions or the SFC editor.
	/// Nevertheless we do not want to expose SFC editor specific services out of 
	/// the SFC editor and want to be generic.
	/// </summary>	
	class DependencyBag : IDependencyInjectable
	{		
		/// <summary>
		/// Passing GetType() tells the component model to read the injection attributes from
		/// DependencyBag, so adding a property with an attribute is enough to have it filled by
		/// this call.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());			
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Callback the component model calls when injection finishes; it is empty, so no checks or
		/// setup run after the properties are set.
		/// </summary>
		public void InjectionComplete()
		{
			
		}

		/// <summary>
		/// Shared single-instance injection has no type guid, so the component model picks the
		/// implementation by the interface alone and hands back an ISharedSingleInstanceProvider
		/// rather than an ISingleInstanceProvider.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Specific-instance injection: the type guid in the attribute chooses which implementation
		/// the provider returns, so changing the guid points this property at a different component
		/// of the same interface.
		/// </summary>
		[InjectSpecificInstance("{80b00ace-b8b1-454a-83f8-f96f29308ec6}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IUndoManager> UndoMgrProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{5d7540d9-c9d7-42bb-839d-2f5572eb9889}")]
		public ISingleInstanceProvider<POUEditor.IPOUEmbeddedDiffViewer> POUEmbeddedDiffViewerProvider
		{
			get;
			private set;
		}
		
		[InjectSpecificInstance("{2901b2c5-e7fe-4c1d-942a-14b41ed5b3f3}")]
		public ISingleInstanceProvider<POUEditor.IPOUEditor> POUEditorProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
		public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// SFCElementsComparerProvider and SFCAttributesComparerProvider have the same
		/// IDiffComparer type, so only their guids tell them apart; swapping the two guids would
		/// swap the two comparers without any compile error.
		/// </summary>
		[InjectSpecificInstance("{33bfb6d1-5b33-4642-b31e-25b893a116b5}")]
		public ISingleInstanceProvider<IDiffComparer> SFCElementsComparerProvider
		{
			get;
			private set;
		}

		[InjectSpecificInstance("{1ee7c440-9107-4e09-917a-e51a7fde07f1}")]
		public ISingleInstanceProvider<IDiffComparer> SFCAttributesComparerProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Requests the numbered ISFCElementFactory2 interface rather than a base factory type, so
		/// the implementation behind the guid must implement that interface.
		/// </summary>
		[InjectSpecificInstance("{bab5042c-f193-4f33-8783-01175f3b3267}")]
		public ISingleInstanceProvider<ISFCElementFactory2> SFCElementFactoryProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// A single implementation factory chosen by guid; it is separate from
		/// ImplementationObjectFactoriesProvider, which collects many implementations of the same
		/// interface.
		/// </summary>
		[InjectSpecificInstance("{ba020298-5c00-4558-8da5-551cff5b4aa9}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> SFCImplementationObjectFactoryProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Shared object manager, the same kind of service DeepDuplicationModeHiddenObjectAdorner
		/// reaches through APEnvironment.ObjectMgr.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The binary archive writer and reader are injected as separate specific instances, each
		/// with its own guid.
		/// </summary>
		[InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider
		{
			get;
			private set;
		}		

		[InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> BinaryArchiveReaderProvider
		{
			get;
			private set;
		}		

        [InjectSpecificInstance("{22c27ae6-4e33-497b-9097-1b46837e4290}")]
		public ISingleInstanceProvider<IAddObjectService> AddObjectServiceProvider
		{
			get;
			private set;
		}

        /// <summary>
        /// The requested interfaces carry version numbers (IMessageStorage2, IAutoDeclareService4,
        /// ILanguageModelManager9), so the injected component must implement the numbered interface
        /// and not only its base.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider
		{
			get;
			private set;
		}

        [InjectSpecificInstance("{6e2568c1-9e75-4f9e-891b-a13cee274f51}")]
        public ISingleInstanceProvider<IAutoDeclareService4> AutoDeclareServiceProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
		{
			get;
			private set;
		}

        [InjectSpecificInstance("{caa263f7-7301-49c4-8777-36d1300afbb5}")]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider
		{
			get;
			private set;
		}

        [InjectSpecificInstance("{7c7cb79f-1a93-490b-a445-0323f024bfd1}")]
        public ISingleInstanceProvider<IDiffEngine> DiffEngineProvider
		{
			get;
			private set;
		}

        [InjectSpecificInstance("{a126f9c1-dbdb-44a6-883b-e40b13e727eb}")]
        public ISingleInstanceProvider<IActionEmbeddedDiffViewer> ActionEmbeddedDiffViewerProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{cde46cd3-c5a2-409d-91ce-5e74d22f761a}")]
        public ISingleInstanceProvider<ActionEditor.IActionEditor> ActionEditorProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared language model manager, requested through the numbered ILanguageModelManager9
        /// interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{d5cea364-1748-4adb-a309-cc9322b01459}")]
        public ISingleInstanceProvider<ISFCEmbeddedDiffViewer> SFCEmbeddedDiffViewerProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
        public ISingleInstanceProvider<PropertyView.IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{8ac092e5-3128-4e26-9e7e-11016c6684f2}")]
        public ISingleInstanceProvider<ActionObject.IActionObject2> ActionObjectProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Providers for the same duplication-mode property interfaces that
        /// DeepDuplicationModeHiddenObjectAdorner reads from meta object stubs: one for actions,
        /// one for transitions.
        /// </summary>
        [InjectSpecificInstance("{6A58C9AE-B0E2-4127-8D9C-CBFC36A09580}")]
        public ISingleInstanceProvider<ActionObject.IActionObjectDuplicationModeProperty> EmbeddedActionPropertyProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{B692D244-1E38-4327-8158-14155DCD4996}")]
        public ISingleInstanceProvider<TransitionObject.ITransitionObjectDuplicationModeProperty> EmbeddedTransitionPropertyProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The only injection marked Optional. It returns a multiple-instances provider rather than
        /// a single instance, so callers receive a set of factories.
        /// </summary>
        [InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<ImplementationObject.IImplementationObjectFactory> ImplementationObjectFactoriesProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Injects the frame form wrapper directly rather than through a provider.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared message service, requested through the keyed IMessageServiceWithKeys2 interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys2> MessageServiceProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<LanguageModelUtilities.ILanguageModelUtilities2> LanguageModelUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{CDF40BA5-FDD6-40E2-A716-BFAFE13599CE}")]
        public ISingleInstanceProvider<ICommonHelper> CommonHelperProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Specific-instance reference collector for embedded objects, chosen by its guid like the
        /// other specific injections.
        /// </summary>
        [InjectSpecificInstance("{8C271C8F-822D-4C2F-846B-AED380B57AC9}")]
        public ISingleInstanceProvider<IEmbeddedObjectsReferenceCollector> SFCEmbeddedObjectsReferenceCollectorProvider
        {
            get;
            private set;
        }

        #endregion
    }
}
