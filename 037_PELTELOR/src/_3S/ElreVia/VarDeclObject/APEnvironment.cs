/*
 * Gives this assembly's code access to external services, resolved through the ComponentModel
 * dependency-injection container. The static facade builds one DependencyBag the first time any of
 * its members is used; the bag's constructor asks the container to fill every attributed provider
 * property. Properties for shared services return the provider's Value, and the Create methods ask
 * a provider for an object on each call. Only the two optional providers are null-checked; the
 * facade dereferences all other providers directly.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>
    /// 外部依存解決を行う
    /// </summary>
	internal static class APEnvironment
	{
	    /// <summary>
	    /// Lazy in its default mode is thread-safe, so concurrent first calls still build a single
	    /// bag. If the constructor throws, the exception is cached and rethrown on every later
	    /// access.
	    /// </summary>
	    private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// <see cref="ILanguageModelManager"/> サービスへのアクセスを取得します。
		/// </summary>
		public static ILanguageModelManager LanguageModelMgr {
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

        /// <summary>
        /// <see cref="IEngine"/> サービスへのアクセスを取得します。
        /// </summary>
        public static IEngine Engine {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
		/// <see cref="IRefactoringService"/> サービスへのアクセスを取得します。
		/// </summary>
		public static IRefactoringService RefactoringService {
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		/// <summary>
		/// <see cref="ITextDocument"/> オブジェクトを生成します。
		/// </summary>
		/// <returns>生成された <see cref="ITextDocument"/> オブジェクト。</returns>
		public static ITextDocument CreateTextDocument() {
            // Create is called anew each time and its result is not cached here, unlike the
            // getters above, which read a shared provider's Value.
            return s_bag.Value.TextDocumentProvider.Create();
		}

        /// <summary>
        /// <see cref="IGenericInterfaceExtensionProvider"/> を適切なファクトリで生成します．
        /// 該当ファクトリが見つからない場合は，nullを返します．
        /// </summary>
        /// <returns>生成された <see cref="IGenericInterfaceExtensionProvider"/> オブジェクト．</returns>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            // If the optional provider was not injected, this returns null; otherwise it returns
            // whatever Create returns.
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider != null ? s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create() : null;
        }

		/// <summary>
		/// <see cref="ISTSnippetProvider"/> オブジェクトを生成します。
		/// </summary>
		/// <returns>生成された <see cref="ISTSnippetProvider"/> オブジェクト。</returns>
		public static ISTSnippetProvider CreateSTSnippetProvider() {
            return s_bag.Value.STSnippetProviderProvider.Create();
		}

        /// <summary>
        /// <see cref="IIECTextComparer"/> サービスへのアクセスを取得します。
        /// </summary>
        public static IIECTextComparer IECTextComparer {
            get { return s_bag.Value.IECTextComparerProvider.Value; }
        }

        /// <summary>
        /// <see cref="IString3WayMerger"/> サービスへのアクセスを取得します。
        /// </summary>
        public static IString3WayMerger LineBasedText3WayMerger {
            get { return s_bag.Value.LineBasedText3WayMergerProvider.Value; }
        }

		/// <summary>
		/// <see cref="ILocalizationManager"/> サービスへのアクセスを取得します。
		/// </summary>
		public static ILocalizationManager LocalizationManagerOrNull {
			// A provider left uninjected by the Optional flag yields null here.
			get { return s_bag.Value.LocalizationManagerProvider != null ? s_bag.Value.LocalizationManagerProvider.Value : null; }
		}
	}

    /// <summary>
    /// The setters are private, so outside code cannot set these providers; they are filled only by
    /// the injection call in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the container read the injection attributes on the
            // properties below. Because this runs inside the Lazy factory, the facade never sees a
            // bag before injection has finished.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Left empty; the interface requires it, and the bag needs no extra setup after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared providers expose Value rather than Create. This one is not Optional, so the
        /// facade uses it without a null check.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        /// <summary>
        /// The identifier string selects one specific implementation, and callers obtain objects
        /// from it through Create.
        /// </summary>
        [InjectSpecificInstance("{f3878285-8e4f-490b-bb1b-9acbb7eb04db}")]
        public ISingleInstanceProvider<ITextDocument> TextDocumentProvider { get; private set; }

        /// <summary>
        /// Optional=true lets this property stay null when nothing matches, which is why
        /// TryCreateGenericInterfaceExtensionProviderImpl checks it first.
        /// </summary>
        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional=true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSpecificInstance("{a74febe2-c68c-48be-868e-a2dbd099ad27}")]
        public ISingleInstanceProvider<ISTSnippetProvider> STSnippetProviderProvider { get; private set; }

        /// <summary>
        /// Combines a specific identifier with Shared, so the facade reads it through Value.
        /// </summary>
        [InjectSpecificInstance("{0de75c6c-57ac-4718-806d-b36009ca45de}", Shared = true)]
        public ISharedSingleInstanceProvider<IIECTextComparer> IECTextComparerProvider { get; private set; }

        [InjectSpecificInstance("{076dd918-c68e-42d0-be2e-cc0ed628583c}", Shared = true)]
        public ISharedSingleInstanceProvider<IString3WayMerger> LineBasedText3WayMergerProvider { get; private set; }

        /// <summary>
        /// Both shared and optional; LocalizationManagerOrNull returns null when it is absent.
        /// </summary>
        [InjectSingleInstance(Shared=true, Optional=true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
    }
}
