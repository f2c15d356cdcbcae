/*
 * Gives the trend recording code static access to host services. All members read their providers
 * from one DependencyBag, built on first use; its constructor asks the component model to fill the
 * provider properties. Plain properties return the provider's Value, while the Create methods call
 * Create on their provider on every call, so each call may give a new builder or packet. The
 * position calculator is the exception: it is a single instance made with the class.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// Static access point for the environment services of the trend recording objects. Every
	/// member reads its provider from one lazily built DependencyBag.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

		/// <summary>
		/// The engine's message service.
		/// </summary>
		public static IMessageService MessageService { get { return Engine.MessageService; } }

		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

		public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

		public static IParamHelper ParamHelper { get { return s_bag.Value.ParamHelperProvider.Value; } }

		/// <summary>
		/// The named style colors of the visualization styles; null while no styles plug-in is there.
		/// </summary>
		public static IStylesNamedObjectsHelper StylesNamedObjectsHelperImpl { get { return s_bag.Value.StylesNamedObjectsHelperProvider.Value; } }

		/// <summary>
		/// This one instance is created with the class and not taken from the bag.
		/// </summary>
		public static EditorPositionCalculator EditorPositionCalculator { get { return s_editorPositionCalculator; } }

		/// <summary>
		/// Builders come from providers that are neither shared nor required, and each call goes to
		/// the provider again.
		/// </summary>
		public static IMethodBuilder CreateMethodBuilder() { return s_bag.Value.MethodBuilderProvider.Create(); }

		public static IFunctionBlockBuilder CreateFunctionBlockBuilder() { return s_bag.Value.FunctionBlockBuilderProvider.Create(); }

		public static IGVLBuilder CreateGVLBuilder() { return s_bag.Value.GVLBuilderProvider.Create(); }

		/// <summary>
		/// The visualization's trace packet; null while the visualization elements are not there.
		/// </summary>
		public static ITraceMgrPacket3 TryCreateTraceMgrPacket() { return s_bag.Value.TraceMgrPacketProvider.Create(); }

		private static readonly EditorPositionCalculator s_editorPositionCalculator = new EditorPositionCalculator();

		/// <summary>
		/// The true flag makes the Lazy thread-safe: if several threads touch a member at the same
		/// time for the first time, only one DependencyBag is built and all of them get it, so
		/// injection runs once.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag(), true);
	}

	/// <summary>
	/// Holds the providers the component model injects; every property has a private setter, and
	/// the code here fills them only through InjectDependencies in the constructor.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs in the constructor, so the bag is already filled when the Lazy hands
			// it out.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Nothing needs to happen after injection, so this stays empty.
		/// </summary>
		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// This provider and the param helper are requested by a specific GUID instead of by type
		/// alone.
		/// </summary>
		[InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}", Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSpecificInstance("{352c5672-4b3f-4768-a3f9-c114027f5870}", Shared = true)]
		public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }

		/// <summary>
		/// The optional providers (styles helper, builders, trace packet) can be missing when their
		/// component is absent; the members that read them document null for that case.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IStylesNamedObjectsHelper> StylesNamedObjectsHelperProvider { get; private set; }

		/// <summary>
		/// The builder and trace packet providers are not marked shared, which fits their use
		/// through the Create calls in APEnvironment.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IMethodBuilder> MethodBuilderProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IFunctionBlockBuilder> FunctionBlockBuilderProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGVLBuilder> GVLBuilderProvider { get; private set; }

		[InjectSpecificInstance("{FEE3662D-4A4F-4476-A66F-BBAB4723D827}", Optional = true)]
		public ISingleInstanceProvider<ITraceMgrPacket3> TraceMgrPacketProvider { get; private set; }
	}
}
