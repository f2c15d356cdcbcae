/*
 * Gives the trend recording editors one static point of access to platform services and to
 * factories for diff, trace-configuration, trend-recording and storage-limit objects. Every member
 * reads through a single DependencyBag. That bag is created on first use, and the component model
 * fills its provider properties according to their attributes. The service properties return a
 * provider's Value. The Create methods call the provider's Create each time they are called.
 * Nothing is resolved until some member here is first touched.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TrendRecordingEditors;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	#region APEnvironment
	/// <summary>
	/// Houses all the static services that the tokens exposed by this kit need to do their job.
	/// </summary>
	internal static class APEnvironment
	{
		#region Properties

		/// <summary>
		/// The first read of any member here builds the DependencyBag. The Lazy was created with
		/// isThreadSafe true, so several threads reading it for the first time at once still
		/// construct only one bag.
		/// </summary>
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

		// Singletons
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
			() => new DependencyBag(), true);

		/// <summary>
		/// Unlike the properties, each Create method asks its provider to Create every time, so
		/// nothing is cached by this class between calls.
		/// </summary>
		public static ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
		{ return s_bag.Value.DiffModificationsTableProvider.Create(); }

		public static ProjectCompare.IDiffGenericSnippetProvider CreateTraceMgrPacketDiffContentProvider()
		{ return s_bag.Value.TraceMgrPacketDiffContentProviderProvider.Create(); }

		public static ProjectCompare.IDiffGenericSnippetProvider CreateTraceMgrVariableDiffContentProvider()
		{ return s_bag.Value.TraceMgrVariableDiffContentProviderProvider.Create(); }

		public static ProjectCompare.IDiffGenericSnippetProvider CreateFileLimitDiffContentProvider()
		{ return s_bag.Value.FileLimitDiffContentProviderProvider.Create(); }

		public static VisualElem.ITraceMgrPacketDiffGenericSnippetContext CreateTraceMgrPacketDiffGenericSnippetContext()
		{ return s_bag.Value.TraceMgrPacketDiffGenericSnippetContextProvider.Create(); }

		public static VisualElem.ITraceMgrVariableDiffGenericSnippetContext CreateTraceMgrVariableDiffGenericSnippetContext()
		{ return s_bag.Value.TraceMgrVariableDiffGenericSnippetContextProvider.Create(); }

		public static RuntimeStorage.IFileLimitDiffGenericSnippetContext CreateFileLimitDiffGenericSnippetContext()
		{ return s_bag.Value.FileLimitDiffGenericSnippetContextProvider.Create(); }

		public static ProjectCompare.IDiffGenericViewer CreateGenericDiffView()
		{ return s_bag.Value.GenericDiffViewProvider.Create(); }

		/// <summary>
		/// Read through Value, like the four service properties, because its provider is injected
		/// as shared.
		/// </summary>
		public static IObjectManagerUtilities ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

		/// <summary>
		/// The editor view calls this each time it is initialized, to get the trace configuration
		/// editor it hosts.
		/// </summary>
		public static VisualElem.ITraceConfigEditor CreateTraceConfigEditor()
		{ return s_bag.Value.TraceConfigEditorProvider.Create(); }

		public static TrendRecordingObjects.ITrendRecordingObject2 CreateTrendRecordingObject()
		{ return s_bag.Value.TrendRecordingObjectProvider.Create(); }

		public static RuntimeStorage.IFileLimit CreateNoLimit()
		{ return s_bag.Value.NoLimitProvider.Create(); }

		public static RuntimeStorage.ICountRecordsLimit CreateCountRecordsLimit()
		{ return s_bag.Value.CountRecordsLimitProvider.Create(); }

		public static RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit()
		{ return s_bag.Value.StorageSizeLimitProvider.Create(); }

		#endregion
	}
	/// <summary>
	/// Holds one provider per dependency. It implements IDependencyInjectable and leaves
	/// InjectionComplete empty.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passing its own runtime type lets the component model find the Inject attributes on
			// the properties below. The properties have no initializers, so they stay null until
			// this call fills them.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// No work is needed once injection completes.
		/// </summary>
		public void InjectionComplete() { }

		/// <summary>
		/// Shared = true goes with the ISharedSingleInstanceProvider property type, which
		/// APEnvironment reads through Value.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Each provider from here on, except ObjectMgrUtilitiesProvider, is chosen by the GUID
		/// string in its attribute and is read by APEnvironment through Create.
		/// </summary>
		[InjectSpecificInstance("{4f50d56b-3093-4c7b-840b-5a0f4c5ac66e}")]
		public ISingleInstanceProvider<ProjectCompare.IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

		[InjectSpecificInstance("{60b857a3-520f-442c-8fdf-572fcd1ec806}")]
		public ISingleInstanceProvider<ProjectCompare.IDiffGenericSnippetProvider> TraceMgrPacketDiffContentProviderProvider { get; private set; }

		[InjectSpecificInstance("{6460acc1-7a18-43fb-a5ec-f6444b61c664}")]
		public ISingleInstanceProvider<ProjectCompare.IDiffGenericSnippetProvider> TraceMgrVariableDiffContentProviderProvider { get; private set; }

		[InjectSpecificInstance("{c4e325a6-d497-4b80-9e70-bbf0ab58b06b}")]
		public ISingleInstanceProvider<ProjectCompare.IDiffGenericSnippetProvider> FileLimitDiffContentProviderProvider { get; private set; }

		[InjectSpecificInstance("{42e59df8-936e-44d7-a9ca-675e7303d004}")]
		public ISingleInstanceProvider<VisualElem.ITraceMgrPacketDiffGenericSnippetContext> TraceMgrPacketDiffGenericSnippetContextProvider { get; private set; }

		[InjectSpecificInstance("{b50ac343-8ffc-416d-8042-f9e7fc60d032}")]
		public ISingleInstanceProvider<VisualElem.ITraceMgrVariableDiffGenericSnippetContext> TraceMgrVariableDiffGenericSnippetContextProvider { get; private set; }

		[InjectSpecificInstance("{7ad96629-a94c-4c8c-936f-f6a94eb3605b}")]
		public ISingleInstanceProvider<RuntimeStorage.IFileLimitDiffGenericSnippetContext> FileLimitDiffGenericSnippetContextProvider { get; private set; } 

		[InjectSpecificInstance("{4ab31b8f-5888-43b3-ae11-04940adfb1aa}")]
		public ISingleInstanceProvider<ProjectCompare.IDiffGenericViewer> GenericDiffViewProvider { get; private set; }


		/// <summary>
		/// This property combines a specific GUID with Shared = true. That is why its type is the
		/// shared provider and APEnvironment reads it through Value rather than Create.
		/// </summary>
		[InjectSpecificInstance("{41892ae0-6612-4007-9931-dd544013765f}", Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSpecificInstance("{3c7cc765-b8ce-4576-b785-be34f3baaf87}")]
		public ISingleInstanceProvider<VisualElem.ITraceConfigEditor> TraceConfigEditorProvider { get; private set; }

		[InjectSpecificInstance("{abf325da-edef-4010-9b49-0de4ec1bb653}")]
		public ISingleInstanceProvider<TrendRecordingObjects.ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }

		[InjectSpecificInstance("{ae2496d7-9f83-4f98-820e-9a5fa48827b8}")]
		public ISingleInstanceProvider<RuntimeStorage.IFileLimit> NoLimitProvider { get; private set; }

		[InjectSpecificInstance("{c8240798-5e24-4ecb-bb4f-b7c7a766c414}")]
		public ISingleInstanceProvider<RuntimeStorage.ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

		[InjectSpecificInstance("{852d9f11-9705-4f18-a8b2-2505afbd9bf1}")]
		public ISingleInstanceProvider<RuntimeStorage.IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }
	}
	#endregion

    class ITrendRecordingObject
    {
    }
}
