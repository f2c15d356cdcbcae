/*
 * Gives the input assistant static access to the engine, frame form, language model manager,
 * object manager and generated code item providers. All of them sit in one DependencyBag, created
 * through a Lazy on the first access to any member; its constructor asks the component model to
 * inject its properties. Each later access reads the current value from the injected provider.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Provides direct access to the components the input assistant uses, injected once on first use.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine10 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static ILanguageModelManager28 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IObjectManager17 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		/// <summary>The provider of generated code items of that type guid; null when none is installed.</summary>
		public static IGeneratedCodeInputAssistantItemProvider TryCreateGeneratedCodeInputAssistantItemProvider(Guid typeGuid)
		{
			return s_bag.Value.AnyGeneratedCodeInputAssistantItemProvider.TryCreate(typeGuid);
		}

		/// <summary>
		/// Lazy runs its factory once even when several threads reach it first together, so
		/// injection happens a single time.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>Holds the injected providers behind APEnvironment.</summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection fills the properties below, whose setters are private, according to their
			// attributes.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager28> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager17> ObjectMgrProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IGeneratedCodeInputAssistantItemProvider> AnyGeneratedCodeInputAssistantItemProvider { get; private set; }
	}
}
