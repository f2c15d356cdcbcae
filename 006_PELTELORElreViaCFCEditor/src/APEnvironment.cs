/*
 * Gives the CFC editor static access to host components through one DependencyBag, which is
 * created lazily on first use. Required services are read from a provider's Value. The breakpoint
 * manager, the bookmark manager and the parameter view factories are checked for a missing
 * provider and yield null or an empty list instead. Element accessors come in pairs: the TypeGuid
 * properties report what type a provider produces without creating anything, and the Create
 * methods return a new instance on every call.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Provides direct access to the components the CFC editor uses (through its DependencyBag,
	/// injected once on first use).
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Thread-safe Lazy, so the bag is built and injected only once even under concurrent first
		/// access.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

		/// <summary>
		/// Resolved through the proxy on every read rather than cached.
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

		public static ILanguageModelManager27 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

		public static LanguageModelUtilities.ILanguageModelUtilities2 LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }

		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

		public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		public static Breakpoints.IBPManager7 BPMgrOrNull
		{
			// A null provider property means no component serves it, and callers get null instead
			// of an exception; both reads of s_bag.Value return the same bag.
			get { return s_bag.Value.BPMgrProvider != null ? s_bag.Value.BPMgrProvider.Value : null; }
		}

		public static Bookmarks.IBookmarkManager BookmarkMgrOrNull
		{
			get { return s_bag.Value.BookmarkMgrProvider != null ? s_bag.Value.BookmarkMgrProvider.Value : null; }
		}

		public static IEnumerable<ICFCParamaterViewFactory> CFCParamaterViewFactories
		{
			get
			{
				var provider = s_bag.Value.CFCParamaterViewFactoriesProvider;
				// An empty array instead of null, so callers can enumerate without checking.
				return provider != null ? provider.Value : new ICFCParamaterViewFactory[0];
			}
		}

		/// <summary>
		/// These read only the provider's TypeGuid, so an element's type can be compared without
		/// creating an instance.
		/// </summary>
		public static Guid CFCInputElementTypeGuid { get { return s_bag.Value.CFCInputElementProvider.TypeGuid; } }
		public static Guid CFCOutputElementTypeGuid { get { return s_bag.Value.CFCOutputElementProvider.TypeGuid; } }
		public static Guid CFCBoxElementTypeGuid { get { return s_bag.Value.CFCBoxElementProvider.TypeGuid; } }
		public static Guid CFCJumpElementTypeGuid { get { return s_bag.Value.CFCJumpElementProvider.TypeGuid; } }
		public static Guid CFCLabelElementTypeGuid { get { return s_bag.Value.CFCLabelElementProvider.TypeGuid; } }
		public static Guid CFCReturnElementTypeGuid { get { return s_bag.Value.CFCReturnElementProvider.TypeGuid; } }
		public static Guid CFCComposerElementTypeGuid { get { return s_bag.Value.CFCComposerElementProvider.TypeGuid; } }
		public static Guid CFCSelectorElementTypeGuid { get { return s_bag.Value.CFCSelectorElementProvider.TypeGuid; } }
		public static Guid CFCCommentElementTypeGuid { get { return s_bag.Value.CFCCommentElementProvider.TypeGuid; } }
		public static Guid CFCSourceConnectionMarkTypeGuid { get { return s_bag.Value.CFCSourceConnectionMarkProvider.TypeGuid; } }
		public static Guid CFCSinkConnectionMarkTypeGuid { get { return s_bag.Value.CFCSinkConnectionMarkProvider.TypeGuid; } }

		/// <summary>
		/// Each call creates a new element; nothing is reused between calls.
		/// </summary>
		public static ICFCElement CreateCFCInputElement() { return s_bag.Value.CFCInputElementProvider.Create(); }
		public static ICFCElement CreateCFCOutputElement() { return s_bag.Value.CFCOutputElementProvider.Create(); }
		public static ICFCElement CreateCFCBoxElement() { return s_bag.Value.CFCBoxElementProvider.Create(); }
		public static ICFCElement CreateCFCJumpElement() { return s_bag.Value.CFCJumpElementProvider.Create(); }
		public static ICFCElement CreateCFCLabelElement() { return s_bag.Value.CFCLabelElementProvider.Create(); }
		public static ICFCElement CreateCFCReturnElement() { return s_bag.Value.CFCReturnElementProvider.Create(); }
		public static ICFCElement CreateCFCComposerElement() { return s_bag.Value.CFCComposerElementProvider.Create(); }
		public static ICFCElement CreateCFCSelectorElement() { return s_bag.Value.CFCSelectorElementProvider.Create(); }
		public static ICFCElement CreateCFCCommentElement() { return s_bag.Value.CFCCommentElementProvider.Create(); }
		public static ICFCElement CreateCFCSourceConnectionMark() { return s_bag.Value.CFCSourceConnectionMarkProvider.Create(); }
		public static ICFCElement CreateCFCSinkConnectionMark() { return s_bag.Value.CFCSinkConnectionMarkProvider.Create(); }
		/// <summary>
		/// The input and output pin providers are cast to the core component pin interfaces here,
		/// while the in-out pin below is returned as the provider gives it.
		/// </summary>
		public static Core.Components.ICFCInputPin CreateCFCInputPin() { return (Core.Components.ICFCInputPin)s_bag.Value.CFCInputPinProvider.Create(); }
		public static Core.Components.ICFCOutputPin CreateCFCOutputPin() { return (Core.Components.ICFCOutputPin)s_bag.Value.CFCOutputPinProvider.Create(); }
		public static ICFCPin CreateCFCInOutPin() { return s_bag.Value.CFCInOutPinProvider.Create(); }
		public static ICFCText CreateCFCText() { return s_bag.Value.CFCTextProvider.Create(); }
		public static ICFCConnection CreateCFCConnection() { return s_bag.Value.CFCConnectionProvider.Create(); }
		public static ICFCParameter2 CreateCFCParameter() { return s_bag.Value.CFCParameterProvider.Create(); }
		public static ICFCPage CreateCFCPage() { return s_bag.Value.CFCPageProvider.Create(); }
		public static ICFCPoint CreateCFCPoint() { return s_bag.Value.CFCPointProvider.Create(); }
		public static ICFCRoutingConnection2 CreateCFCRoutingConnection() { return s_bag.Value.CFCRoutingConnectionProvider.Create(); }
		public static ICFCMonitoringConnection CreateCFCMonitoringConnection() { return s_bag.Value.CFCMonitoringConnectionProvider.Create(); }
		public static ICFCItemComparer CreateCFCItemComparer() { return s_bag.Value.CFCItemComparerProvider.Create(); }
		public static POUEditor.IPOUEditor CreatePOUEditor() { return s_bag.Value.POUEditorProvider.Create(); }

		/// <summary>
		/// These services are also created anew on each call, not shared.
		/// </summary>
		public static ProjectCompare.IDiffEngine3 CreateDiffEngine() { return s_bag.Value.DiffEngineProvider.Create(); }
		public static AutoDeclare.IAutoDeclareService4 CreateAutoDeclareService() { return s_bag.Value.AutoDeclareServiceProvider.Create(); }
		public static AutoDeclare.IAutoNameServiceProvider CreateAutoNameServiceProvider() { return s_bag.Value.AutoNameServiceProviderProvider.Create(); }
		public static OnlineUI.IChangeForceValueService CreateChangeForceValueService() { return s_bag.Value.ChangeForceValueServiceProvider.Create(); }
		public static LanguageModelUtilities.IToolTipService CreateToolTipService() { return s_bag.Value.ToolTipServiceProvider.Create(); }
	}
}
